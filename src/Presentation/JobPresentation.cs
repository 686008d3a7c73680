/*
 * Wraps one Job for the user interface, together with the previous revision used as a save
 * baseline and the signed-in user's session data. It subscribes to the job's events and to each
 * building's Modified event, and re-raises them as its own events. Any change clears the lazily
 * built 2D wall drawings and the 3D bitmap, so they are regenerated on the next read. SetJob swaps
 * jobs in a fixed order: it unsubscribes from the old job, resets the selection and caches,
 * subscribes to the new job, and then notifies listeners. Dispose detaches the presentation from
 * the current job.
 */
using System;
using System.ComponentModel;
using System.Dynamic;
using System.Security.Cryptography;
using System.Windows.Forms;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Dxf.Approval;

using System.Drawing;
using System.Windows.Forms.VisualStyles;
using WW.Cad.Base;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Collections.Generic;
using WW.Drawing;
using WW.Gdi;
using WW.Math;
using WW.Collections;
using ALTENOR.Security;
using WW.Cad.Model.Groups;
using WW.Cad.Render;

namespace ALTENOR.Presentation
{
    public class JobPresentation : UnitConverterProvider, IDisposable, INotifyPropertyChanged
    {
        public event EventHandler SelectedBuildingChanged;
        public event EventHandler Modified;
        public event EventHandler BuildingsCollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public event JobChangedEventHandler JobInstanceChanged;
        public event CustomerChangedEventHandler CustomerInstanceChanged;
        public event EventHandler SitePersonInstanceChanged;
        public event EventHandler SelectedBuildingSideChanged;
        public event EventHandler JobStatusChanged;
        public event EventHandler ReadOnlyChanged;
        public event EventHandler BeforeSetJob;
        public event EventHandler AfterSetJob;

        /// <summary>
        /// The job must not be null, because its measurement system is read here. A null user
        /// leaves UserDealer null. Subscription happens last, so events from the job only reach a
        /// fully initialized presentation.
        /// </summary>
        public JobPresentation(Job job, Job jobPreviousRevision, bool isLatestRevision, Person user, UserLogin userLogin, SessionKey sessionKey)
        {
            this.job = job;
            this.jobPreviousRevision = jobPreviousRevision;
            this.isLatestRevision = isLatestRevision;
            this.user = user;
            this.userLogin = userLogin;
            this.sessionKey = sessionKey;
            if (user != null)
            {
                DealerGetter dealerGetter = new DealerGetter();
                // The visitor picks the dealer company by person kind: a personnel entry's
                // employer, or for a customer, the employer of that customer's salesperson.
                user.Accept(dealerGetter);
                userDealer = dealerGetter.Dealer;
            }
            SetMeasurementsSystem(job.MeasurementsSystem);
            SubscribeToEvents();
        }

        /// <summary>
        /// Treats the given job as the latest revision, so it is editable unless it is locked or
        /// read-only to the user.
        /// </summary>
        public JobPresentation(Job job, Job jobPreviousRevision, Person user, UserLogin userLogin, SessionKey sessionKey) : this(job, jobPreviousRevision, true, user, userLogin, sessionKey)
        {
        }

        public Job Job => job;

        public Job JobPreviousRevision => jobPreviousRevision;

        public Person User => user;

        public CompanyT UserDealer => userDealer;

        public UserLogin UserLogin => userLogin;

        public SessionKey SessionKey => sessionKey;

        /// <summary>
        /// Yields null when there is no session key, rather than throwing.
        /// </summary>
        public byte[] SessionId => sessionKey == null ? null : sessionKey.SessionId;

        /// <summary>
        /// With no session key this is DateTime.MinValue, which compares as already expired against
        /// any real time.
        /// </summary>
        public DateTime SessionExpirationTime => sessionKey?.SessionExpirationTime ?? DateTime.MinValue;

        /// <summary>
        /// Expects the job to hold at least one building, because index 0 is read directly.
        /// </summary>
        public JobBuilding PrimaryBuilding => job.Buildings[0];

        public Building SelectedBuilding => SelectedJobBuilding.Building;

        /// <summary>
        /// Falls back lazily to the first building when nothing is selected, for example after
        /// SetJob resets the selection. It returns null only when the job has no buildings.
        /// </summary>
        public JobBuilding SelectedJobBuilding
        {
            get
            {
                if (selectedJobBuilding == null
                    && job.Buildings.Count > 0)
                {
                    selectedJobBuilding = job.Buildings[0];
                }
                return selectedJobBuilding;
            }
            // Raises the change notification even when the same building is assigned again, which
            // also clears the cached drawings.
            set 
            {
                selectedJobBuilding = value;
                OnSelectedBuildingChanged();
            }
        }

