using Autodesk.Http.DevPortal;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// Public-facing interface for the ModelPermissionClientFactory.
    /// </summary>
    public interface IModelPermissionClientFactory : IClientFactoryPattern<IModelPermissionClient>
    {
    }
}
