using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using WW.Cad.Model.Entities;
using JobBoardStatus = ALTENOR.Data.Business.JobBoardStatus;
using JobBoardStatusCategory = ALTENOR.Data.Business.JobBoardStatusCategory;
using JobBoardStatusCategoryAttribute = ALTENOR.Data.Business.JobBoardStatusCategoryAttribute;

public static class JobBoardStatusHelper
{
    /// <summary>
    /// Built once, when the class is first used, by reflecting over the enum members. A member
    /// without a JobBoardStatusCategoryAttribute maps to JobBoardStatusCategory.None.
    /// </summary>
    private static readonly Dictionary<JobBoardStatus, JobBoardStatusCategory> Categories = ReadCategories();

    /// <summary>
    /// A status that is not a key here has no listed successor. The only edge from an Estimating*
    /// status to a non-Estimating status is EstimatingQuoteSentToCustomer to DetailingJobPrep. The
    /// field is readonly, but the dictionary and its lists can still be changed by any caller.
    /// </summary>
    public static readonly Dictionary<JobBoardStatus, List<JobBoardStatus>> Transitions = new Dictionary<JobBoardStatus, List<JobBoardStatus>>
    {
        { JobBoardStatus.None, new List<JobBoardStatus>{ JobBoardStatus.EstimatingRequested } },
        { JobBoardStatus.EstimatingRequested, new List<JobBoardStatus>{ JobBoardStatus.EstimatingActive } },
        { JobBoardStatus.EstimatingActive, new List<JobBoardStatus> { JobBoardStatus.EstimatingManagerReview, JobBoardStatus.EstimatingQuoteReadyForSales, JobBoardStatus.EstimatingNeedsSalesInput } },
        { JobBoardStatus.EstimatingManagerReview, new List<JobBoardStatus> { JobBoardStatus.EstimatingQuoteReadyForSales, JobBoardStatus.EstimatingNeedsRevision, JobBoardStatus.EstimatingNeedsSalesInput } },
        { JobBoardStatus.EstimatingQuoteReadyForSales, new List<JobBoardStatus> { JobBoardStatus.EstimatingQuoteSentToCustomer, JobBoardStatus.EstimatingManagerReview, JobBoardStatus.EstimatingNeedsRevision } },
        { JobBoardStatus.EstimatingNeedsRevision, new List<JobBoardStatus> { JobBoardStatus.EstimatingActive } },
        { JobBoardStatus.EstimatingNeedsSalesInput, new List<JobBoardStatus>{ JobBoardStatus.EstimatingRequested } },
        { JobBoardStatus.EstimatingQuoteSentToCustomer, new List<JobBoardStatus> { JobBoardStatus.EstimatingNeedsRevision, JobBoardStatus.DetailingJobPrep } },
        { JobBoardStatus.ApprovalDrawingsRequestedFromEngineering, new List<JobBoardStatus> { JobBoardStatus.ApprovalDrawingsActive } },
        { JobBoardStatus.ApprovalDrawingsActive, new List<JobBoardStatus> { JobBoardStatus.ApprovalDrawingsReview } },
        { JobBoardStatus.ApprovalDrawingsReview, new List<JobBoardStatus> { JobBoardStatus.ApprovalDrawingsReleasedToOperations, JobBoardStatus.ApprovalDrawingsActive } },
        { JobBoardStatus.ApprovalDrawingsReleasedToOperations, new List<JobBoardStatus>{ JobBoardStatus.ApprovalDrawingsActive } },
        { JobBoardStatus.DetailingJobPrep, new List<JobBoardStatus> { JobBoardStatus.DetailingNeedsSalesInput, JobBoardStatus.ApprovalDrawingsRequestedFromEngineering } },
        { JobBoardStatus.DetailingNeedsSalesInput, new List<JobBoardStatus>{ JobBoardStatus.DetailingJobPrep } },
        { JobBoardStatus.DetailingPending, new List<JobBoardStatus>{ JobBoardStatus.ApprovalDrawingsRequestedFromEngineering } },
    };

    /// <summary>
    /// Keyed by the raw integer so that stored numeric values still get display text.
    /// GetDescription checks this table before the enum's own description, so an entry here takes
    /// precedence over any enum member with the same value.
    /// </summary>
    public static readonly Dictionary<int, string> RetiredStatusText = new Dictionary<int, string>
    {
        { 150, "Approval Drawings Sent To Customer" },
        { 160, "Approval Drawings Complete" },
        { 170, "Approval Drawings Revision" },
        { 1020, "Detailing Design" },
        { 1030, "Detailing Erection Drawings" },
        { 1040, "Detailing BOMs and Shipper" },
        { 1050, "Detailing Complete" },
    };

