namespace ALTENOR.Query.Quote
{
    /// <summary>
    /// A pdf file to output to the browser.
    /// </summary>
    [System.Serializable]
    public class ArchitecturalSheetsDto
    {
        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the content type of the file.
        /// </summary>
        public string ContentType { get; set; } = "application/pdf";

        /// <summary>
        /// Gets or sets the pdf file bits as a byte array.
        /// </summary>
        public byte[] Content { get; set; }

        /// <summary>
        /// Gets or sets the page count of the pdf file.
        /// </summary>
        public int PageCount { get; set; }
    }
}
