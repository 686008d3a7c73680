/*
 * A plain list of Search items, with nothing added beyond List.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Query
{
    [Serializable]
    public class SearchCollection : List<Search>
    {
    }
}
