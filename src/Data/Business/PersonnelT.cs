/*
 * Represents a staff member on top of Person, with an employer, authentication, job and building
 * markups, and role flags forwarded to an inner Personnel object. Its own setters call
 * AssertWritable before assigning, and SetIsReadOnly passes the flag on to owned objects. A markup
 * lookup uses the person's own markup and falls back to the employer's personnel markup. The layer
 * methods stack these with the markups of the parent companies. Cloning runs through a
 * GraphCloneContext, so each shared or cyclic reference comes out as one clone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ALTENOR.Data.Business {
	/// <summary>
	/// Personnel.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof( ExpandableObjectConverter ) )]
	public class PersonnelT : Person {
		#region Fields

		/// <summary>
		/// Fallback language used by the constructor, and by GetBaseLanguage when no base code can
		/// be read.
		/// </summary>
		public const string DefaultLanguage = "en";
        private CompanyT employer;
		private Authentication authentication;
		private JobMarkup incomingJobMarkup;
		private JobMarkup outgoingJobMarkup;
		private BuildingMarkup incomingBuildingMarkup;
		private BuildingMarkup outgoingBuildingMarkup;
		/// <summary>
		/// Created inline, so a new instance starts with one. The role flags and EmailSignature
		/// below read and write through it.
		/// </summary>
		private Personnel personnel  = new Personnel();

        #endregion

		#region Properties
		/// <summary>
		/// Starts with a new employer and authentication, active, an empty state, zero building
		/// size and the default language. The four markup fields stay null, so the Get...Markup
		/// methods fall back to the employer until own markups are set.
		/// </summary>
		public PersonnelT()
		{
			employer = new CompanyT();
			authentication = new Authentication();
			Active = true;
			this.State = string.Empty;
			this.BuildingSize = 0;
			LanguagesSpoken = DefaultLanguage;
		}
		public Personnel Personnel
		{
			get{ return personnel; }
			set{ personnel = value; }
		}
		/// <summary>
		/// From here on the setters call AssertWritable first, so the base's writable check runs
		/// before the field changes.
		/// </summary>
		public CompanyT Employer {
			get { return employer; }
			set {
				AssertWritable();
				employer = value; }
		}

		public Authentication Authentication {
			get { return authentication; }
			set {
				AssertWritable();
				authentication = value;
			}
		}

		public JobMarkup IncomingJobMarkup {
			get { return incomingJobMarkup; }
			set {
				AssertWritable();
				incomingJobMarkup = value; 
			}
		}

		public JobMarkup OutgoingJobMarkup {
			get { return outgoingJobMarkup; }
			set {
				AssertWritable();
				outgoingJobMarkup = value;
			}
		}

		public BuildingMarkup IncomingBuildingMarkup {
			get { return incomingBuildingMarkup; }
			set {
				AssertWritable();
				incomingBuildingMarkup = value; }
		}

		public BuildingMarkup OutgoingBuildingMarkup {
			get { return outgoingBuildingMarkup; }
			set {
				AssertWritable();
				outgoingBuildingMarkup = value;
			}
		}

		public bool Active {
			get { return active; }
			set {
				AssertWritable();
				active = value;
			}
		}

		public string State {
			get { return state; }
			set {
				AssertWritable();
				state = value;
			}
		}
		public double BuildingSize {
			get { return buildingSize; }
			set {
				AssertWritable();
				buildingSize = value;
			}
		}
		public string LanguagesSpoken {
			get { return languagesSpoken; }
			set {
				AssertWritable();
				languagesSpoken = value;
			}
		}
		public string CalendarLink {
			get { return calendarLink; }
			set {
				AssertWritable();
				calendarLink = value;
			}
		}

		private bool active;
		private string state;
		private double buildingSize;
		private string languagesSpoken;
		private string calendarLink;
		private string profilePictureUrl;
		public string ProfilePictureUrl
		{
			get{ return profilePictureUrl; }
			set
			{
				AssertWritable();
				profilePictureUrl = value;
			}
		}
		/// <summary>
		/// From here on, reads and writes go straight to the current Personnel object, so assigning
		/// Personnel changes what all of these return.
		/// </summary>
		public string EmailSignature
		{
			get { return personnel.EmailSignature; }
			set{ personnel.EmailSignature = value; }
		}
		public bool IsSysAdmin
		{
			get{ return personnel.IsSysAdmin;}
			set{ personnel.IsSysAdmin = value;}
		}
		public bool IsAdministrator
		{
			get{ return personnel.IsAdministrator;}
			set{ personnel.IsAdministrator = value;}
		}
		public bool HasVendorAccess
		{
			get{ return personnel.HasVendorAccess;}
			set{ personnel.HasVendorAccess = value;}
		}
		public bool IsSales
		{
			get{ return personnel.IsSales;}
			set{ personnel.IsSales = value;}
		}
		public bool IsManager
		{
			get{ return personnel.IsManager;}
			set{ personnel.IsManager = value;}
		}
		public bool IsConstruction
		{
			get{ return personnel.IsConstruction;}
			set{ personnel.IsConstruction = value;}
		}
		public bool IsDetailer
		{
			get{ return personnel.IsDetailer;}
			set{ personnel.IsDetailer = value;}
		}
		public string Estimator
		{
			get{ return personnel.Estimator;}
			set{ personnel.Estimator = value;}
		}
		public bool RestrictEmail
		{
			get{ return personnel.RestrictEmail;}
			set{ personnel.RestrictEmail = value;}
		}

		#endregion

		#region CleanUpLanguage
		/// <summary>
		/// Reduces a language tag to its lower-case base code. For example, "EN-us" splits on '-'
		/// into "EN" and "us" and gives "en". Null or empty input, or a tag whose first part is
		/// blank such as "-US", gives DefaultLanguage.
		/// </summary>
		public static string GetBaseLanguage(string preferredLanguage)
		{
			if (string.IsNullOrEmpty(preferredLanguage))
				return DefaultLanguage;

			string[] regionalCode = preferredLanguage.Split(new char[] {'-'});
			string baseLan = regionalCode[0].Trim().ToLower();

			if (string.IsNullOrEmpty(baseLan))
				return DefaultLanguage;

			return baseLan;
		}
		#endregion

		#region IPerson implementation
		/// <summary>
		/// Double dispatch: the visitor's Visit overload for PersonnelT is chosen at compile time
		/// from this type.
		/// </summary>
		public override void Accept(IPersonVisitor visitor) {
			visitor.Visit(this);
		}
		#endregion Implementation of IPerson

		#region Append tree company markup
        /// <summary>
        /// Walks from the employer up through Parent, inserting each company at the front. The list
        /// therefore runs from the topmost ancestor down to the employer, so employer B with parent
        /// A gives [A, B]. A null employer gives an empty list.
        /// </summary>
        public List<CompanyT> GetCompanyLayers()
        {
            CompanyT branch = employer;
            List<CompanyT> companyLayers = new List<CompanyT>();
            while (branch != null)
            {
                companyLayers.Insert(0, branch);
                branch = branch.Parent;
            }
            return companyLayers;
        }

        /// <summary>
        /// Builds the stack by inserting at the front: first the person's incoming markup, then the
        /// outgoing markup ahead of it, then each ancestor company's outgoing markup further ahead.
        /// </summary>
        public List<BuildingMarkup> GetBuildingMarkupLayers()
        {
            List<BuildingMarkup> buildingMarkups = new List<BuildingMarkup>();

            BuildingMarkup inComing = GetIncomingBuildingMarkup();
            if (inComing != null)
            {
                buildingMarkups.Insert(0, inComing);
            }

            BuildingMarkup outgoing = GetOutgoingBuildingMarkup();
            if (outgoing != null)
            {
                buildingMarkups.Insert(0, outgoing);
            }

            CompanyT branch = Employer;
            // The walk stops at the first company that is null, is the root company or has no
            // outgoing markup, so one gap hides all higher layers. For example, employer B (not
            // root, markup mB) under root A gives [mB, outgoing, incoming].
            while (branch != null && !branch.IsRootCompany && branch.GetOutgoingBuildingMarkup() != null)
            {
                buildingMarkups.Insert(0, branch.GetOutgoingBuildingMarkup());
                branch = branch.Parent;
            }
            return buildingMarkups;    
        }

        /// <summary>
        /// Same layering as GetBuildingMarkupLayers, applied to job markups: the companies'
        /// outgoing markups come first, then the person's outgoing markup, with incoming last.
        /// </summary>
        public List<JobMarkup> GetJobMarkupLayers()
        {
            List<JobMarkup> jobMarkups = new List<JobMarkup>();
            JobMarkup inComing = GetIncomingJobMarkup();
            if (inComing != null)
            {
                jobMarkups.Insert(0, inComing);
            }

            JobMarkup outgoing = GetOutgoingJobMarkup();
            if (outgoing != null)
            {
                jobMarkups.Insert(0, outgoing);
            }

            CompanyT branch = Employer;
            while (branch != null && !branch.IsRootCompany && branch.GetOutgoingJobMarkup() != null)
            {
                jobMarkups.Insert(0, branch.GetOutgoingJobMarkup());
                branch = branch.Parent;
            }
            return jobMarkups;    
        }
        #endregion

        #region Markup

        /// <summary>
        /// Returns the person's own markup or, when that is null, the employer's
        /// PersonnelIncomingJobMarkup. It gives null when both are missing or there is no employer.
        /// The three methods below follow the same rule for their markups.
        /// </summary>
        public JobMarkup GetIncomingJobMarkup()
        {
            if(incomingJobMarkup == null && employer != null)
                return employer.PersonnelIncomingJobMarkup;
            
            return incomingJobMarkup;
        }

        public JobMarkup GetOutgoingJobMarkup()
        {
            if (outgoingJobMarkup == null && employer != null)
                return employer.PersonnelOutgoingJobMarkup;

            return outgoingJobMarkup;
        }

        public BuildingMarkup GetIncomingBuildingMarkup()
        {
            if (incomingBuildingMarkup == null && employer != null)
                return employer.PersonnelIncomingBuildingMarkup;

            return incomingBuildingMarkup;
        }

        public BuildingMarkup GetOutgoingBuildingMarkup()
        {
            if (outgoingBuildingMarkup == null && employer != null)
                return employer.PersonnelOutgoingBuildingMarkup;

            return outgoingBuildingMarkup;
        }
        #endregion

        #region Enhanced properties

        /// <summary>
        /// Adds an " (Inactive)" suffix for inactive staff, so FullName "X" reads as "X
        /// (Inactive)". Active staff get FullName unchanged.
        /// </summary>
        public string FullNameActive
        {
            get
            {
                if (!Active)
                    return string.Format("{0} (Inactive)", FullName);
                return FullName;
            }
        }

        #endregion

        #region Value comparison
        /// <summary>
        /// Compares the Person part, the employer through CompanyT.AreReferencesEqual, the four
        /// markups through their AreValuesEqual, and the plain fields by value. Personnel and
        /// authentication take no part, so two staff who differ only there count as equal.
        /// </summary>
        public static bool AreValuesEqual(PersonnelT a, PersonnelT b) {
            bool areEqual =
                Person.AreValuesEqual(a, b) &&
                CompanyT.AreReferencesEqual(a.employer, b.employer) &&
                JobMarkup.AreValuesEqual(a.incomingJobMarkup, b.incomingJobMarkup) &&
                JobMarkup.AreValuesEqual(a.outgoingJobMarkup, b.outgoingJobMarkup) &&
                BuildingMarkup.AreValuesEqual(a.incomingBuildingMarkup, b.incomingBuildingMarkup) &&
                BuildingMarkup.AreValuesEqual(a.outgoingBuildingMarkup, b.outgoingBuildingMarkup) &&
                a.active == b.active &&
                a.state == b.state &&
			a.buildingSize == b.buildingSize &&
                a.languagesSpoken == b.languagesSpoken &&
                a.calendarLink == b.calendarLink &&
                a.profilePictureUrl == b.profilePictureUrl;

            return areEqual;
        }
        #endregion Value comparison
        #region ICloneable implementation

        /// <summary>
        /// Passes a fresh GraphCloneContext through CopyFrom, so objects shared within this graph
        /// are cloned once and shared again in the copy.
        /// </summary>
        public override object Clone() {
            var instance = new PersonnelT();
            instance.CopyFrom(this);
            return instance;
        }

        public void CopyFrom(PersonnelT from) {
            CopyFrom(new GraphCloneContext(), from);
        }

        /// <summary>
        /// Registers the new clone before copying into it. A reference back to this object met
        /// during the copy then resolves to the same clone instead of recursing without end. A
        /// later request in the same context returns the registered clone.
        /// </summary>
        public override IGraphCloneable GraphClone(GraphCloneContext context) {
            var clone = (PersonnelT)context.GetClone(this);
            if (clone == null) {
            clone = new PersonnelT();
                context.RegisterClone(this, clone);
                clone.CopyFrom(context, this);
            }
            return clone;
        }
        /// <summary>
        /// Copies the base state first. Each owned reference is then cloned through the same
        /// context, and the plain fields are assigned directly, bypassing the setters and their
        /// AssertWritable checks.
        /// </summary>
        public void CopyFrom(GraphCloneContext context, PersonnelT from) {
            base.CopyFrom(context, from);
            this.personnel = (Personnel)context.GraphClone(from.Personnel);
            this.employer = (CompanyT)context.GraphClone(from.employer);
            this.authentication = (Authentication)context.GraphClone(from.authentication);
            this.incomingJobMarkup = (JobMarkup)context.GraphClone(from.incomingJobMarkup);
            this.outgoingJobMarkup = (JobMarkup)context.GraphClone(from.outgoingJobMarkup);
            this.incomingBuildingMarkup = (BuildingMarkup)context.GraphClone(from.incomingBuildingMarkup);
            this.outgoingBuildingMarkup = (BuildingMarkup)context.GraphClone(from.outgoingBuildingMarkup);
            this.active = from.active;
            this.state = from.state;
            this.buildingSize = from.buildingSize;
            this.languagesSpoken = from.languagesSpoken;
            this.calendarLink = from.calendarLink;
            this.profilePictureUrl = from.profilePictureUrl;
        }
        #endregion ICloneable implementation

        #region IRevisionable implementation
        /// <summary>
        /// When applyToChildren is set, passes the flag to each of the Personnel, authentication
        /// and markup objects that is not null. The employer is left out, so its read-only state is
        /// not changed here.
        /// </summary>
        public override bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
            bool result = base.SetIsReadOnly(isReadOnly, applyToChildren);
            if (applyToChildren) {
				if (personnel != null)
					personnel.SetIsReadOnly(isReadOnly, applyToChildren);
                if (authentication != null)
                    authentication.SetIsReadOnly(isReadOnly, applyToChildren);
                if (incomingJobMarkup != null)
                    incomingJobMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (outgoingJobMarkup != null)
                    outgoingJobMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (incomingBuildingMarkup != null)
                    incomingBuildingMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
                if (outgoingBuildingMarkup != null)
                    outgoingBuildingMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
            }
            return result;
        }
        /// <summary>
        /// Makes a full copy and sets it writable down through its children, so a new revision can
        /// be edited even when this instance is read-only.
        /// </summary>
        public override IRevisionable CreateNewRevision() {
            var instance = new PersonnelT();
            instance.CopyFrom(this);
            instance.SetIsReadOnly(false, true);
            return instance;
        }
        #endregion IRevisionable implementation

    }
}
