/*
 * A state or province record with its country, minimum wind framing type and version id. Two
 * states count as the same when their Ids match. Two nested comparers sort states by abbreviation
 * or by name.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    [Serializable]
    public class State : IIdentifiable
    {
        #region Fields
        /// <summary>
        /// Strings start empty and Ids start as Guid.Empty, while Country stays null until set.
        /// </summary>
        private Guid id = Guid.Empty;
        private string name = string.Empty;
        private string abbreviation = string.Empty;
        private Country country;
        private WindFramingType minWindFramingType = WindFramingType.None;
        private Guid versionId = Guid.Empty;
        #endregion Fields
        #region Properties
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Abbreviation
        {
            get { return abbreviation; }
            set { abbreviation = value; }
        }

        public Country Country
        {
            get { return country; }
            set { country = value; }
        }

        public WindFramingType MinWindFramingType
        {
            get { return minWindFramingType; }
            set { minWindFramingType = value;  }
        }

        public Guid VersionId
        {
            get { return versionId; }
            set { versionId = value; }
        }

        #endregion Properties
        #region ToString
        /// <summary>
        /// Returns name, so a State shows as its name wherever it is turned into text.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
        #endregion ToString
        #region Value comparison
        /// <summary>
        /// Two nulls are equal and a single null is not. Otherwise only Id is compared, so records
        /// that share an Id but differ in name or abbreviation count as equal.
        /// </summary>
        public static bool AreReferencesEqual(State a, State b) {
            if (a == null && b == null)
                return true;
            if (a == null || b == null)
                return false;

            bool areEqual = 
                a.Id == b.Id;

            return areEqual;
        }
        #endregion Value comparison
        #region Comparer classes
        /// <summary>
        /// Orders by abbreviation, ignoring case. String.Compare sorts a null abbreviation before
        /// any other, while a null State throws NullReferenceException.
        /// </summary>
        public class AbbreviationComparer : IComparer<State>
        {
            #region IComparer<State> implementation
            public int Compare(State x, State y) {
                return String.Compare(x.Abbreviation, y.Abbreviation, true);
            }
            #endregion IComparer<State> implementation
        }
        public class NameComparer : IComparer<State> {
            #region IComparer<State> implementation
            public int Compare(State x, State y) {
                return String.Compare(x.Name, y.Name, true);
            }
            #endregion IComparer<State> implementation
        }
        #endregion Comparer classes
    }
}