    public static JobBoardStatusCategory GetCategory(JobBoardStatus status)
    {
        JobBoardStatusCategory result;
        // Values with no entry map to None rather than throwing. This covers any integer cast to
        // JobBoardStatus that is not a declared member.
        return Categories.TryGetValue(status, out result) ? result : JobBoardStatusCategory.None;
    }

    private static Dictionary<JobBoardStatus, JobBoardStatusCategory> ReadCategories()
    {
        Dictionary<JobBoardStatus, JobBoardStatusCategory> categories = new Dictionary<JobBoardStatus, JobBoardStatusCategory>();
        // On an enum, public static fields are exactly the declared members; the instance field
        // holding the value is not included. If two members share one value, the indexer
        // assignment below keeps the last one's category and does not throw.
        FieldInfo[] fields = typeof(JobBoardStatus).GetFields(BindingFlags.Static | BindingFlags.Public);
        foreach (FieldInfo fieldInfo in fields)
        {
            object[] attributes = fieldInfo.GetCustomAttributes(typeof(JobBoardStatusCategoryAttribute), false);
            // Only the first attribute is read, and inherited attributes are ignored.
            JobBoardStatusCategory category = attributes.Length == 0
                ? JobBoardStatusCategory.None
                : ((JobBoardStatusCategoryAttribute)attributes[0]).Category;
            categories[(JobBoardStatus)fieldInfo.GetValue(null)] = category;
        }
        return categories;
    }

    /// <summary>
    /// Returns true if the status is in a lane that a sold order is moved into (i.e., not in a sales/estimation lane).
    /// </summary>
    public static bool IsSoldLane(JobBoardStatus status)
    {
        var category = GetCategory(status);
        // False for None and for every category other than these two, including members that carry
        // no attribute.
        return category == JobBoardStatusCategory.Detailing || category == JobBoardStatusCategory.ApprovalDrawings;
    }

    public static bool IsTerminalLane(JobBoardStatus status)
    {
        // Terminal here is a fixed pair of statuses, not "no successors": Transitions still lists
        // outgoing edges for both.
        return status == JobBoardStatus.EstimatingQuoteSentToCustomer || status == JobBoardStatus.ApprovalDrawingsReleasedToOperations;
    }

    public static bool IsAtJobPrepStage(JobBoardStatus status)
    {
        return (status == JobBoardStatus.DetailingJobPrep || status == JobBoardStatus.DetailingNeedsSalesInput);
    }

    public static bool IsPastJobPrep(JobBoardStatus status)
    {
        // True for every Detailing or ApprovalDrawings status except DetailingJobPrep and
        // DetailingNeedsSalesInput.
        return IsSoldLane(status) && !IsAtJobPrepStage(status);
    }

    public static List<JobBoardStatus> GetStatusesInCategory(JobBoardStatusCategory category)
    {
        List<JobBoardStatus> result = new List<JobBoardStatus>();
        // Members that share a value each add an entry, so the result can hold the same status
        // twice. GetFields does not promise any particular order.
        FieldInfo[] fields = typeof(JobBoardStatus).GetFields(BindingFlags.Static | BindingFlags.Public);
        foreach (FieldInfo fieldInfo in fields)
        {
            var currStatus = (JobBoardStatus)fieldInfo.GetValue(null);
            if (GetCategory(currStatus) == category)
            {
                result.Add(currStatus);
            }
        }
        return result;
    }

    public static string GetDescription(JobBoardStatus status)
    {
        string retiredStatus;
        // Retired codes win over the enum description, so a retired code reused by a new member
        // still shows the old text.
        return RetiredStatusText.TryGetValue((int)status, out retiredStatus) ? retiredStatus : ALTENOR.Presentation.StringUtil.GetEnumDescription(status);
    }
}

namespace ALTENOR
{
    /// <summary>
    /// Type converter for enums that handles descriptions.
    /// </summary>
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        /// <summary>
        /// Converts enums according to their description.
        /// </summary>
        public EnumDescriptionTypeConverter(Type type) : base(type) { }

        /// <summary>
        /// Converts enums according to their description.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(string)) {
                if (value != null) {
                    // A combined flags value or an undefined number does not name a single field.
                    // Its ToString is "A, B" or digits, GetField returns null, and the result
                    // falls through to an empty string rather than the number.
                    FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
                    if (fieldInfo != null) {
                        DescriptionAttribute[] attributes = (DescriptionAttribute[]) fieldInfo.GetCustomAttributes(
                            typeof(DescriptionAttribute), false);
                        // A missing or empty Description falls back to the member name.
                        return ((attributes.Length > 0) && (!String.IsNullOrEmpty(attributes[0].Description))) ? attributes[0].Description : value.ToString();
                    } 
                }
                // Reached both for null and for values that match no field.
                return String.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Provides utility methods to end-user clients for translating between server-side IQSLib objects
    /// and client-landed clones of those objects.
    /// </summary>
    public class MappingUtil
    {
        /// <summary>
        /// Maps the rows in a SqlDataReader into typed business objects.
        /// </summary>
        public static IList<T> MapObjects<T>(SqlDataReader reader) where T: new() {
            // Reads forward to the end of the result set and leaves the reader open. Any
            // conversion failure stops the whole call, and no partial list is returned.
            List<T> results = new List<T>();
            while (reader.Read()) {
                results.Add(MapCurrentRow<T>(reader));
            }
            return results;
        }

