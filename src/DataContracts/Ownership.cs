/*
 * Owned elements and worksets of a model, as returned by GetAllPermissionsResponse.
 */
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class Ownership
    {
        public IEnumerable<OwnedElement> OwnedElements { get; set; }

        public IEnumerable<OwnedWorkset> OwnedWorksets { get; set; }
    }
}
