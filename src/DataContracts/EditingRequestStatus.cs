/*
 * Outcomes an editing request can take: granted, denied or retracted.
 */
namespace Autodesk.C4R.Model.Client.DataContracts
{
    public enum EditingRequestStatus
    {
        Grant,
        Deny,
        Retract,
    }
}
