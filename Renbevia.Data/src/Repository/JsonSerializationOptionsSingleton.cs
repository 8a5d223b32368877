/*
 * Keeps one lazily built JsonSerializerOptions, shared by all callers, set up with indented
 * output, the SourceGenerationContext resolver and a single DeviceConverter.
 * RegisterSubcircuitDefinition and ResetSubcircuitDefinitionProcessed find that converter by type
 * in Instance.Converters, so both act on the converter inside the shared options.
 * CreateCopyOptions instead builds a separate options object that holds its own new
 * DeviceConverter.
 */
using System.Linq;
using System.Text.Json;

namespace Renbevia.Data.Repository;

public static class JsonSerializationOptionsSingleton
{
    private static JsonSerializerOptions instance;

    private static readonly object lockObject = new();

    public static string RepoFolderPath = null;

    private static bool subcircuitDeepCopy = false;

    /// <summary>
    /// Reads and writes take the same lock that Instance uses.
    /// </summary>
    public static bool SubcircuitDeepCopy
    {
        get
        {
            lock (lockObject)
            {
                return subcircuitDeepCopy;
            }
        }
        set
        {
            lock (lockObject)
            {
                subcircuitDeepCopy = value;
            }
        }
    }

    public static void ResetSubcircuitDefinitionProcessed()
    {
        Instance.Converters.ToList().OfType<DeviceConverter>().ToList().FirstOrDefault().Clear();
    }

    public static JsonSerializerOptions Instance
    {
        get
        {
            lock (lockObject)
            {
                // Creation and the converter add both run under the lock, so callers who arrive
                // together on first use get one instance holding one DeviceConverter.
                if (instance == null)
                {
                    instance = new JsonSerializerOptions
                    {
                        WriteIndented = true,
                        TypeInfoResolver = SourceGenerationContext.Default
                    };
                    instance.Converters.Add(new DeviceConverter());
                }
                return instance;
            }
        }
    }

    public static System.Text.Json.Serialization.Metadata.JsonTypeInfo<Circuit> CircuitTypeInfo
    {
        get
        {
            // Goes through Instance, so the first access here also creates the shared options.
            return (System.Text.Json.Serialization.Metadata.JsonTypeInfo<Circuit>)Instance.GetTypeInfo(typeof(Circuit));
        }
    }

    public static JsonSerializerOptions CreateCopyOptions()
    {
        return new JsonSerializerOptions
        {
            WriteIndented = true,
            TypeInfoResolver = SourceGenerationContext.Default,
            Converters = { new DeviceConverter() }
        };
    }

    public static void RegisterSubcircuitDefinition(Circuit definition)
    {
        var converter = Instance.Converters.ToList().OfType<DeviceConverter>().ToList().FirstOrDefault();
        // The null-conditional call does nothing when the options hold no DeviceConverter.
        converter?.RegisterDefinition(definition);
    }
}
