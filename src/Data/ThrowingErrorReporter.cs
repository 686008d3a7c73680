/*
 * Rethrows every reported exception instead of recording it.
 */
namespace ALTENOR.Data {
    public class ThrowingErrorReporter : IErrorReporter {
        public void Report( System.Exception e ) {
            throw e;
        }
    }
}
