/*
 * Sort orders for model history, by user or by timeline version.
 */
namespace Autodesk.C4R.Model.Client.DataContracts
{
    public enum ModelHistoryOrder
    {
        UserDescending,
        UserAscending,
        TimelineVersionDescending,
        TimelineVersionAscending
    }
}