        /// <summary>
        /// Maps the current row in a SqlDataReader into typed business objects.
        /// </summary>
        public static T MapCurrentRow<T>(SqlDataReader reader) where T : new()
        {
            T result = new T();
            // Every public instance property whose name matches a column must be writable.
            // SetValue on a get-only property throws.
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // Column names are matched with List.Contains, which is exact and case-sensitive. A
            // property "Id" does not pick up a column "ID". With duplicate column names, the
            // indexer below returns the first one.
            List<string> columnNames = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();

            foreach (PropertyInfo property in properties)
            {
                if (!columnNames.Contains(property.Name)) continue;

                object value = reader[property.Name];
                // A database null leaves the property at whatever new T() set.
                if (value == DBNull.Value) continue;

                // Nullable<X> is unwrapped to X because Convert.ChangeType cannot target Nullable
                // types. For example, an int column can fill an int? property.
                Type propType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // Enums are built from the raw integral column value by number. Anything else goes
                // through Convert.ChangeType, which throws InvalidCastException or FormatException
                // for incompatible column types.
                object safeValue = propType.IsEnum ? Enum.ToObject(propType, value) : Convert.ChangeType(value, propType);
                property.SetValue(result, safeValue, null);
            }
            return result;
        }

        /// <summary>
        /// Maps raw business objects to their client-side cloneable analogues.
        /// </summary>
        /// 
        /// <param name="collection">A typed collection of objects.</param>
        /// <typeparam name="T">A client-side cloneable type.</typeparam>
        public static IList<T> MapObjects<T>(IEnumerable collection) {
            // T needs a public parameterless constructor. Null items are skipped, so the result
            // can be shorter than the input.
            IList<T> results = new List<T>();
            
            IEnumerator enumerator = collection.GetEnumerator();
            while (enumerator.MoveNext()) {
                if (enumerator.Current == null) continue;

                T mappedObject = (T)Activator.CreateInstance(typeof(T));
                PropertyInfo[] mappedProperties = typeof(T).GetProperties();

                // Read per item, so items of different runtime types in one collection are each
                // matched by their own properties.
                PropertyInfo[] unmappedProperties = enumerator.Current.GetType().GetProperties();
                foreach (PropertyInfo property in mappedProperties) {
                    // Read-only target properties are never set and keep their constructor values.
                    if (!property.CanWrite) continue;
                    
                    // Find a source property that matches the target property by (1) same name,
                    // (2) same type or compatible enum type.
                    PropertyInfo unmappedProperty = unmappedProperties.FirstOrDefault(x => x.Name == property.Name
                        && (x.PropertyType == property.PropertyType
                        || (IsEnumProperty(property.PropertyType) && IsEnumProperty(x.PropertyType) && AreEnumPropertiesCompatible(property.PropertyType, x.PropertyType))));

                    if (unmappedProperty == null) {
                        continue;
                    }

                    if (IsEnumProperty(property.PropertyType)) {
                        property.SetValue(mappedObject, ConvertEnumValue(unmappedProperty.GetValue(enumerator.Current, null), property.PropertyType), null);
                    } else {
                        // Reference-typed values are assigned, not cloned, so the mapped object
                        // and the source item share those objects.
                        property.SetValue(mappedObject, unmappedProperty.GetValue(enumerator.Current, null), null);
                    }
                }
                
                results.Add(mappedObject);
            }

            return results;
        }

        // Test if property is an enumerate type
        private static bool IsEnumProperty(Type type)
        {
            return type.IsEnum;
        }

        // Test if both enumerate types share the same underlying type
        private static bool AreEnumPropertiesCompatible(Type targetType, Type sourceType)
        {
            // Enums with the same underlying type count as compatible even if their members
            // differ. Values carry across by number.
            return (IsEnumProperty(targetType) && IsEnumProperty(sourceType))
                && (Enum.GetUnderlyingType(targetType) == Enum.GetUnderlyingType(sourceType));
        }

        // Convert any enumerate value to the target's enum type
        private static object ConvertEnumValue(object value, Type targetType) {
            if (value != null) {
                if (value.GetType().IsEnum) {
                    return Enum.ToObject(targetType, value);
                }
            }

