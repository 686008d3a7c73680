using System;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// A country as referenced by State and ZipCode. Addresses hold the country as plain text.
    /// </summary>
    [Serializable]
    public class Country : IIdentifiable
    {
        private Guid id = Guid.Empty;
        private string name = string.Empty;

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

        public override string ToString()
        {
            return name;
        }
    }
}