        /// <summary>
        /// Passes a null building to the qualifier when no building is selected, so the qualifier
        /// decides that case.
        /// </summary>
        public bool CanSelectedBuildingUseColdForm
        {
            get
            {
                JobBuilding jobBuilding = SelectedJobBuilding;
                Building building = jobBuilding == null ? null : jobBuilding.Building;
                return ColdFormQualifier.Qualifies(job, building);
            }
        }

        public Side SelectedBuildingSide
        {
            get
            {
                return selectedBuildingSide;
            }
            set
            {
                // Assigning the current side again is ignored, so neither the side-changed event
                // nor PropertyChanged fires.
                if (selectedBuildingSide == value)
                {
                    return;
                }
                selectedBuildingSide = value;
                OnSelectedBuildingSideChanged();
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedBuildingSide"));
            }
        }

        [Category("Appearance")]
        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            // Every assignment, even with an unchanged value, goes through OnModified. That clears
            // the cached drawings and raises Modified; the two appearance setters below behave the
            // same way.
            set
            {
                backgroundColor = value;
                OnModified();
            }
        }

        [Category("Appearance")]
        public bool LightingEnabled
        {
            get
            {
                return lightingEnabled;
            }
            set
            {
                lightingEnabled = value;
                OnModified();
            }
        }

        [Category("Appearance")]
        public bool ShowColumnsAsLines
        {
            get
            {
                return showColumnsAsLines;
            }
            set
            {
                showColumnsAsLines = value;
                OnModified();
            }
        }

        /// <summary>
        /// Built on first read and kept until a change clears it. The four wall drawings are pages
        /// 1 to 4 of 4: left 1, right 2, back 3, front 4.
        /// </summary>
        public DxfModel Drawing2DLeftWall
        {
            get
            {
                if (drawing2DLeftWall == null)
                {
                    DxfApprovalDrawingCreator.EndWall endWallDrawing2D = GetEndWallDrawing2D(1, 4, out drawing2DLeftWall);
                    endWallDrawing2D.DrawLeftWall();
                }
                return drawing2DLeftWall;
            }
        }

        /// <summary>
        /// Same lazy build as the left wall, as page 2 of 4, drawn with the right-wall routine.
        /// </summary>
        public DxfModel Drawing2DRightWall
        {
            get
            {
                if (drawing2DRightWall == null)
                {
                    DxfApprovalDrawingCreator.EndWall endWallDrawing2D = GetEndWallDrawing2D(2, 4, out drawing2DRightWall);
                    endWallDrawing2D.DrawRightWall();
                }
                return drawing2DRightWall;
            }
        }

        /// <summary>
        /// Built from the side-wall creator as page 3 of 4; the front wall shares that creator as
        /// page 4.
        /// </summary>
        public DxfModel Drawing2DBackWall
        {
            get
            {
                if (drawing2DBackWall == null)
                {
                    DxfApprovalDrawingCreator.SideWall sideWallDrawing2D = GetSideWallDrawing2D(3, 4, out drawing2DBackWall);
                    sideWallDrawing2D.DrawBackWall();
                }
                return drawing2DBackWall;
            }
        }

        public DxfModel Drawing2DFrontWall
        {
            get
            {
                if (drawing2DFrontWall == null)
                {
                    DxfApprovalDrawingCreator.SideWall sideWallDrawing2D = GetSideWallDrawing2D(4, 4, out drawing2DFrontWall);
                    sideWallDrawing2D.DrawFrontWall();
                }
                return drawing2DFrontWall;
            }
        }

        /// <summary>
        /// Nothing here renders the bitmap; a caller stores it. Every modification, selection
        /// change or job swap resets it to null, so readers must be ready to render again.
        /// </summary>
        public Bitmap Drawing3D
        {
            get 
            {
                return drawing3D;
            }
            set
            {
                drawing3D = value;
            }
        }

