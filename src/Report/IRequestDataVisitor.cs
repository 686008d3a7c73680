/*
 * Visitor with one Visit overload for each request data type, six in all.
 */
namespace ALTENOR.Report
{
    public interface IRequestDataVisitor
    {
        /// <summary>
        /// Overloads are chosen at compile time, so a caller must pass the concrete data type to
        /// reach the matching overload.
        /// </summary>
        void Visit(RequestQuoteData requestData);
        void Visit(RequestAlertData requestData);
        void Visit(RequestNoteData requestData);
        void Visit (RequestTimeframeData requestData);
        void Visit(RequestEmailData requestData);
        void Visit(RequestBulkEmailData requestData);
    }
}
