/*
 * Holds a contractor's contact details, address, description and service radius. Clone and
 * GraphClone both build a new instance and fill it through CopyFrom; GraphClone first asks the
 * context, so each source yields one clone per context.
 */
using System;
using ALTENOR.Presentation;

namespace ALTENOR.Data.Business
{
	[Serializable]
    public class Contractor : ICloneable, IGraphCloneable, IIdentifiable
	{
		#region Info

		private bool isReadOnly = false;
		public Guid Id { get; set; }
		public DateTime CreateDate { get; set; }
		public string Name { get; set; }
		public string CompanyName { get; set; }
		public string Phone { get; set; }
		public string Email { get; set; }
        public Address Address { get; set; }
		public string Description { get; set; }
		public int Radius { get; set; } = 0;
		#endregion

		#region READ-ONLY
		public string AddressString
		{
			get
			{
				return StringUtil.GetAddress(this.Address);
			}
		}
		#endregion

		#region Constructor
		public Contractor()
		{
            // New contractors are stamped with the current UTC time and start with an empty
            // Address rather than null.
            this.CreateDate = DateTime.UtcNow;
            this.Address = new Address();
        }
		#endregion

		public void CopyFrom(Contractor from)
		{
			Id = from.Id;
			CreateDate = from.CreateDate;
			Name = from.Name;
			CompanyName = from.CompanyName;
			Phone = from.Phone;
			Email = from.Email;
            // The address is graph-cloned through its own new context instead of being assigned,
            // so it goes through Address's GraphClone rather than reusing the source's reference.
            Address = (Address)new GraphCloneContext().GraphClone(from.Address);
			Description = from.Description;
			Radius = from.Radius;
        }
		public static bool AreReferencesEqual(Contractor a, Contractor b)
		{
			if (a == null && b == null) {
				return (true);
			}
			if (a == null || b == null) {
				return (false);
			}
			// Identity is the Id alone; two instances with different field values but the same Id
			// count as equal.
			bool equals = (a.Id == b.Id);
			return (equals);
		}
		public object Clone()
		{
            Contractor clone = new Contractor();
            clone.CopyFrom(this);
            return (clone);
		}
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
            // A contractor already cloned in this context is returned as is; otherwise the new
            // clone is registered before it is filled.
            Contractor clone = (Contractor)context.GetClone(this);
			if (clone == null) {
				clone = new Contractor();
				context.RegisterClone(this, clone);
				clone.CopyFrom(this);
			}
			return (clone);
		}
	}
}
