using System;

namespace ALTENOR.ComponentModel
{
	/// <summary>
	/// Gives the position of a property in the property grid; lower indexes come first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyIndexAttribute : System.Attribute
	{
		private int index;

		public PropertyIndexAttribute(int index)
		{
			this.index = index;
		}

		public int Index
		{
			get { return index; }
		}
	}
}