            return value;
        }
    }

    /// <summary>Utility class that keeps the cloning-identity of original and cloned object graphs.</summary>
    /// <remarks><see cref="IGraphCloneable"/>.</remarks>
    public class GraphCloneContext
    {
        /// <summary>
        /// Uses the default comparer. If IGraphCloneable implementations override Equals or
        /// GetHashCode, originals that compare equal share one clone.
        /// </summary>
        private Dictionary<IGraphCloneable, IGraphCloneable> originalToClone = new Dictionary<IGraphCloneable, IGraphCloneable>();

        /// <summary>Returns the object's clone if it is already cloned, or null.</summary>
        public IGraphCloneable GetClone(IGraphCloneable original)
        {
            if (original == null) {
                return null;
            }
            IGraphCloneable result;
            originalToClone.TryGetValue(original, out result);
            return result;
        }

        /// <summary>Registers the fact that a clone of an object has been made by the user of this class.</summary>
        public void RegisterClone(IGraphCloneable original, IGraphCloneable clone)
        {
            // Dictionary.Add throws if the original is already registered or is null, so register
            // each original exactly once. Registering before cloning an object's children lets a
            // reference back to that original resolve to this clone through GetClone.
            originalToClone.Add(original, clone);
        }

        /// <summary>Unconditionally clones a non-null object (or returns null).</summary>
        public IGraphCloneable GraphClone(IGraphCloneable original)
        {
            if (original == null) {
                return null;
            }
            // This method does not consult the map; whether an existing clone is reused is up to
            // the object's own GraphClone.
            return original.GraphClone(this);
        }
    }

    /// <summary>Thrown by the IGDF services (the client side of the IQS) when the session on the server expires and the client's
    /// session token is no longer valid.</summary>
    [Serializable]
    public class SessionExpiredException : ServerException
    {
        /// <summary>Constructs an instance of this exception with the server error code set to <see cref="ServerError.SessionExpired"/></summary>
        public SessionExpiredException() : base(ServerError.SessionExpired)
        {
        }
        /// <summary>Serialization constructor.</summary>
        protected SessionExpiredException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>Event args carrying a CAD entity.</summary>
    public class EntityEventArgs : EventArgs
    {
        private DxfEntity entity;

        /// <summary>Creates an instance of EntityEventArgs.</summary>
        public EntityEventArgs(DxfEntity entity)
        {
            this.entity = entity;
        }

        /// <summary>The CAD entity involved.</summary>
        public DxfEntity Entity
        {
            get { return entity;}
        }
    }

    /// <summary>Exception thrown when the server, client or in-memory version of the IGDF services fails
    /// or responds with an error.</summary>
    /// <remarks><para>The inherited <see cref="ApplicationException.Message"/> propery will provide details on the type of error that occured.</para></remarks>
    [Serializable]
    public class ServerException: ApplicationException
    {
        private ServerError serverError = ServerError.None;
        /// <summary>
        /// -1 means "no id". ToString prints the id only when it is zero or more.
        /// </summary>
        private short errorId = -1;
        
        #region ValidationError keys for use in ServerException Data collection

        /// <summary>Used as a key in <see cref="ServerException.Data"/> when an error of type <see cref="ServerError.ValidationError"/> 
        /// occurs to hold the <see cref="ALTENOR.Validation.ValidationError"/> object.</summary>
        public const string ValidationErrorKey = "ValidationError";
        /// <summary>Used as a key to return the latest copy of a customer when a save fails to due error in customer data </summary>
        public const string CustomerLatestKey = "LatestCustomer";
        /// <summary>Used as a key to return the latest copy of a job when a save fails to due error in job data</summary>
        public const string JobKey = "Job";
        /// <summary>Used as a key to return building materials.</summary>
        public const string BuildingMaterialsKey = "BuildingMaterials";

        #endregion ValidationError keys for use in ServerException Data collection

        /// <summary>Returns an object of type <see cref="ALTENOR.Validation.ValidationError"/> if the underlying <see cref="Exception"/> resulted
        /// in a <see cref="ServerException"/> with a <see cref="ServerException.ServerError"/> code of value <see cref="ServerError.ValidationError"/>;
        /// otherwise returns null</summary>
        public ALTENOR.Validation.ValidationError ValidationError
        {
            // Returns null when the key is absent. The cast throws if something else was stored
            // under this key.
            get { return (ALTENOR.Validation.ValidationError) Data[ValidationErrorKey]; }
        }

