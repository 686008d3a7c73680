/*
 * A company record with a read-only guard. Every property setter calls AssertWritable, so after
 * SetIsReadOnly(true, ...) any write throws NotSupportedException. CopyFrom assigns the fields
 * directly and never copies isReadOnly. For that reason Clone, GraphClone and CreateNewRevision
 * all return writable copies. Equality comes in two forms: by Id in AreReferencesEqual, and by
 * Code and CreateDate in AreValuesEqual.
 */
using System;
using System.Data.SqlClient;
namespace ALTENOR.Data.Business {
	[Serializable]
	public class Company : ICloneable, IGraphCloneable, IIdentifiable, IRevisionable {
		private Guid id;
		private Guid versionId;
		private bool isReadOnly;
		private string code = string.Empty;
		private DateTime createDate = DateTime.UtcNow;
		public Guid Id {
			get { return id; }
			set {
				AssertWritable();
				id = value;
			}
		}
		public Guid VersionId {
			get { return versionId; }
			set {
				AssertWritable();
				versionId = value;
			}
		}
		public string Code {
			get { return code; }
			set {
				AssertWritable();
				code = value;
			}
		}
		public DateTime CreateDate {
			get { return createDate; }
			set {
				AssertWritable();
				createDate = value;
			}
		}
		/// <summary>
		/// Writes to the fields directly and skips AssertWritable, so it works even on an instance
		/// marked read-only.
		/// </summary>
		public void CopyFrom(Company from) {
			id = from.id;
			versionId = from.versionId;
			code = from.code;
			createDate = from.createDate;
		}
		/// <summary>
		/// Compares the identifiers of <paramref name="a"/> and <paramref name="b"/>.
		/// </summary>
		public static bool AreReferencesEqual(Company a, Company b) {
			if (a == null && b == null) {
				return true;
			}
			if (a == null || b == null) {
				return false;
			}
			bool areEqual = a.Id == b.Id;
			return areEqual;
		}
		/// <summary>
		/// Compares the the <paramref name="a"/> and the <paramref name="b"/> fields.
		/// </summary>
		public static bool AreValuesEqual(Company a, Company b) {
			if (a == null && b == null)
				return true;
			if (a == null || b == null)
				return false;
			bool areEqual =
				a.Code == b.Code &&
				Comparer.AreEqual(a.CreateDate, b.CreateDate);
			return areEqual;
		}
		public override string ToString() {
			return string.Format("{0} id = {1}, code = {2}, createDate = {3}", this.GetType().Name, id, code, createDate);
		}
		protected void AssertWritable() {
			if (isReadOnly)
				throw new NotSupportedException("The object is readonly");
		}
		#region ICloneable Members
		public object Clone() {
			Company s = new Company();
			s.CopyFrom(this);
			return s;
		}
		public IGraphCloneable GraphClone(GraphCloneContext context) {
			Company s = (Company)context.GetClone(this);
			if (s == null) {
				s = new Company();
				context.RegisterClone(this, s);
				s.CopyFrom(this);
			}
			return s;
		}
		public bool IsReadOnly {
			get { return isReadOnly; }
		}
		/// <summary>
		/// Returns the previous flag, so a caller can restore it later.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
			bool oldIsReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return oldIsReadOnly;
		}
		#endregion
		#region IRevisionable Members
		/// <summary>
		/// The copy is explicitly made writable so that the new revision can be edited.
		/// </summary>
		public IRevisionable CreateNewRevision() {
			Company s = new Company();
			s.CopyFrom(this);
			s.SetIsReadOnly(false, true);
			return s;
		}
		#endregion
	}
}
