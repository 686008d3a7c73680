/*
 * Holds an identifier and a current number as plain properties, with no read-only check or events;
 * the number starts at -1 until set.
 */
using System;

namespace ALTENOR.Data.Business {
    [Serializable]
    public class JobNumber {
        private Guid id = Guid.Empty;
        private int currentNumber = -1;

        #region Properties
        public Guid Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        public int CurrentNumber {
            get {
                return currentNumber;
            }
            set {
                currentNumber = value;
            }
        }
        #endregion
    }
}
