/*
 * Attribute carrying one integer Amount, fixed by its constructor and readable but not settable
 * afterward.
 */
using System;

namespace ALTENOR.Data.Business {   

    public class SplitAttribute : Attribute {

        private int amount;
        public int Amount {
            get { return amount; }
        }

        public SplitAttribute(int amount) {
            this.amount = amount;            
        }
    }
}
