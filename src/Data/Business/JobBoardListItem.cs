/*
 * Adds a SoldType to the job board fields it inherits.
 */
namespace ALTENOR.Data.Business {
    using System;

    [Serializable]
    public class JobBoardListItem : JobBoard {
        public SoldType SoldType { get; set; }
    }
}