        /// <summary>Constructs a new <see cref="ALTENOR.ServerException"/> where:<ul>
        /// <li><see cref="ServerException.ServerError">ServerError</see> is <see cref="ServerError.None">ServerError.None</see></li>
        /// <li><see cref="ServerException.ErrorId">ErrorId</see> is -1</li>
        /// <li>The message string is empty.</li></ul></summary>
        public ServerException() : base(string.Empty)
        {
        }

        /// <summary>Constructs a new <see cref="ALTENOR.ServerException"/> where:<ul>
        /// <li><see cref="ServerException.ServerError">ServerError</see> is set from the ServerError parameter</li>
        /// <li><see cref="ServerException.ErrorId">ErrorId</see> is user-defined and used to provide error granularity</li>
        /// <li>The message string is empty</li></ul></summary>
        /// <param name="serverError">The server error code to be assigned to the exception.</param>
        /// <param name="errorId">A user-defined error id used to provide error granularity.</param>
        public ServerException(ServerError serverError, short errorId): base(string.Empty)
        {
            this.serverError = serverError;
            this.errorId = errorId;
        }

        /// <summary>Constructs a new <see cref="ALTENOR.ServerException"/> where:<ul>
        /// <li><see cref="ServerException.ServerError">ServerError</see> is set from the serverError parameter</li>
        /// <li><see cref="ServerException.ErrorId">ErrorId</see> is -1</li>
        /// <li>The message string is empty</li></ul></summary>
        /// <param name="serverError">The server error code to be assigned to the exception.</param>
        public ServerException(ServerError serverError): base(string.Empty)
        {
            this.serverError = serverError;
        }

        /// <summary>Constructs a new <see cref="ALTENOR.ServerException"/> where:<ul>
        /// <li><see cref="ServerException.ServerError">ServerError</see> is set from the serverError parameter</li>
        /// <li><see cref="ServerException.ErrorId">ErrorId</see> is user-defined and used to provide error granularity</li>
        /// <li>The message string is set to the passed-in message parameter</li></ul></summary>
        /// <param name="serverError">The server error code to be assigned to the exception.</param>
        /// <param name="errorId">A user-defined error id used to provide error granularity.</param>
        /// <param name="message">A string to be supplied to the Message element that inherits from <see cref="ApplicationException"/></param>
        public ServerException(ServerError serverError, short errorId, string message) : base(message)
        {
            this.serverError = serverError;
            this.errorId = errorId;
        }

        /// <summary>Constructs a new <see cref="ALTENOR.ServerException"/> where:<ul>
        /// <li><see cref="ServerException.ServerError">ServerError</see> is set from the serverError parameter</li>
        /// <li><see cref="ServerException.ErrorId">ErrorId</see> is user-defined and used to provide error granularity</li>
        /// <li>The message string is set to the passed-in message parameter</li></ul></summary>
        /// <param name="serverError">The server error code to be assigned to the exception.</param>
        /// <param name="errorId">A user-defined error id used to provide error granularity.</param>
        /// <param name="message">A string to be supplied to the Message element that inherits from <see cref="ApplicationException"/></param>
        /// <param name="innerException">An underlying exception to be associated with this exception.</param>
        public ServerException(ServerError serverError, short errorId, string message, Exception innerException) : base(message, innerException)
        {
            this.serverError = serverError;
            this.errorId = errorId;
        }

        /// <summary>Constructs a new <see cref="ALTENOR.ServerException"/> where:<ul>
        /// <li><see cref="ServerException.ServerError">ServerError</see> is <see cref="ServerError.None"/></li>
        /// <li><see cref="ServerException.ErrorId">ErrorId</see> is -1</li>
        /// <li>The message string is set to the passed-in message parameter</li></ul></summary>
        /// <param name="message">A string to be supplied to the Message element that inherits from <see cref="ApplicationException"/></param>
        public ServerException(string message) : base(message)
        {        
        }

        /// <summary>Constructs a new <see cref="ALTENOR.ServerException"/> where:<ul>
        /// <li><see cref="ServerException.ServerError">ServerError</see> is <see cref="ServerError.ValidationError"/></li>
        /// <li><see cref="ServerException.ErrorId">ErrorId</see> is -1</li>
        /// <li>The message string is empty</li></ul></summary>
        /// <param name="validationError">A <see cref="ALTENOR.Validation.ValidationError"/> object encapsulating the validation that caused the error.</param>
        public ServerException(ALTENOR.Validation.ValidationError validationError)
            : base(string.Empty)
        {
            serverError = ServerError.ValidationError;
            // On .NET Framework, Exception.Data rejects values whose type is not serializable.
            // ValidationError must therefore be serializable, or this constructor throws.
            Data[ValidationErrorKey] = validationError;
        }

