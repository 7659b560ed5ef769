/*
 * Tells workshared models apart from non-workshared ones.
 */
namespace Autodesk.C4R.Model.Client.DataContracts
{
    public enum ModelType
    {
        Workshared,
        NonWorkshared
    }
}
