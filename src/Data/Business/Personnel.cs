/*
 * Personnel holds one person's mail, chat and role settings behind a read-only switch: the setters
 * call AssertWritable, so once SetIsReadOnly(true, ...) runs, those writes throw
 * NotSupportedException. CopyFrom is the copy step shared by Clone, GraphClone and
 * CreateNewRevision. It assigns fields directly, so it works on a read-only target, and it shares
 * the PopServer and ExchangeServerSubscription references instead of copying them.
 * CreateNewRevision is how a writable copy is made from a locked instance. AreValuesEqual compares
 * settings while AreReferencesEqual compares identity only.
 */
using System;
using System.Linq;

using System.Xml.Serialization;
using System.Xml.Schema;

namespace ALTENOR.Data.Business
{
    #region Personnel
    [Serializable]
    public class Personnel : ICloneable, IGraphCloneable, IIdentifiable, IRevisionable, ALTENOR.Data.ExchangeServer.IExchangeServerSubscriber
    {
        private Guid id;
        private Guid versionId;
        private PopServer popServer=null;
        private string popUsername=null;
        /// <summary>
        /// Holds only the encrypted form; PopPassword encrypts into and decrypts out of this field,
        /// so the plain password is never kept in a field here.
        /// </summary>
        private string popEncryptedPassword=null;
        private bool hasWebEmail;
        private bool alertOnTaskAssigned;        
        /// <summary>
        /// Starts as an empty string, while the POP fields start as null, so these compare
        /// differently in AreValuesEqual after construction.
        /// </summary>
        private string chatUsername=string.Empty;
        private bool isSysAdmin;
        private bool isAdministrator;
        private bool hasVendorAccess;
        private bool isSales;
        private bool isManager;
        private bool isConstruction;
        private bool isDetailer;
        private string _estimator;
        private bool restrictEmail;
        private string emailSignature = string.Empty;
        /// <summary>
        /// Not copied by CopyFrom, so every clone or revision starts writable (false) whatever the
        /// source's state.
        /// </summary>
        private bool isReadOnly = false;

        public Guid Id
        {
            get { return id; }
            set { AssertWritable(); id = value; }
        }
        public Guid VersionId
        {
            get { return versionId; }
            set { AssertWritable(); versionId = value; }
        }
        public PopServer PopServer
        {
            get { return popServer; }
            set { AssertWritable(); popServer = value; }
        }
        public string PopUsername
        {
            get { return popUsername; }
            set { AssertWritable(); popUsername = value; }
        }
        public string PopEncryptedPassword
        {
            get { return popEncryptedPassword; }
            set { AssertWritable(); popEncryptedPassword = value; }
        }

        public bool HasWebEmail
        {
            get { return hasWebEmail; }
            set { AssertWritable(); hasWebEmail = value; }
        }
        public bool AlertOnTaskAssigned
        {
            get { return alertOnTaskAssigned; }
            set { AssertWritable(); alertOnTaskAssigned = value; }
        }
        public string ChatUsername
        {
            get { return chatUsername; }
            set { AssertWritable(); chatUsername = value; }
        }
        public bool IsSysAdmin
        {
            get { return isSysAdmin; }
            set { AssertWritable(); isSysAdmin = value; }
        }
        public bool IsAdministrator
        {
            get { return isAdministrator; }
            set { AssertWritable(); isAdministrator = value; }
        }

        public bool IsSales
        {
            get { return isSales; }
            set { AssertWritable(); isSales = value; }
        }
        public bool IsManager
        {
            get { return isManager; }
            set { AssertWritable(); isManager = value; }
        }
        public bool IsConstruction
        {
            get { return isConstruction; }
            set { AssertWritable(); isConstruction = value; }
        }
        public bool IsDetailer
        {
            get { return isDetailer; }
            set { AssertWritable(); isDetailer = value; }
        }

        public string Estimator
        {
            get { return _estimator; }
            set { AssertWritable(); _estimator = value; }
        }

