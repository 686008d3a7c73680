// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace WW.ComponentModel
{
    /// <summary>
    /// An expandable converter that lists an object's properties in the order its class declares
    /// them (base class properties first) instead of alphabetically.
    /// </summary>
    public class SortedPropertiesTypeConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            List<string> names = new List<string>();
            List<Type> hierarchy = new List<Type>();
            for (Type type = value.GetType(); type != null; type = type.BaseType)
            {
                hierarchy.Insert(0, type);
            }
            foreach (Type type in hierarchy)
            {
                PropertyInfo[] declared = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                Array.Sort(declared, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                foreach (PropertyInfo property in declared)
                {
                    if (!names.Contains(property.Name))
                        names.Add(property.Name);
                }
            }
            return properties.Sort(names.ToArray());
        }
    }
}
