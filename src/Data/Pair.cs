namespace ALTENOR.Data
{
    /// <summary>
    /// Combines two objects in a single one, sometimes used in collections.
    /// </summary>
    /// <typeparam name="TFirst">First object.</typeparam>
    /// <typeparam name="TSecond">Second object.</typeparam>
    public class Pair<TFirst, TSecond>
    {
        #region Constructors and destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Pair&lt;TFirst, TSecond&gt;"/> class.
        /// </summary>
        public Pair()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pair&lt;TFirst, TSecond&gt;"/> class.
        /// </summary>
        /// <param name="first">First object.</param>
        /// <param name="second">Second object.</param>
        public Pair(TFirst first, TSecond second)
        {
            // Both values are stored as given. For reference types the pair shares the objects
            // with the caller.
            this.first = first;
            this.second = second;
        }
        #endregion
        #region member properties
        #region First property
        /// <summary>
        /// Gets or sets the first object.
        /// </summary>
        /// <value>
        /// The first object.
        /// </value>
        public TFirst First
        {
            get { return first; }
            // The setters perform no checks and raise no notifications. A pair used as a
            // dictionary key must not be changed, because equality is by reference.
            set { first = value; }
        }
        #endregion
        #region Second property
        /// <summary>
        /// Gets or sets the second object.
        /// </summary>
        /// <value>
        /// The second object.
        /// </value>
        public TSecond Second
        {
            get { return second; }
            set { second = value; }
        }
        #endregion
        #endregion
        #region Private variables
        private TFirst first;
        private TSecond second;
        #endregion
    }
}