        public bool RestrictEmail
        {
            get { return restrictEmail; }
            set { AssertWritable(); restrictEmail = value; }
        }

        public bool HasVendorAccess
        {
            get { return hasVendorAccess; }
            set { AssertWritable(); hasVendorAccess = value; }
        }

        public string EmailSignature
        {
            get { return emailSignature; }
            set { AssertWritable(); emailSignature = value; }
        }

        /// <summary>
        /// Exposed as a char array in both directions rather than a string.
        /// </summary>
        public char[] PopPassword
        {
            get 
            {
                // With no stored value the getter returns an empty array rather than null, so
                // callers can read Length without a null check.
                if (string.IsNullOrEmpty(popEncryptedPassword))
                {
                    return string.Empty.ToCharArray();
                }
                else
                {
                    ALTENOR.Security.CryptoCore cCore = new Security.CryptoCore();
                    return cCore.DecryptString(popEncryptedPassword);
                }
            }
            // This setter skips AssertWritable, unlike the other setters, so it still writes when
            // the object is read-only.
            set
            {
                // Null and zero-length input both clear the stored value to null; reading
                // afterwards gives an empty array, not null.
                if (value == null || value.Length == 0)
                {
                    popEncryptedPassword = null;
                }
                else
                {
                    ALTENOR.Security.CryptoCore cCore = new Security.CryptoCore();
                    popEncryptedPassword = cCore.EncryptString(value);
                }
            }
        }
        /// <summary>
        /// Auto-property without AssertWritable, so the read-only switch does not guard it.
        /// </summary>
        public ALTENOR.Data.ExchangeServer.ExchangeServerSubscription ExchangeServerSubscription { get; set; }
        /// <summary>
        /// Shallow copy: PopServer and ExchangeServerSubscription end up shared by both objects, so
        /// changing one of those through either object shows in the other. Id and VersionId are
        /// copied too, so the copy counts as the same record to AreReferencesEqual.
        /// </summary>
        public void CopyFrom(Personnel from)
        {
            this.id = from.id;
            this.versionId = from.versionId;
            this.popServer = from.popServer;
            this.popUsername = from.popUsername;
            this.popEncryptedPassword = from.popEncryptedPassword;
            this.hasWebEmail = from.hasWebEmail;
            this.alertOnTaskAssigned = from.alertOnTaskAssigned;
            this.chatUsername = from.chatUsername;
            this.isSysAdmin = from.isSysAdmin;
            this.isAdministrator = from.isAdministrator;
            this.hasVendorAccess = from.hasVendorAccess;
            this.isSales = from.isSales;
            this.isConstruction = from.isConstruction;
            this.isDetailer = from.isDetailer;
            this.isManager = from.isManager;
            this._estimator = from._estimator;
            this.restrictEmail = from.restrictEmail;
            this.emailSignature = from.emailSignature;
            this.ExchangeServerSubscription = from.ExchangeServerSubscription;
        }
        /// <summary>
        /// Two nulls are equal and one null is not. Id and VersionId are left out, so two records
        /// with different Ids but identical settings give true. PopServer and subscription are
        /// compared through their own AreReferencesEqual helpers, not field by field.
        /// </summary>
        public static bool AreValuesEqual(Personnel a, Personnel b)
        {
            if(a==null && b==null)
                return true;
            else if(a==null || b==null)
                return false;
            else
            {
                bool isSame =
                    PopServer.AreReferencesEqual(a.PopServer, b.PopServer) &&
                    a.PopUsername == b.PopUsername &&
                    a.PopEncryptedPassword == b.PopEncryptedPassword &&
                    a.HasWebEmail == b.HasWebEmail &&
                    a.AlertOnTaskAssigned == b.AlertOnTaskAssigned &&
                    a.ChatUsername == b.ChatUsername &&
                    a.IsSysAdmin == b.IsSysAdmin &&
                    a.IsAdministrator == b.IsAdministrator &&
                    a.HasVendorAccess == b.HasVendorAccess &&
                    a.IsSales == b.IsSales &&
                    a.IsManager == b.IsManager &&
                    a.IsConstruction == b.IsConstruction &&
                    a.IsDetailer == b.IsDetailer &&
                    a.Estimator == b.Estimator &&
                    a.RestrictEmail == b.RestrictEmail &&
                    a.emailSignature == b.emailSignature &&
                    ALTENOR.Data.ExchangeServer.ExchangeServerSubscription.AreReferencesEqual(a.ExchangeServerSubscription, b.ExchangeServerSubscription);
                return isSame;
            }
        }
        /// <summary>
        /// Identity test: for example, an original and a clone whose flags were later changed still
        /// give true, since only Id is compared.
        /// </summary>
        public static bool AreReferencesEqual(Personnel a, Personnel b)
        {
            if (a == null && b == null)
                return true;
            else if (a == null || b == null)
                return false;
            else
            {
                bool isSame =
                    a.Id == b.Id;
                return isSame;
            }
        }

