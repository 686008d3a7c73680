/*
 * Serializable list of JobAccounting entries that adds no members of its own to List<T>.
 */
namespace ALTENOR.Query {
    using System;
    using System.Collections.Generic;
    using ALTENOR.Data;
    using ALTENOR.Data.Business;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;

    [Serializable()]
    public class JobAccountingCollection : List<JobAccounting> {
    }
}
