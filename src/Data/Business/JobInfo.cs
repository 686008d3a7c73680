using System;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Descriptive metadata of a job.
    /// </summary>
    [Serializable]
    public class JobInfo
    {
        private Guid _cloudFolderId;
        private string _tags;
        private string _projectName;
        private string _importantNotes;
        private string _purchaseOrderNotes;
        private SoldType _soldType;
        private Guid _jobLogicalId;
        private string _jobSheetQuoteUrl;
        private string _bomUrl;
        private string _assemblyUrl;
        private string _buildingType;
        /// <summary>
        /// Defaults to English, so a job with no stored preference still gets a supported template
        /// language.
        /// </summary>
        private string _preferredLanguage = TemplateLanguages.English;

        /// <summary>
        /// The Cloud id for this job's directory.
        /// </summary>
        public Guid CloudFolderId
        {
            get { return (_cloudFolderId); }
            set { _cloudFolderId = value; }
        }

        /// <summary>
        /// Space- or comma-separated drawing tags.
        /// </summary>
        public string Tags
        {
            get { return (_tags); }
            set { _tags = value; }
        }

        /// <summary>
        /// The project identifier to display instead of the job number.
        /// </summary>
        public string ProjectName
        {
            get { return (_projectName); }
            set { _projectName = value; }
        }

        public string ImportantNotes
        {
            get { return (_importantNotes); }
            set { _importantNotes = value; }
        }

        public string PurchaseOrderNotes
        {
            get { return (_purchaseOrderNotes); }
            set { _purchaseOrderNotes = value; }
        }

        public SoldType SoldType
        {
            get { return (_soldType); }
            set { _soldType = value; }
        }

        public Guid JobLogicalId
        {
            get { return (_jobLogicalId); }
            set { _jobLogicalId = value; }
        }

        public string JobSheetQuoteUrl
        {
            get { return (_jobSheetQuoteUrl); }
            set { _jobSheetQuoteUrl = value; }
        }

        public string BomUrl
        {
            get { return (_bomUrl); }
            set { _bomUrl = value; }
        }

        public string AssemblyUrl
        {
            get { return (_assemblyUrl); }
            set { _assemblyUrl = value; }
        }

        /// <summary>
        /// Language preference for templates such as cutsheets.
        /// </summary>
        public string PreferredLanguage
        {
            get { return (_preferredLanguage); }
            set { _preferredLanguage = value; }
        }

        /// <summary>
        /// The most significant job building type, e.g. Building.
        /// </summary>
        public string BuildingType
        {
            get { return (_buildingType); }
            set { _buildingType = value; }
        }
    }
}