        /// <summary>Constructs a new <see cref="ALTENOR.ServerException"/> where:<ul>
        /// <li><see cref="ServerException.ServerError">ServerError</see> is <see cref="ServerError.ValidationError"/></li>
        /// <li><see cref="ServerException.ErrorId">ErrorId</see> is user-defined and used to provide error granularity</li>
        /// <li>The message string is empty</li></ul></summary>
        /// <param name="validationError">A <see cref="ALTENOR.Validation.ValidationError"/> object encapsulating the validation that caused the error.</param>
        /// <param name="errorId">A user-defined error id used to provide error granularity.</param>
        public ServerException(ALTENOR.Validation.ValidationError validationError, short errorId)
            : base(string.Empty)
        {
            serverError = ServerError.ValidationError;
            Data[ValidationErrorKey] = validationError;
            this.errorId = errorId;
        }

        /// <summary>Exposed in derived classes only.</summary>
        protected ServerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The names "ServerError" and "ErrorId" must match those written in GetObjectData, or
            // deserialization throws SerializationException.
            serverError = (ServerError) info.GetInt32("ServerError");
            errorId = info.GetInt16("ErrorId");
        }
        
        /// <summary>Returns the ServerError code. Refer to <see cref="ALTENOR.ServerError"/>.</summary>
        public ServerError ServerError
        {
            get { return serverError; }
        }

        /// <summary>Returns a user-defined error id used to provide error granularity.</summary>
        public short ErrorId
        {
            get { return errorId; }
        }

        /// <summary>Hooks into the serialization process.</summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)] 
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The enum is stored boxed and read back with GetInt32, so its underlying value must
            // fit in an int. ErrorId goes in as a short and is read with GetInt16.
            info.AddValue("ServerError", serverError);
            info.AddValue("ErrorId", errorId);
        }

        /// <summary>Facilitates the examination of rethrown ServerException error codes that may provide error resolution to
        /// the user of the IGDF Services.</summary>
        /// <param name="exception">A ServerException that may have been rethrown.</param>
        /// <param name="serverError">A server error code looked after to be resulting from the throw of a ServerException exception.</param>
        /// <returns>Returns true if the server error code matches; otherwise returns false</returns>
        public static bool Equals(ServerException exception, ServerError serverError)
        {
            // A null exception gives false instead of throwing, so callers can pass the result of
            // an "as" cast directly.
            if (exception == null) {
                return false;
            }

            return exception.ServerError == serverError;
        }
 
        /// <summary>Returns a string representing the type of exception condition. Useful in diagnostics.</summary>
        public override string ToString()
        {
            // For example, id 3 and message "x" give "Error, id: 3, type: <description>, message:
            // x". With id -1 and no message, the result is "Error, type: <description>".
            StringBuilder result = new StringBuilder();
            result.Append("Error");

            if (errorId >= 0) {
                result.Append(", id: ");
                result.Append(errorId.ToString());
            }

            result.Append(", type: ");
            result.Append(ALTENOR.Presentation.StringUtil.GetEnumDescription(serverError));

            if (!string.IsNullOrEmpty(Message)) {
                result.Append(", message: ");
                result.Append(Message);
            }
            return result.ToString();
        }
    }

    /// <summary>Event args carrying an old and a new value.</summary>
    public class ValueChangedEventArgs<T> : EventArgs
    {
        private T oldValue;
        private T newValue;

        /// <summary>Creates a ValueChangedEventArgs instance.</summary>
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        /// <summary>The old value.</summary>
        public T OldValue
        {
            get { return oldValue; }
        }

        /// <summary>The new value.</summary>
        public T NewValue
        {
            get { return newValue; }
        }
    }
}

namespace ALTENOR.Win32
{
    /// <summary>Utility methods for dealing with specific parts of the Windows registry.</summary>
    public static class RegistryUtil
    {
        private static readonly string currentTemplatesFilenameKey = "CurrentTemplatesFilename";
        private static readonly string currentTemplatesDateTimeKey = "CurrentTemplatesDateTime";

