/*
 * Marks a property with a Quantity. The constructor sets it once and it can only be read
 * afterwards, so code that reflects over properties can find it.
 */
using System;
using ALTENOR.Data;

namespace ALTENOR.ComponentModel
{
    /// <summary>
    /// Summary description for PropertyQuantityAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyQuantityAttribute : System.Attribute
    {
        private Quantity quantity;
        public PropertyQuantityAttribute(Quantity quantity)
        {
            this.quantity = quantity;
        }
        public Quantity Quantity
        {
            get { return quantity; }
        }
    }
}