        /// <summary>
        /// Assigning the same job instance is ignored. Otherwise, listeners on BeforeSetJob still
        /// see the old job, and listeners on AfterSetJob see the new job with all notifications
        /// already sent.
        /// </summary>
        public void SetJob(Job job, Job jobPreviousRevision, bool isLatestRevision)
        {
            if (this.job == job)
            {
                return;
            }
            if (BeforeSetJob != null)
            {
                BeforeSetJob(this, null);
            }
            // Must run before the job field is replaced, or the handlers would stay attached to
            // the old job and its buildings.
            UnsubscribeToEvents();
            Job oldJob = this.job;
            this.jobPreviousRevision = jobPreviousRevision;
            this.job = job;
            this.isLatestRevision = isLatestRevision;
            // Cleared so the SelectedJobBuilding getter falls back to the new job's first
            // building.
            selectedJobBuilding = null;
            Clear2DDrawings();
            Clear3DDrawing();
            SubscribeToEvents();
            // Raises JobInstanceChanged, SelectedBuildingChanged, CustomerInstanceChanged and
            // SitePersonInstanceChanged, in that order.
            OnJobInstanceChanged(new JobChangedEventArgs(oldJob, job));
            OnModified();
            if (AfterSetJob != null)
            {
                AfterSetJob(this, null);
            }
        }

        /// <summary>
        /// The saved job becomes the baseline, and a new revision of it becomes the editable job.
        /// Right after a save, IsJobDirty compares the new revision against the values that were
        /// just saved.
        /// </summary>
        public void SetJobAfterSave(Job savedJob)
        {
            SetJob((Job)savedJob.CreateNewRevision(), savedJob, true);
        }

        /// <summary>
        /// Dirty means the current job's values differ from the previous revision kept as the
        /// baseline.
        /// </summary>
        public bool IsJobDirty()
        {
            return !Job.AreValuesEqual(jobPreviousRevision, job);
        }

        /// <summary>
        /// True when any one holds: the job is locked, the job is read-only to this user, or this
        /// presentation is not on the latest revision.
        /// </summary>
        public bool IsJobReadOnly()
        {
            return
                job.Locked ||
                job.IsReadOnlyToUser(user) ||
                !isLatestRevision;
        }
        /// <summary>
        /// Unlike the wall drawings, this is not cached. Each call returns a fresh template model
        /// through the out parameter, together with its creator aligned to the top left.
        /// </summary>
        public DxfApprovalDrawingCreator.Floor GetFloorDrawing2D(int pageNumber, int pageCount, out DxfModel drawing2D)
        {
            drawing2D = DxfApprovalDrawingCreator.GetGuiDrawingTemplateDxfModel();
            var jobDrawing = new DxfApprovalDrawingCreator.Floor(drawing2D.Layouts["Layout1"], job, SelectedBuilding, pageNumber, pageCount, null);
            jobDrawing.ModelHorizontalAlignment = HorizontalAlignment.Left;
            jobDrawing.ModelVerticalAlignment = VerticalAlignment.Top;
            return jobDrawing;
        }

        /// <summary>
        /// Drawings depend on the selected building, so they are dropped before listeners run. That
        /// way a handler that reads a drawing gets one built for the new selection.
        /// </summary>
        protected virtual void OnSelectedBuildingChanged()
        {
            Clear2DDrawings();
            Clear3DDrawing();
            if (SelectedBuildingChanged != null)
            {
                // Handlers receive null rather than EventArgs.Empty as the event data, here and in
                // the other parameterless notifications.
                SelectedBuildingChanged(this, null);
            }
        }

        protected virtual void OnSelectedBuildingSideChanged()
        {
            if (SelectedBuildingSideChanged != null)
            {
                SelectedBuildingSideChanged(this, null);
            }
        }

