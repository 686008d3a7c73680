/*
 * A plain list of personnel query results, with nothing added beyond List.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Query;

namespace ALTENOR.Query
{
    [Serializable]
    public class PersonnelQueryResultCollection : List<PersonnelQueryResult>
    {
    }
}
