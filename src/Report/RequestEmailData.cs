/*
 * Request data for email reports that Accept passes to the visitor's Visit. It declares no fields,
 * so serializing it stores no instance data. Any get or set of Opened or Clicked throws
 * NotImplementedException, so nothing that handles it can read those properties.
 */
using System;

namespace ALTENOR.Report
{
    [Serializable]
    public class RequestEmailData : IRequestData
    {
        public bool? Opened
        {
            get
            {                
                throw new NotImplementedException("This option has not yet been implemented.");
            }
            set
            {
                throw new NotImplementedException("This option has not yet been implemented.");
            }
        }
        
        public bool? Clicked
        {
            get
            {
                throw new NotImplementedException("This option has not yet been implemented.");
            }
            set
            {
                throw new NotImplementedException("This option has not yet been implemented.");
            }
        }

        public void Accept(IRequestDataVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
