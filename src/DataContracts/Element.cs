namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Basic element
    /// </summary>
    public class Element
    {
        /// <summary>
        /// Element Id
        /// </summary>
        public int ElementId { get; set; }
        /// <summary>
        /// Workset Id
        /// </summary>
        public int WorksetId { get; set; }
    }
}
