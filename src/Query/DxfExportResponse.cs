/*
 * Serializable response holding the files of a DXF export. The constructor sets Files to an empty
 * collection, so a new instance starts non-null.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class DxfExportResponse
    {
        public FileNodeCollection Files { get; set; }

        public DxfExportResponse()
        {
            Files = new FileNodeCollection();
        }
    }
}