        /// <summary>Obtains the name and <see cref="System.DateTime"/> of the instance most recently created
        /// from a Building Templates listing in a .ZIP file archive.</summary>
        public static void GetCurrentTemplatesInfo(out string name, out DateTime datetime)
        {
            RegistryKey key = GetIQSKey();
            // Null if the value was never written.
            name = (string)key.GetValue(currentTemplatesFilenameKey);
            var stringReturn = (string)key.GetValue(currentTemplatesDateTimeKey);
            // DateTime.MinValue signals that no templates time is stored.
            datetime = DateTime.MinValue;
            if (stringReturn != null)
            {
                // A stored value that is not a valid date throws FormatException. The invariant
                // round trip keeps whole seconds only, so fractional seconds and DateTimeKind are
                // lost.
                datetime = DateTime.Parse(stringReturn, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Sets the name and <see cref="System.DateTime"/> of the instance most recently created
        /// from a Building Templates listing in a .ZIP file archive.</summary>
        public static void SetCurrentTemplatesInfo(string name, DateTime datetime)
        {
            var key = GetIQSKey();
            key.SetValue(currentTemplatesFilenameKey, name);
            // Written with the invariant culture so a machine with a different culture can still
            // parse it back.
            key.SetValue(currentTemplatesDateTimeKey, datetime.ToString(CultureInfo.InvariantCulture));
        }

        private static RegistryKey GetIQSKey()
        {
            RegistryKey software = Registry.CurrentUser.OpenSubKey("Software", true);
            // CreateSubKey opens the key if it exists and creates it otherwise. Even a read
            // through GetCurrentTemplatesInfo therefore creates the key under HKCU\Software.
            RegistryKey iqs = software.CreateSubKey("ICON Quote System");
            return iqs;
        }
    }
}

namespace ALTENOR.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ALTENOR.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back Wall.
        /// </summary>
        internal static string BackWallDescription {
            get {
                // A null resourceCulture makes ResourceManager use the thread's CurrentUICulture.
                return ResourceManager.GetString("BackWallDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Floor Plan.
        /// </summary>
        internal static string FloorPlanDescription {
            get {
                return ResourceManager.GetString("FloorPlanDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Front Wall.
        /// </summary>
        internal static string FrontWallDescription {
            get {
                return ResourceManager.GetString("FrontWallDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inset.
        /// </summary>
        internal static string InsetString {
            get {
                return ResourceManager.GetString("InsetString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left End Wall.
        /// </summary>
        internal static string LeftWallDescription {
            get {
                return ResourceManager.GetString("LeftWallDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string NoneString {
            get {
                return ResourceManager.GetString("NoneString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part Description.
        /// </summary>
        internal static string PartDescriptionHeaderString {
            get {
                return ResourceManager.GetString("PartDescriptionHeaderString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part ID.
        /// </summary>
        internal static string PartIdTableHeaderString {
            get {
                return ResourceManager.GetString("PartIdTableHeaderString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap PdfIcon16 {
            get {
                object obj = ResourceManager.GetObject("PdfIcon16", resourceCulture);
                // GetObject returns null for a missing resource, so this getter returns null
                // rather than throwing.
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Preview16 {
            get {
                object obj = ResourceManager.GetObject("Preview16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Print16 {
            get {
                object obj = ResourceManager.GetObject("Print16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right End Wall.
        /// </summary>
        internal static string RightWallDescription {
            get {
                return ResourceManager.GetString("RightWallDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Rtf16 {
            get {
                object obj = ResourceManager.GetObject("Rtf16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TextFile16 {
            get {
                object obj = ResourceManager.GetObject("TextFile16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TreeNodeMinus {
            get {
                object obj = ResourceManager.GetObject("TreeNodeMinus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TreeNodePlus {
            get {
                object obj = ResourceManager.GetObject("TreeNodePlus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}

namespace ALTENOR.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0" +
        ".0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Wrapped by Synchronized so that the shared Default instance can be used from several
        /// threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
namespace ALTENOR.Utilities
{
    using System.IO;

    /// <summary>
    /// Utility methods for generating building names.
    /// </summary>
    public static class BuildingNameUtil
    {
        // Removes characters that are invalid in file names, as well as spaces and underscores.
        public static string MakeSafeBuildingName(string buildingName)
        {
            // Null, empty and whitespace-only names become "Unknown". A name made only of stripped
            // characters, such as "_ _", passes this check and comes back as an empty string.
            if (string.IsNullOrEmpty(buildingName) || (buildingName.Trim().Length == 0))
            {
                return "Unknown";
            }

            // Includes the path separators, so the result can never form a sub-path.
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            string result = buildingName;
            foreach (char ch in invalidFileNameChars)
            {
                result = result.Replace(ch.ToString(), "");
            }

            // For example, "My Shop_2" becomes "MyShop2". Different inputs can collapse to the
            // same result: "A B" and "A_B" both give "AB".
            return result.Replace(" ", "").Replace("_", "");
        }

        /// <summary>
        /// Gets the folder collision key: the safe building name without trailing dots.
        /// </summary>
        public static string GetFolderCollisionKey(string buildingName)
        {
            // Windows drops trailing dots from folder names, so "Shop." and "Shop" would end up in
            // the same folder. Both give the key "Shop". Case is left as it is.
            return MakeSafeBuildingName(buildingName).TrimEnd('.');
        }
    }
}
namespace ALTENOR.Utilities
{
    using ALTENOR.Data.Business;

    /// <summary>
    /// Helpers for <see cref="FileNode"/> trees (e.g. shipping packages).
    /// </summary>
    public static class FileNodeUtil
    {
        public static FileNode EnsureDirectory(FileNode directory, string directoryName)
        {
            if (directory == null)
            {
                // A new node is created only when null is passed; directoryName is ignored
                // otherwise. An existing non-directory node is returned unchanged, and
                // AddOrReplaceFile then throws on it.
                directory = new FileNode(directoryName, true);
            }
            return directory;
        }

        public static void AddOrReplaceFile(FileNode directory, FileNode fileNode)
        {
            if (directory == null)
            {
                throw new System.ArgumentNullException("directory");
            }
            if (fileNode == null)
            {
                throw new System.ArgumentNullException("fileNode");
            }
            if (!directory.IsDirectory)
            {
                throw new System.ArgumentException("FileNode must be a directory", "directory");
            }
            // Removing by name first leaves a single child with this name, the new node.
            directory.Children.Remove(fileNode.Name);
            directory.Children.Add(fileNode);
        }

        public static FileNode EnsureDirectoryAndAddFile(FileNode directory, string directoryName, FileNode fileNode)
        {
            // Callers must keep the returned node, because a new directory is created when null is
            // passed.
            directory = EnsureDirectory(directory, directoryName);
            AddOrReplaceFile(directory, fileNode);
            return directory;
        }

        /// <summary>
        /// Removes the child with the given name.
        /// </summary>
        /// <returns>True if an item was removed.</returns>
        public static bool RemoveFileByName(FileNode directory, string fileName)
        {
            // Null or empty input returns false instead of throwing, unlike the Add methods.
            if (directory == null || string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            if (!directory.IsDirectory)
            {
                return false;
            }
            return directory.Children.Remove(fileName);
        }

        /// <summary>
        /// Adds a file under the given directory.
        /// If a child with the same name already exists, the new item's <see cref="FileNode.Name"/> is changed
        /// to the first unused variant (e.g. <c>name2</c>, <c>name3</c>) so both can coexist.
        /// </summary>
        public static void AddWithUniqueName(FileNode directory, FileNode fileNode)
        {
            if (directory == null)
            {
                throw new System.ArgumentNullException("directory");
            }
            if (fileNode == null)
            {
                throw new System.ArgumentNullException("fileNode");
            }
            if (!directory.IsDirectory)
            {
                throw new System.ArgumentException("FileNode must be a directory", "directory");
            }

            string baseName = fileNode.Name;
            string uniqueName = baseName;
            int suffix = 1;
            // The name check is case-insensitive, so an existing "Doc" turns a new "doc" into
            // "doc2". The suffix starts at 2 and is appended after any extension: "a.pdf" becomes
            // "a.pdf2", then "a.pdf3".
            while (ContainsChildNamed(directory, uniqueName))
            {
                suffix++;
                uniqueName = baseName + suffix.ToString();
            }

            // The name is reassigned only when a suffix was added.
            if (!string.Equals(uniqueName, baseName, System.StringComparison.Ordinal))
            {
                fileNode.Name = uniqueName;
            }

            directory.Children.Add(fileNode);
        }

        private static bool ContainsChildNamed(FileNode directory, string childName)
        {
            foreach (FileNode child in directory.Children)
            {
                if (child != null && string.Equals(child.Name, childName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the first child node with the given name (ordinal, case-sensitive).
        /// </summary>
        public static FileNode FindFileByName(FileNode directory, string fileName)
        {
            if (directory == null || string.IsNullOrEmpty(fileName) || !directory.IsDirectory)
            {
                return null;
            }
            // This match is ordinal and case-sensitive, unlike ContainsChildNamed. A child that
            // blocks "doc" there is not found here under "Doc".
            foreach (FileNode child in directory.Children)
            {
                if (child != null && string.Equals(child.Name, fileName, System.StringComparison.Ordinal))
                {
                    return child;
                }
            }
            return null;
        }
    }
}
namespace ALTENOR.Validation
{
    /// <summary>Validation methods for <see cref="ALTENOR.Data.Bay"/>.</summary>
    public static class BayValidator
    {
        /// <summary>Validates a given <see cref="ALTENOR.Data.Bay"/> instance.</summary>
        public static void Validate(ValidationContext context, ValidationTarget parent, ALTENOR.Data.Bay bay, List<ValidationError> errors)
        {
            // Each framed opening is validated against this Bay target. Findings are appended to
            // the caller's shared errors list, and a null bay throws.
            var target = new ValidationTarget(ValidationTargetType.Bay);

            foreach (ALTENOR.Data.FramedOpening framedOpening in bay.FramedOpenings)
            {
                FramedOpeningValidator.Validate(context, target, framedOpening, errors);
            }
        }
    }
}
