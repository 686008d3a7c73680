using System;
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Signature for handlers notified of a customer property change.
    /// </summary>
    public delegate void CustomerChangedEventHandler(object sender, CustomerChangedEventArgs e);

    public class CustomerChangedEventArgs: ValueChangedEventArgs<Customer>
    {
        #region Construction

        /// <summary>
        /// Carries the customer before and after a change; either one may be null.
        /// </summary>
        public CustomerChangedEventArgs(Customer oldValue, Customer newValue) : base(oldValue, newValue)
        {
        }
        #endregion
    }
}
