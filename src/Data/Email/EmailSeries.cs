/*
 * Defines an email series as a titled list of templates, each entry linking a template to the
 * series with a delay and an index.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Summary description for EmailSeriesTemplate.
    /// </summary>
    [Serializable]
    public class EmailSeriesTemplate : IIdentifiable
    {
        public EmailSeriesTemplate()
        {
            Id = Guid.Empty;
            // New entries wait 24 hours by default; the value is a double, so 1.5 means ninety
            // minutes.
            DelayHours = 24;
        }

        public Guid Id { get; set; }
        public Guid EmailSeriesId { get; set; }
        public Guid EmailTemplateId { get; set; }
        public double DelayHours { get; set; }
        public int Idx { get; set; }
    }

    /// <summary>
    /// Summary description for EmailSeries.
    /// </summary>
    [Serializable]
    public class EmailSeries : IIdentifiable
    {
        public EmailSeries()
        {
            Id = Guid.Empty;
            Title = string.Empty;
            // Starts as an empty list so templates can be added at once.
            EmailSeriesTemplates = new List<EmailSeriesTemplate>();
        }

        public Guid Id { get; set; }
        public string Title { get; set; }
        public IList<EmailSeriesTemplate> EmailSeriesTemplates { get; set; }
    }
}
