/*
 * Copies a framed opening's door size id, width, top height, name and cost, and tests whether
 * another opening matches that copy, with a settable count for tallying.
 */
using System;

namespace ALTENOR.Data
{
	[Serializable]
	public class DoorQuantity
	{
		private Guid doorModelSizeId;
		private double width;
		private double height;
		private string name;
		private decimal cost;
		/// <summary>
		/// Starts at 1, counting the opening given to the constructor.
		/// </summary>
		private int quantity = 1;

		/// <summary>
		/// opening.Door must be non-null, since its fields are read directly.
		/// </summary>
		public DoorQuantity(FramedOpening opening)
		{
			Door door = opening.Door;
			doorModelSizeId = door.DoorModelSizeId;
			width = opening.Width;
			height = opening.Top;
			name = door.Name;
			cost = door.Cost;
		}

		public Guid DoorModelSizeId
		{
			get { return doorModelSizeId; }
		}

		public double Width
		{
			get { return width; }
		}

		public double Height
		{
			get { return height; }
		}

		public string Name
		{
			get { return name; }
		}

		public decimal Cost
		{
			get { return cost; }
		}

		public int Quantity
		{
			get { return quantity; }
			set { quantity = value; }
		}

		public bool Matches(FramedOpening opening)
		{
			// An opening without a door never matches.
			if (opening.Door == null)
				return false;

			// Name and cost are not compared, only dimensions and the door model size id.
			bool match =
				Comparer.AreApproxEqual(width, opening.Width) &&
				Comparer.AreApproxEqual(height, opening.Top) &&
				doorModelSizeId == opening.Door.DoorModelSizeId;
			return match;
		}
	}
}
