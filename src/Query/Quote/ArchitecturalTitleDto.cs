/*
 * Carries the title, subtitle and building summary as plain strings.
 */
namespace ALTENOR.Query.Quote
{
    public class ArchitecturalTitleDto
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string BuildingSummary { get; set; }
    }
}
