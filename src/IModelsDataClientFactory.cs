using Autodesk.Http.DevPortal;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// Public-facing interface for the Model DataClientFactory.
    /// </summary>
    public interface IModelsDataClientFactory : IClientFactoryPattern<IModelsDataClient>
    {
    }
}
