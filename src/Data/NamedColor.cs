using System;

namespace ALTENOR.Data
{
	/// <summary>
	/// A colour with a name. Colours are compared by value (type, name and colour), so a colour that
	/// came back from serialization equals the static instance it was made from.
	/// </summary>
	[Serializable]
	public abstract class NamedColor
	{
		private string name;
		private System.Drawing.Color color;

		protected NamedColor(string name, System.Drawing.Color color)
		{
			this.name = name;
			this.color = color;
		}

		public string Name
		{
			get { return name; }
		}

		public System.Drawing.Color Color
		{
			get { return color; }
		}

		public override string ToString()
		{
			return name;
		}

		public override bool Equals(object obj)
		{
			return this == obj as NamedColor;
		}

		public override int GetHashCode()
		{
			return (name == null ? 0 : name.GetHashCode()) ^ color.ToArgb();
		}

		public static bool operator ==(NamedColor a, NamedColor b)
		{
			if (ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return a.GetType() == b.GetType() && a.name == b.name && a.color.ToArgb() == b.color.ToArgb();
		}

		public static bool operator !=(NamedColor a, NamedColor b)
		{
			return !(a == b);
		}
	}
}
