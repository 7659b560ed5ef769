// Stands in for the maker's outside library (Autodesk.Extensions), which no registry serves.
using Newtonsoft.Json;

namespace Autodesk.Extensions
{
    /// <summary>
    /// Argument checks.
    /// </summary>
    public static class Check
    {
        public static void IsNotNull<T>(T value, string name)
        {
            if (value == null) throw new ArgumentNullException(name);
        }
    }
}

namespace Autodesk.Extensions.Json.Serialization
{
    /// <summary>
    /// Gives the Newtonsoft settings that requests and responses are marshalled with.
    /// </summary>
    public interface IJsonSerializationSettingsProvider
    {
        JsonSerializerSettings CreateSerializerSettings();
    }

    /// <summary>
    /// Newtonsoft's default settings.
    /// </summary>
    public class JsonSerializationSettingsProvider : IJsonSerializationSettingsProvider
    {
        public JsonSerializerSettings CreateSerializerSettings() => new JsonSerializerSettings();
    }
}
