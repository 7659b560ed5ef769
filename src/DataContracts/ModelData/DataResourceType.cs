/*
 * Kinds of model data resource, numbered from 0, with Invalid as -1.
 */
namespace Autodesk.C4R.Model.Client.DataContracts.ModelData
{
    public enum DataResourceType
    {
        Invalid = -1,
        /// <summary>
        /// First and Last share values with GlobalData and SteelIncrementStream, so 0 to 16 spans
        /// every member but Invalid; a switch cannot list both names of a pair.
        /// </summary>
        First = 0,
        GlobalData = 0,
        HistoryTable = 1,
        ElementTable = 2,
        ContentDocuments = 3,
        WorksetTable = 4,
        IncrementTable = 5,
        Formats = 6,
        Contents = 7,
        Preview = 8,
        BasicFileInfo = 9,
        TransmissionData = 10,
        ProjectInformation = 11,
        ElementStream = 12,
        PermissionsData = 13,
        BackupElementsAndWorksetsPermissionData = 14,
        LinkData = 15,
        Last = 16,
        SteelIncrementStream = 16
    }
}
