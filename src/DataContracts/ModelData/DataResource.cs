/*
 * Describes one data resource by its kind, number, revision, file name and unsigned size.
 */
using System;

namespace Autodesk.C4R.Model.Client.DataContracts.ModelData
{
    public class DataResource
    {
        public DataResourceType Type { get; set; }
        public uint Number { get; set; }
        public uint Revision { get; set; }
        public string FileName { get; set; }
        public ulong Size { get; set; }
    }
}
