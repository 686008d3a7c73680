/*
 * Defines serializable business entities: a company settings record with markups, templates and a
 * parent link, plus email skins, counties, email templates, a generic enum range and file
 * repositories. CompanyT wraps a Company whose Id serves as the logical identity shared by all
 * revisions, and links to a parent CompanyT to form a hierarchy that GetRoot, IsThisOrParent and
 * the outgoing-markup getters walk upward. Most CompanyT setters are guarded by a read-only flag,
 * which SetIsReadOnly can push down into owned child objects. Copies go through a
 * GraphCloneContext so an object reached twice in one copy gets a single clone, and
 * CreateNewRevision copies and then unlocks to produce an editable revision. EnumRange stores a
 * min/max pair and round-trips it through a pipe-separated string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using ALTENOR.Presentation;
using ALTENOR.Security;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Company settings record: Id identifies this stored row, while LogicalId, read from the
    /// wrapped Company, identifies the company across revisions and drives Equals and GetHashCode.
    /// </summary>
    [Serializable]
    public class CompanyT : ICloneable, IGraphCloneable, IIdentifiable, IRevisionable
    {
        private Guid id = Guid.Empty;
        private string name = string.Empty;
        /// <summary>
        /// Starts as a new Company so LogicalId and CompanyCode can be read on a freshly
        /// constructed instance.
        /// </summary>
        private Company company = new Company();
        private CompanyType type;
        /// <summary>
        /// Parent in the company hierarchy, null at the top; CopyFrom shares this reference instead
        /// of cloning it, and SetIsReadOnly does not descend into it.
        /// </summary>
        private CompanyT parent;
        private JobMarkup incomingJobMarkup;
        private JobMarkup outgoingJobMarkup;
        private BuildingMarkup incomingBuildingMarkup;
        private BuildingMarkup outgoingBuildingMarkup;
        private JobMarkup personnelIncomingJobMarkup;
        private BuildingMarkup personnelIncomingBuildingMarkup;
        private JobMarkup personnelOutgoingJobMarkup;
        private BuildingMarkup personnelOutgoingBuildingMarkup;
        private string jobNumberPrefix = string.Empty;
        private FileNode purchaseOrderTemplate;
        private FileNode approvalDrawingTemplate;
        private FileNode colorChartTemplate;
        private PersonnelT defaultSalesPerson;
        private string zipCodeRestriction;
        private double zipCodeRestrictionDistance;
        /// <summary>
        /// When true, both outgoing-markup getters return null whatever markups are stored.
        /// </summary>
        private bool isRootCompany;
        /// <summary>
        /// Checked by AssertWritable in most setters; CopyFrom copies it, so a copy of a locked
        /// object starts out locked.
        /// </summary>
        private bool isReadOnly;

        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                AssertWritable();
                id = value;
            }
        }

        /// <summary>
        /// Reads and writes the wrapped Company's Id, so replacing Company also changes this
        /// object's logical identity and therefore its equality and hash code.
        /// </summary>
        public Guid LogicalId
        {
            get
            {
                return company.Id;
            }
            set
            {
                AssertWritable();
                company.Id = value;
            }
        }

        /// <summary>
        /// Unlike the other setters this one does not call AssertWritable, so the wrapped Company
        /// can be replaced while the object is read-only.
        /// </summary>
        public Company Company
        {
            get
            {
                return company;
            }
            set
            {
                company = value;
            }
        }

        /// <summary>
        /// Delegates to the wrapped Company; there is no setter here.
        /// </summary>
        public string CompanyCode
        {
            get
            {
                return Company.Code;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                AssertWritable();
                name = value;
            }
        }

        public CompanyType Type
        {
            get
            {
                return type;
            }
            set
            {
                AssertWritable();
                type = value;
            }
        }

        public CompanyT Parent
        {
            get
            {
                return parent;
            }
            set
            {
                AssertWritable();
                parent = value;
            }
        }

        public JobMarkup IncomingJobMarkup
        {
            get
            {
                return incomingJobMarkup;
            }
            set
            {
                AssertWritable();
                incomingJobMarkup = value;
            }
        }

        public JobMarkup OutgoingJobMarkup
        {
            get
            {
                return outgoingJobMarkup;
            }
            set
            {
                AssertWritable();
                outgoingJobMarkup = value;
            }
        }

        public BuildingMarkup IncomingBuildingMarkup
        {
            get
            {
                return incomingBuildingMarkup;
            }
            set
            {
                AssertWritable();
                incomingBuildingMarkup = value;
            }
        }

        public BuildingMarkup OutgoingBuildingMarkup
        {
            get
            {
                return outgoingBuildingMarkup;
            }
            set
            {
                AssertWritable();
                outgoingBuildingMarkup = value;
            }
        }

        public JobMarkup PersonnelIncomingJobMarkup
        {
            get
            {
                return personnelIncomingJobMarkup;
            }
            set
            {
                AssertWritable();
                personnelIncomingJobMarkup = value;
            }
        }

        public BuildingMarkup PersonnelIncomingBuildingMarkup
        {
            get
            {
                return personnelIncomingBuildingMarkup;
            }
            set
            {
                AssertWritable();
                personnelIncomingBuildingMarkup = value;
            }
        }

        public JobMarkup PersonnelOutgoingJobMarkup
        {
            get
            {
                return personnelOutgoingJobMarkup;
            }
            set
            {
                AssertWritable();
                personnelOutgoingJobMarkup = value;
            }
        }

        public BuildingMarkup PersonnelOutgoingBuildingMarkup
        {
            get
            {
                return personnelOutgoingBuildingMarkup;
            }
            set
            {
                AssertWritable();
                personnelOutgoingBuildingMarkup = value;
            }
        }

        public string JobNumberPrefix
        {
            get
            {
                return jobNumberPrefix;
            }
            set
            {
                AssertWritable();
                jobNumberPrefix = value;
            }
        }

        public FileNode PurchaseOrderTemplate
        {
            get
            {
                return purchaseOrderTemplate;
            }
            set
            {
                AssertWritable();
                purchaseOrderTemplate = value;
            }
        }

        public FileNode ApprovalDrawingTemplate
        {
            get
            {
                return approvalDrawingTemplate;
            }
            set
            {
                AssertWritable();
                approvalDrawingTemplate = value;
            }
        }

        public FileNode ColorChartTemplate
        {
            get
            {
                return colorChartTemplate;
            }
            set
            {
                AssertWritable();
                colorChartTemplate = value;
            }
        }

        public bool IsRootCompany
        {
            get
            {
                return isRootCompany;
            }
            set
            {
                AssertWritable();
                isRootCompany = value;
            }
        }

        public PersonnelT DefaultSalesPerson
        {
            get
            {
                return defaultSalesPerson;
            }
            set
            {
                AssertWritable();
                defaultSalesPerson = value;
            }
        }

        public string ZipCodeRestriction
        {
            get
            {
                return zipCodeRestriction;
            }
            set
            {
                AssertWritable();
                zipCodeRestriction = value;
            }
        }

        public double ZipCodeRestrictionDistance
        {
            get
            {
                return zipCodeRestrictionDistance;
            }
            set
            {
                AssertWritable();
                zipCodeRestrictionDistance = value;
            }
        }

        /// <summary>
        /// Follows parent links until one is null; a company without a parent returns itself. For a
        /// chain A → B → C (child to parent), calling on A returns C.
        /// </summary>
        public CompanyT GetRoot()
        {
            CompanyT result = this;

            while (result.parent != null)
            {
                result = result.parent;
            }

            return result;
        }

        /// <summary>
        /// Compares by LogicalId rather than by reference, so a different revision of the same
        /// company matches; checks this company first, then recurses up the parents. A null
        /// argument returns false at once.
        /// </summary>
        public bool IsThisOrParent(CompanyT company)
        {
            if (company == null)
                return false;

            if (company.LogicalId == LogicalId)
                return true;

            if (parent != null)
                return parent.IsThisOrParent(company);

            return false;
        }

        /// <summary>
        /// Same upward walk as IsThisOrParent but takes the logical Guid directly, so no CompanyT
        /// instance is needed.
        /// </summary>
        public bool IsThisOrParentLogicalId(Guid companyLogicalId)
        {
            if (companyLogicalId == LogicalId)
                return true;

            if (parent != null)
                return parent.IsThisOrParentLogicalId(companyLogicalId);

            return false;
        }

        /// <summary>
        /// Root companies always get null. Otherwise this company's own outgoing markup wins; if it
        /// is null, the parent's incoming markup field is used directly, one level up only, without
        /// consulting the parent's outgoing markup or grandparents. Returns null when neither is
        /// set or there is no parent.
        /// </summary>
        public JobMarkup GetOutgoingJobMarkup()
        {
            JobMarkup markup = null;

            if (!isRootCompany)
            {
                markup = outgoingJobMarkup;

                if (markup == null && parent != null)
                {
                    // Inherit parent's incoming markup.
                    markup = parent.incomingJobMarkup;
                }
            }

            return markup;
        }

        /// <summary>
        /// Same rule as GetOutgoingJobMarkup, applied to the building markup fields.
        /// </summary>
        public BuildingMarkup GetOutgoingBuildingMarkup()
        {
            BuildingMarkup markup = null;

            if (!isRootCompany)
            {
                markup = outgoingBuildingMarkup;
                if (markup == null && parent != null)
                {
                    // Inherit parent's incoming markup.
                    markup = parent.incomingBuildingMarkup;
                }
            }

            return markup;
        }

        /// <summary>
        /// Two revisions with different Id but the same LogicalId compare equal, matching
        /// GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            CompanyT company = obj as CompanyT;
            bool result = company != null && LogicalId == company.LogicalId;

            return result;
        }

        public override int GetHashCode()
        {
            return LogicalId.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0} id = {1}, logicalId = {2}, name = {3}", GetType().Name,
                                 id, LogicalId, name);
        }

        /// <summary>
        /// Compares the record Id, not LogicalId, so two revisions of one company are not equal
        /// here even though Equals returns true for them. Two nulls are equal; exactly one null is
        /// not.
        /// </summary>
        public static bool AreReferencesEqual(CompanyT a, CompanyT b)
        {
            if (a == null && b == null)
                return true;

            if (a == null || b == null)
                return false;

            bool result =
                (a.Id == b.Id);

            return result;
        }

        /// <summary>
        /// Field-by-field comparison: Company, templates and sales person by their
        /// reference-equality helpers, parent by Id, markups by value, strings and numbers
        /// directly, the distance with exact double equality. Id, isRootCompany and isReadOnly are
        /// not compared, so a new revision with a different Id can still be value-equal to its
        /// source.
        /// </summary>
        public static bool AreValuesEqual(CompanyT a, CompanyT b)
        {
            if (a == null && b == null)
                return true;

            if (a == null || b == null)
                return false;

            bool result =
            ALTENOR.Data.Business.Company.AreReferencesEqual(a.Company, b.Company)
            && a.name == b.name
            && a.type == b.type
            && AreReferencesEqual(a.parent, b.parent)
            && JobMarkup.AreValuesEqual(a.incomingJobMarkup, b.incomingJobMarkup)
            && JobMarkup.AreValuesEqual(a.outgoingJobMarkup, b.outgoingJobMarkup)
            && BuildingMarkup.AreValuesEqual(a.incomingBuildingMarkup, b.incomingBuildingMarkup)
            && BuildingMarkup.AreValuesEqual(a.outgoingBuildingMarkup, b.outgoingBuildingMarkup)
            && JobMarkup.AreValuesEqual(a.personnelIncomingJobMarkup, b.personnelIncomingJobMarkup)
            && BuildingMarkup.AreValuesEqual(a.personnelIncomingBuildingMarkup, b.personnelIncomingBuildingMarkup)
            && JobMarkup.AreValuesEqual(a.personnelOutgoingJobMarkup, b.personnelOutgoingJobMarkup)
            && BuildingMarkup.AreValuesEqual(a.personnelOutgoingBuildingMarkup, b.personnelOutgoingBuildingMarkup)
            && a.jobNumberPrefix == b.jobNumberPrefix
            && FileNode.AreReferencesEqual(a.purchaseOrderTemplate, b.purchaseOrderTemplate)
            && FileNode.AreReferencesEqual(a.approvalDrawingTemplate, b.approvalDrawingTemplate)
            && FileNode.AreReferencesEqual(a.colorChartTemplate, b.colorChartTemplate)
            && Person.AreReferencesEqual(a.defaultSalesPerson, b.defaultSalesPerson)
            && a.zipCodeRestriction == b.zipCodeRestriction
            && a.zipCodeRestrictionDistance == b.zipCodeRestrictionDistance;
            return result;
        }

        /// <summary>
        /// Called first by the guarded setters so a locked object throws before any field changes.
        /// </summary>
        protected void AssertWritable()
        {
            if (isReadOnly)
                throw new NotSupportedException("The object is readonly");
        }

        /// <summary>
        /// Fills a fresh instance through CopyFrom with a new context: nested objects are cloned,
        /// the parent stays shared, and the read-only flag is carried over from the source.
        /// </summary>
        public object Clone()
        {
            CompanyT result = new CompanyT();
            result.CopyFrom(this);

            return result;
        }

        /// <summary>
        /// Each call starts its own GraphCloneContext, so repeated references are unified only
        /// within this one copy operation.
        /// </summary>
        public void CopyFrom(CompanyT from)
        {
            CopyFrom(new GraphCloneContext(), from);
        }
        /// <summary>
        /// Returns the clone already recorded in the context when there is one; otherwise registers
        /// the new instance before copying, so a reference back to this object met during CopyFrom
        /// resolves to the clone instead of recursing again.
        /// </summary>
        public IGraphCloneable GraphClone(GraphCloneContext context)
        {
            CompanyT clone;

            clone = (CompanyT)context.GetClone(this);
            if (clone == null)
            {
                clone = new CompanyT();
                context.RegisterClone(this, clone);
                clone.CopyFrom(context, this);
            }

            return clone;
        }

        /// <summary>
        /// Overwrites every field of this object from the source, sending owned objects through
        /// context.GraphClone so clones made earlier in the same context are reused. It assigns
        /// fields directly and never calls AssertWritable, so it works on a read-only target.
        /// </summary>
        public void CopyFrom(GraphCloneContext context, CompanyT from)
        {
            id = from.id;
            company = (Company)context.GraphClone(from.Company);
            name = from.name;
            type = from.type;
            // Shared by reference: the copy points at the same parent object as the source.
            parent = from.parent;
            incomingJobMarkup =
                (JobMarkup)context.GraphClone(from.incomingJobMarkup);
            outgoingJobMarkup =
                (JobMarkup)context.GraphClone(from.outgoingJobMarkup);
            incomingBuildingMarkup =
                (BuildingMarkup)context.GraphClone(from.incomingBuildingMarkup);
            outgoingBuildingMarkup =
                (BuildingMarkup)context.GraphClone(from.outgoingBuildingMarkup);
            personnelIncomingJobMarkup =
                (JobMarkup)context.GraphClone(from.personnelIncomingJobMarkup);
            personnelIncomingBuildingMarkup =
                (BuildingMarkup)context.GraphClone(from.personnelIncomingBuildingMarkup);
            personnelOutgoingJobMarkup =
                (JobMarkup)context.GraphClone(from.personnelOutgoingJobMarkup);
            personnelOutgoingBuildingMarkup =
                (BuildingMarkup)context.GraphClone(from.personnelOutgoingBuildingMarkup);
            jobNumberPrefix = from.jobNumberPrefix;
            purchaseOrderTemplate =
                (FileNode)context.GraphClone(from.purchaseOrderTemplate);
            approvalDrawingTemplate =
                (FileNode)context.GraphClone(from.approvalDrawingTemplate);
            colorChartTemplate =
                (FileNode)context.GraphClone(from.colorChartTemplate);
            defaultSalesPerson =
                (PersonnelT)context.GraphClone(from.defaultSalesPerson);
            zipCodeRestriction = from.zipCodeRestriction;
            zipCodeRestrictionDistance = from.zipCodeRestrictionDistance;
            isRootCompany = from.isRootCompany;
            // Copied like any other field, so the copy is locked whenever the source is.
            isReadOnly = from.isReadOnly;
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
        }

        /// <summary>
        /// Sets this object's flag and, when applyToChildren is true, passes it to the company, all
        /// eight markups and the default sales person; templates and parent are not visited.
        /// Returns the previous value of this object's flag so a caller can restore it.
        /// </summary>
        public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
        {
            bool result = this.isReadOnly;
            this.isReadOnly = isReadOnly;

            if (applyToChildren)
            {
                if (company != null)
                    company.SetIsReadOnly(isReadOnly, applyToChildren);
                if (incomingJobMarkup != null)
                    incomingJobMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (outgoingJobMarkup != null)
                    outgoingJobMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (incomingBuildingMarkup != null)
                    incomingBuildingMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (outgoingBuildingMarkup != null)
                    outgoingBuildingMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (personnelIncomingJobMarkup != null)
                    personnelIncomingJobMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (personnelIncomingBuildingMarkup != null)
                    personnelIncomingBuildingMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (personnelOutgoingJobMarkup != null)
                    personnelOutgoingJobMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (personnelOutgoingBuildingMarkup != null)
                    personnelOutgoingBuildingMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (defaultSalesPerson != null)
                    defaultSalesPerson.SetIsReadOnly(IsReadOnly, applyToChildren);
            }

            return result;
        }

        /// <summary>
        /// Copies then unlocks the copy and its cloned children, giving an editable revision while
        /// the source stays as it was. Without the SetIsReadOnly call the copy would inherit a
        /// locked flag through CopyFrom.
        /// </summary>
        public IRevisionable CreateNewRevision()
        {
            CompanyT clone = new CompanyT();
            clone.CopyFrom(this);
            clone.SetIsReadOnly(false, true);

            return clone;
        }

        /// <summary>
        /// Orders companies by Name with a case-insensitive, culture-sensitive comparison; null
        /// names sort before non-null ones.
        /// </summary>
        public class NameComparer : IComparer<CompanyT>
        {
            public int Compare(CompanyT x, CompanyT y)
            {
                return string.Compare(x.Name, y.Name, true);
            }
        }
    }

    /// <summary>
    /// Holds an HTML style block keyed by Id; both properties are plain fields with no read-only
    /// guard.
    /// </summary>
    [Serializable]
    public class EmailSkin : IIdentifiable
    {
        private Guid id = Guid.Empty;
        private string emailStyleHtml;

        public EmailSkin()
        {
        }

        public EmailSkin(Guid id)
        {
            this.id = id;
        }

        #region IIdentifiable Members

        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        #endregion

        public string EmailStyleHtml
        {
            get
            {
                return emailStyleHtml;
            }
            set
            {
                emailStyleHtml = value;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} id = {1}", GetType().Name, id);
        }
    }

    /// <summary>
    /// County with its code and state; ToString and CompareTo both use the name, so sorted lists
    /// and displays agree.
    /// </summary>
    [Serializable]
    public class County : IComparable<County>, IIdentifiable
    {
        private Guid id;
        private Guid versionId;
        private string name;
        private int countyCode;
        private State state;

        #region IIdentifiable Members

        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        #endregion

        public Guid VersionId
        {
            get { return versionId; }
            set { versionId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int CountyCode
        {
            get { return countyCode; }
            set { countyCode = value; }
        }

        public State State
        {
            get { return state; }
            set { state = value;}
        }

        public override string ToString()
        {
            return name;
        }

        #region IComparable<County> Members

        /// <summary>
        /// Case-insensitive name comparison, so "Kent" and "kent" compare as equal.
        /// </summary>
        public int CompareTo(County other)
        {
            return string.Compare(name, other.name, true);
        }

        #endregion
    }

    /// <summary>
    /// Email template with authoring data and delivery counters; the constructor sets Status to
    /// Active, and the counters start at zero.
    /// </summary>
    [Serializable]
    public class EmailTemplate : IIdentifiable
    {
        public EmailTemplate()
        {
            Status = StatusType.Active;
        }

        #region IIdentifiable Members

        public Guid Id
        {
            get;
            set;
        }

        #endregion

        public Guid CompanyId
        {
            get;
            set;
        }

        public Guid AuthorId
        {
            get;
            set;
        }

        public String EmailTag
        {
            get;
            set;
        }

        public String EmailSubject
        {
            get;
            set;
        }

        public String EmailBody
        {
            get;
            set;
        }

        public StatusType Status
        {
            get;
            set;
        }

        public int Version
        {
            get;
            set;
        }

        public String AuthorName
        {
            get;
            set;
        }

        public int OpenCount
        {
            get; 
            set;
        }

        public int ClickCount
        {
            get; 
            set;
        }

        public int UnsubscribeCount
        {
            get;
            set;
        }

        public int InactiveCount
        {
            get;
            set;
        }

        public override string ToString()
        {
            return string.Format("{0} id = {1}, companyId = {2}, emailTag = {3}, emailSubject = {4}, status = {5}",
                                 GetType().Name, Id, CompanyId, EmailTag, EmailSubject, Status);
        }
    }

    /// <summary>
    /// Min/max pair of values converted with IConvertible and parsed with Enum.Parse; ToString
    /// writes both as integers joined by "|", so values 2 and 5 give "2|5". Subclasses pass their
    /// own instance into FromString to get a typed result back.
    /// </summary>
    [Serializable]
    public abstract class EnumRange<T>
        where T : IComparable, IConvertible
    {
        private T min;
        private T max;
        private const string separator = "|";

        protected EnumRange()
        {
        }

        protected EnumRange(T inMin, T inMax)
        {
            Min = inMin;
            Max = inMax;
        }

        public T Min
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
            }
        }

        public T Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
            }
        }

        /// <summary>
        /// Uses the invariant culture so the integer text does not depend on the current culture.
        /// </summary>
        public override string ToString()
        {
            return Min.ToInt32(System.Globalization.CultureInfo.InvariantCulture).ToString() + separator +
                Max.ToInt32(System.Globalization.CultureInfo.InvariantCulture).ToString();
        }

        /// <summary>
        /// Fills and returns the supplied instance. With a separator, the first two non-empty parts
        /// become Min and Max; without one, the single value becomes both. Enum.Parse accepts names
        /// or numbers, so "2|5" from ToString parses back, and "3" gives Min = Max = 3.
        /// </summary>
        protected static EnumRange<T> FromString(EnumRange<T> result, string value)
        {
            if (value.Contains(separator))
            {
                string[] parts = value.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                result.Min = (T)Enum.Parse(typeof(T), parts[0]);
                result.Max = (T)Enum.Parse(typeof(T), parts[1]);
            }
            else
            {
                result.Min = (T)Enum.Parse(typeof(T), value);
                // Copies the just-parsed Min so a single value yields a range of one.
                result.Max = result.min;
            }

            return result;
        }

        /// <summary>
        /// True when the range covers a single value, as produced by FromString with no separator.
        /// </summary>
        public bool AreSame()
        {
            return min.Equals(max);
        }

        /// <summary>
        /// Two ranges are equal when their Min and Max are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            EnumRange<T> other = obj as EnumRange<T>;
            return !ReferenceEquals(other, null) && min.Equals(other.min) && max.Equals(other.max);
        }

        public override int GetHashCode()
        {
            // Combines both ends so equal ranges always hash equally, as Equals requires.
            return min.GetHashCode() * 31 + max.GetHashCode();
        }

        public static bool operator ==(EnumRange<T> a, EnumRange<T> b)
        {
            // Checks the left side for null first, so comparing a null range does not call Equals
            // on null.
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(EnumRange<T> a, EnumRange<T> b)
        {
            return !(a == b);
        }
    }

    /// <summary>
    /// Storage directory record with an on/off switch read by GetEnabledFileRepositories.
    /// </summary>
    [Serializable]
    public class FileRepository : IIdentifiable
    {
        private Guid id;
        private string directory = string.Empty;
        private bool enabled;

        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Directory
        {
            get
            {
                return directory;
            }
            set
            {
                directory = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

    }

    /// <summary>
    /// List of repositories with an error reporter that defaults to a ThrowingErrorReporter.
    /// </summary>
    public class FileRepositoryCollection : List<FileRepository>
    {
        private IErrorReporter errorReporter = new ThrowingErrorReporter();

        public IErrorReporter ErrorReporter
        {
            get
            {
                return errorReporter;
            }
            set
            {
                errorReporter = value;
            }
        }

        /// <summary>
        /// Lazy filter: evaluated when enumerated, so it reflects items and Enabled flags as they
        /// are at that moment; changing the list while enumerating throws, as List does.
        /// </summary>
        public IEnumerable<FileRepository> GetEnabledFileRepositories()
        {
            return this.Where((FileRepository repo) => repo.Enabled);
        }
    }

    /// <summary>
    /// Carries the repository that the failure concerns alongside the inner exception.
    /// </summary>
    [Serializable]
    public class FileRepositoryException : Exception
    {
        private FileRepository fileRepository;

        public FileRepositoryException(string message, FileRepository fileRepository,
            Exception exception)
            : base(message, exception)
        {
            this.fileRepository = fileRepository;
        }

        public FileRepository FileRepository
        {
            get
            {
                return fileRepository;
            }
        }
    }
}
