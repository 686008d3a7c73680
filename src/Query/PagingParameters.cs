/*
 * Holds a starting row index, a page size that defaults to 20, and a total item count.
 */
using System;

namespace ALTENOR.Query
{
    [Serializable]
    public class PagingParameters
    {
        private int startRowIndex = 0;
        public int StartRowIndex
        {
            get { return startRowIndex; }
            set { startRowIndex = value; }
        }

        private int maxNumberOfRows = 20;
        public int MaxNumberOfRows
        {
            get { return maxNumberOfRows; }
            set { maxNumberOfRows = value; }
        }

        private int totalItems = 0;
        public int TotalItems
        {
            get { return totalItems; }
            set { totalItems = value; }
        }

        /// <summary>
        /// The parameterless form keeps the field defaults: start 0, 20 rows, total 0.
        /// </summary>
        public PagingParameters()
        {
            return;
        }

        /// <summary>
        /// Stores all three values exactly as given; there are no range checks, so zero or negative
        /// values pass through.
        /// </summary>
        public PagingParameters(int startRowIndex, int maxNumberOfRows, int totalItems)
        {
            this.startRowIndex = startRowIndex;
            this.maxNumberOfRows = maxNumberOfRows;
            this.totalItems = totalItems;
        }
    }
}
