using Autodesk.Http.DevPortal;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// Public-facing interface for the ModelDataClientFactory.
    /// </summary>
    public interface IModelDataClientFactory : IClientFactoryPattern<IModelDataClient>
    {
    }
}
