/*
 * Attaches a name string to a code element. The constructor sets it and Name only reads it.
 */
using System;

namespace ALTENOR.ComponentModel {
	/// <summary>
	/// Summary description for VariableNameAttribute.
	/// </summary>
	public class VariableNameAttribute : System.Attribute {
		private string name = string.Empty;
		public VariableNameAttribute(string name){
			this.name = name;
		}
		public string Name {
			get { return name; }
		}
	}
}
