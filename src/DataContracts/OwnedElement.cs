using Autodesk.Http;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Owner is a non-nullable int, so "no owner" is a sentinel id rather than null.
    /// </summary>
    public class OwnedElement : Element
    {
        /// <summary>
        /// Id of Element Owner (null id if no one owns it)
        /// </summary>
        public int Owner { get; set; }
    }
}