        protected virtual void OnJobStatusChanged(EventArgs e)
        {
            if (JobStatusChanged != null)
            {
                JobStatusChanged(this, e);
            }
        }

        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            if (ReadOnlyChanged != null)
            {
                ReadOnlyChanged(this, e);
            }
        }

        /// <summary>
        /// A unit change alters every displayed dimension, so it is also treated as a modification
        /// that clears the drawings.
        /// </summary>
        protected override void OnMeasurementsSystemChanged()
        {
            base.OnMeasurementsSystemChanged();
            OnModified();
        }

        /// <summary>
        /// The central change path: building edits, collection changes, appearance settings and job
        /// swaps all end here. The caches are cleared first, so Modified handlers never see stale
        /// drawings.
        /// </summary>
        protected virtual void OnModified()
        {
            Clear2DDrawings();
            Clear3DDrawing();
            if (Modified != null)
            {
                Modified(this, null);
            }
        }

        protected virtual void OnBuildingsCollectionChanged()
        {
            if (BuildingsCollectionChanged != null)
            {
                BuildingsCollectionChanged(this, null);
            }
        }

        protected virtual void OnJobInstanceChanged(JobChangedEventArgs e)
        {
            if (JobInstanceChanged != null)
            {
                JobInstanceChanged(this, e);
            }
            OnSelectedBuildingChanged();
            // Reads the customer from both jobs, so the old and new jobs must both be non-null
            // when SetJob runs.
            OnCustomerInstanceChanged(new CustomerChangedEventArgs(e.OldValue.Customer, e.NewValue.Customer));
            OnSitePersonInstanceChanged(null);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Creates a fresh template model, returned through the out parameter, and an end-wall
        /// creator on its "Layout1" layout. Only end walls turn on bay dimensions.
        /// </summary>
        DxfApprovalDrawingCreator.EndWall GetEndWallDrawing2D(int pageNumber, int pageCount, out DxfModel drawing2D)
        {
            drawing2D = DxfApprovalDrawingCreator.GetGuiDrawingTemplateDxfModel();
            var endWallDrawing = new DxfApprovalDrawingCreator.EndWall(drawing2D.Layouts["Layout1"], job, SelectedBuilding, pageNumber, pageCount, null);
            endWallDrawing.ShowBayDimensions = true;
            endWallDrawing.ModelHorizontalAlignment = HorizontalAlignment.Left;
            endWallDrawing.ModelVerticalAlignment = VerticalAlignment.Top;
            return endWallDrawing;
        }

        DxfApprovalDrawingCreator.SideWall GetSideWallDrawing2D(int pageNumber, int pageCount, out DxfModel drawing2D)
        {
            drawing2D = DxfApprovalDrawingCreator.GetGuiDrawingTemplateDxfModel();
            var sideWallDrawing = new DxfApprovalDrawingCreator.SideWall(drawing2D.Layouts["Layout1"], job, SelectedBuilding, pageNumber, pageCount, null);
            sideWallDrawing.ModelHorizontalAlignment = HorizontalAlignment.Left;
            sideWallDrawing.ModelVerticalAlignment = VerticalAlignment.Top;
            return sideWallDrawing;
        }

        /// <summary>
        /// A replaced building's Modified handler is moved from the old building to the new one.
        /// Without that, edits to the new building would not clear the drawings.
        /// </summary>
        void buildings_Set(object sender, int index, JobBuilding oldItem, JobBuilding newItem)
        {
            OnModified();
            OnBuildingsCollectionChanged();
            oldItem.Building.Modified -= OnBuildingModified;
            newItem.Building.Modified += OnBuildingModified;
        }

        private void buildings_Removed(object sender, int index, JobBuilding item)
        {
            OnModified();
            OnBuildingsCollectionChanged();
            item.Building.Modified -= OnBuildingModified;
        }

        private void buildings_Added(object sender, int index, JobBuilding item)
        {
            OnModified();
            OnBuildingsCollectionChanged();
            item.Building.Modified += OnBuildingModified;
        }

        void OnBuildingModified(object sender, EventArgs e)
        {
            OnModified();
        }

        private void job_CustomerInstanceChanged(object sender, CustomerChangedEventArgs e)
        {
            OnCustomerInstanceChanged(e);
        }

        private void job_SitePersonInstanceChanged(object sender, EventArgs e)
        {
            OnSitePersonInstanceChanged(e);
        }

        /// <summary>
        /// A status change is also reported as a read-only change, so listeners re-check
        /// IsJobReadOnly.
        /// </summary>
        private void job_JobStatusChanged(object sender, EventArgs e)
        {
            OnJobStatusChanged(null);
            OnReadOnlyChanged(null);
        }

        /// <summary>
        /// Locked is one of the inputs to IsJobReadOnly, so only the read-only notification is
        /// raised.
        /// </summary>
        private void job_LockedChanged(object sender, EventArgs e)
        {
            OnReadOnlyChanged(null);
        }

        private void job_JobCompanyVarOverridesChanged(object sender, EventArgs e)
        {
            OnJobCompanyVarOverridesChanged(e);
        }

        public event EventHandler JobCompanyVarOverridesChanged;

        protected virtual void OnJobCompanyVarOverridesChanged(EventArgs e)
        {
            if (JobCompanyVarOverridesChanged != null)
            {
                JobCompanyVarOverridesChanged(this, e);
            }
        }

        protected virtual void OnCustomerInstanceChanged(CustomerChangedEventArgs e)
        {
            if (CustomerInstanceChanged != null)
            {
                CustomerInstanceChanged(this, e);
            }
        }

        protected virtual void OnSitePersonInstanceChanged(EventArgs e)
        {
            if (SitePersonInstanceChanged != null)
            {
                SitePersonInstanceChanged(this, e);
            }
        }

        /// <summary>
        /// Attaches to each existing building, and to the collection events that keep those
        /// attachments current as buildings are added, removed or replaced. A null job subscribes
        /// to nothing.
        /// </summary>
        void SubscribeToEvents()
        {
            if (job != null)
            {
                foreach (JobBuilding jobBuilding in job.Buildings)
                {
                    jobBuilding.Building.Modified += OnBuildingModified;
                }
                job.Buildings.Added += buildings_Added;
                job.Buildings.Removed += buildings_Removed;
                job.Buildings.Set += buildings_Set;
                job.CustomerInstanceChanged += job_CustomerInstanceChanged;
                job.SitePersonInstanceChanged += job_SitePersonInstanceChanged;
                job.JobStatusChanged += job_JobStatusChanged;
                job.LockedChanged += job_LockedChanged;
                job.JobCompanyVarOverridesChanged += job_JobCompanyVarOverridesChanged;
            }
        }

        /// <summary>
        /// Mirrors SubscribeToEvents handler for handler. Any subscription added there needs a
        /// matching removal here, or the old job keeps calling into this presentation after SetJob.
        /// </summary>
        void UnsubscribeToEvents()
        {
            if (job != null)
            {
                foreach (JobBuilding jobBuilding in job.Buildings)
                {
                    jobBuilding.Building.Modified -= OnBuildingModified;
                }
                job.Buildings.Added -= buildings_Added;
                job.Buildings.Removed -= buildings_Removed;
                job.Buildings.Set -= buildings_Set;
                job.CustomerInstanceChanged -= job_CustomerInstanceChanged;
                job.SitePersonInstanceChanged -= job_SitePersonInstanceChanged;
                job.JobStatusChanged -= job_JobStatusChanged;
                job.LockedChanged -= job_LockedChanged;
                job.JobCompanyVarOverridesChanged -= job_JobCompanyVarOverridesChanged;
            }
        }

        /// <summary>
        /// Resets every cached wall model, so each wall property rebuilds its model on its next
        /// read.
        /// </summary>
        void Clear2DDrawings()
        {
            drawing2DLeftWall = null;
            drawing2DRightWall = null;
            drawing2DFrontWall = null;
            drawing2DBackWall = null;
        }

        void Clear3DDrawing()
        {
            drawing3D = null;
        }

        /// <summary>
        /// Detaches from the current job and its buildings. Removing a handler that is not attached
        /// has no effect in C#, so repeated removals are harmless.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeToEvents();
            foreach (JobBuilding jobBuilding in job.Buildings)
            {
                jobBuilding.Building.Modified -= OnBuildingModified;
            }
        }

        Job job;
        Job jobPreviousRevision;
        Person user;
        CompanyT userDealer;
        UserLogin userLogin;
        SessionKey sessionKey;
        JobBuilding selectedJobBuilding;
        /// <summary>
        /// Starts true, so a presentation counts as being on the latest revision unless told
        /// otherwise.
        /// </summary>
        bool isLatestRevision = true;

        /// <summary>
        /// Visitor that finds the dealer company behind a person. Visit(Person) throws rather than
        /// choosing a dealer.
        /// </summary>
        class DealerGetter : IPersonVisitor
        {
            public CompanyT Dealer => dealer;

            public void Visit(Person person)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public void Visit(PersonnelT personnel)
            {
                dealer = personnel.Employer;
            }

            public void Visit(Customer customer)
            {
                // The customer's salesperson must be set, because its employer is read directly.
                dealer = customer.SalesPerson.Employer;
            }

            CompanyT dealer;
        }
        /// <summary>
        /// Default view settings: a dark gray background (80, 80, 80), lighting on, columns drawn
        /// as solids, and the left side selected.
        /// </summary>
        Color backgroundColor = Color.FromArgb(80, 80, 80);
        bool lightingEnabled = true;
        bool showColumnsAsLines = false;
        Side selectedBuildingSide = Side.Left;

        /// <summary>
        /// Lazy caches for the wall properties. Null means the model must be rebuilt on the next
        /// read.
        /// </summary>
        DxfModel drawing2DLeftWall = null;
        DxfModel drawing2DRightWall = null;
        DxfModel drawing2DBackWall = null;
        DxfModel drawing2DFrontWall = null;

        Bitmap drawing3D = null;
    }
}
