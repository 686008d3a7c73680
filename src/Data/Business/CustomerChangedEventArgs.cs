using System;
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Signature for handlers notified of a customer property change.
    /// </summary>
    public delegate void CustomerChangedEventHandler(object sender, CustomerChangedEventArgs e);

    /// <summary>
    /// Derives from CancelEventArgs, so a handler can set Cancel to veto the change; the wrapped
    /// PropertyChangedEventArgs names the property involved.
    /// </summary>
    public class CustomerChangedEventArgs: CancelEventArgs
    {
        #region Fields

        private readonly PropertyChangedEventArgs eventArgs;
        private readonly Customer customer;

        #endregion

        #region Construction

        /// <summary>
        /// Arguments are stored as given, without null checks.
        /// </summary>
        public CustomerChangedEventArgs(Customer customer, PropertyChangedEventArgs eventArgs)
        {
            this.customer = customer;
            this.eventArgs = eventArgs;
        }

        /// <summary>
        /// For a change of the customer instance: carries the new customer, and names the Customer
        /// property as the one changed. No handler reads the old customer.
        /// </summary>
        public CustomerChangedEventArgs(Customer oldCustomer, Customer newCustomer)
            : this(newCustomer, new PropertyChangedEventArgs("Customer"))
        {
        }
        #endregion

        #region Properties
        public Customer Customer { get { return customer; } }

        public PropertyChangedEventArgs EventArgs { get { return eventArgs; } }

        #endregion
    }
}