        public override string ToString()
        {
            // Doubled braces emit literal braces around the POP server and subscription text. The
            // encrypted password slot is filled with string.Empty, so its value never reaches the
            // output.
            return string.Format(
                "{0} id = {1}, isSysAdmin = {2}, popServer = {{{3}}}, popUsername = {4}, popEncryptedPassword = {5}, hasWebEmail = {6}, chatUsername = {7}, isSysAdmin = {8}, isAdministrator = {9}, hasVendorAccess = {10}, IsSales = {11}, emailSignature={12}, ExchangeServerSubscription={{{13}}}, alertOnTaskAssigned = {14}",
                this.GetType().Name,
                id, 
                isSysAdmin,
                popServer,
                popUsername,
                string.Empty,
                hasWebEmail,
                chatUsername,
                isSysAdmin,
                isAdministrator,
                hasVendorAccess,
                isSales, emailSignature, ExchangeServerSubscription, alertOnTaskAssigned );
        }
        #region ICloneable Members
        /// <summary>
        /// Called first in each guarded setter, so a rejected write leaves the field unchanged.
        /// </summary>
        protected void AssertWritable()
        {
            if (isReadOnly)
                throw new NotSupportedException("The object is readonly");            
        }
        public object Clone()
        {
            // The new instance starts with isReadOnly false, and CopyFrom does not change that.
            Personnel clone = new Personnel();
            clone.CopyFrom(this);
            return clone;
        }

        #endregion

        #region IGraphCloneable Members

        public IGraphCloneable GraphClone(GraphCloneContext context)
        {
            // Lookup first, so an object reached twice in one graph clone maps to a single copy.
            Personnel clone = (Personnel)context.GetClone(this);
            if (clone == null)
            {
                clone = new Personnel();
                // Registered before CopyFrom, so any later lookup of this object in the same
                // context returns this clone.
                context.RegisterClone(this, clone);
                clone.CopyFrom(this);
            }
            return clone;
        }

        #endregion

        #region IReadOnly Members

        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        /// <summary>
        /// Returns the previous value so a caller can put the old state back afterwards.
        /// </summary>
        public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
        {
            bool valueWas = this.isReadOnly;
            this.isReadOnly = isReadOnly;
            // Only the PopServer is passed the flag. ExchangeServerSubscription is left as it is,
            // and a null PopServer is skipped.
            if (applyToChildren)
            {
                if (popServer != null)
                    popServer.SetIsReadOnly(isReadOnly, applyToChildren);
            }
            return valueWas;
        }        

        #endregion


        #region IRevisionable Members

        /// <summary>
        /// Used to get an editable copy of a possibly read-only instance; Id and VersionId carry
        /// over unchanged from CopyFrom.
        /// </summary>
        public IRevisionable CreateNewRevision()
        {
            Personnel revision = new Personnel();
            revision.CopyFrom(this);
            // Because CopyFrom shares the PopServer reference, applying this to children also
            // makes the source's PopServer writable.
            revision.SetIsReadOnly(false, true);
            return revision;
        }

        #endregion

    }
    #endregion
}
