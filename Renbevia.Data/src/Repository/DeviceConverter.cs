/*
 * A stateful converter for Device, so one instance has to serve a whole document for repeated
 * subcircuit definitions to be written once and then found again on reading. Write emits a fixed
 * set of properties and, for a subcircuit with a definition, a definition reference. Read rebuilds
 * the device from its name or definition, then applies identity, orientation, bounds and
 * parameters. Written Ids stay recorded until Clear, so a second document written without Clear
 * would carry only Ids for definitions embedded earlier.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renbevia.Data.Repository
{
    /// <summary>
    /// Writes a device as its library item name, id, name, place and parameter values (by name),
    /// and reads it back as a new device of that name from the catalogue. A subcircuit's
    /// definition is written in full the first time its Id is met and by Id afterwards; reading
    /// looks an Id up among the definitions read or registered so far, then in the shared pool,
    /// and throws SubcircuitDefinitionNotFoundException when it is in neither. The state lasts
    /// until Clear().
    /// </summary>
    public class DeviceConverter : JsonConverter<Device>
    {
        /// <summary>
        /// Ids of definitions already embedded in full; a later subcircuit with the same Id gets
        /// only its DefinitionId.
        /// </summary>
        private readonly HashSet<Guid> written = new();
        /// <summary>
        /// Definitions by Id, filled by Read as full definitions appear and by RegisterDefinition;
        /// searched before SubcircuitDefinitionPool.
        /// </summary>
        private readonly Dictionary<Guid, Circuit> definitions = new();

        public void Clear()
        {
            written.Clear();
            definitions.Clear();
        }

        /// <summary>
        /// Replaces any definition already held under the same Id.
        /// </summary>
        public void RegisterDefinition(Circuit definition) => definitions[definition.Id] = definition;

        public override Device Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Parses the whole object first, so properties can be looked up by name whatever their
            // order in the text.
            JsonElement json = JsonElement.ParseValue(ref reader);
            Device device;
            // A DefinitionId marks a subcircuit; its LibraryItemName is then not used to create
            // the device.
            if (json.TryGetProperty("DefinitionId", out JsonElement id))
            {
                Guid guid = id.GetGuid();
                // A full definition overwrites any one held under that Id; since Write embeds it
                // with the first device of that Id, later devices read in the same order find it
                // here.
                if (json.TryGetProperty("Definition", out JsonElement definition))
                    definitions[guid] = definition.Deserialize<Circuit>(options);
                device = new Subcircuit(definitions.GetValueOrDefault(guid) ?? SubcircuitDefinitionPool.Instance.Get(guid)
                    ?? throw new SubcircuitDefinitionNotFoundException(guid));
            }
            else
            {
                string name = json.GetProperty(nameof(Device.LibraryItemName)).GetString();
                // A name the catalogue does not know comes back as null and becomes a
                // JsonException.
                device = Device.CreateDeviceFromName(name) ?? throw new JsonException($"unknown device: {name}");
            }
            // These properties are required: GetProperty throws when any of them is absent.
            device.InstanceID = json.GetProperty(nameof(Device.InstanceID)).GetGuid();
            device.Name.UserValue = json.GetProperty(nameof(Device.Name)).GetString();
            device.Disabled = json.GetProperty(nameof(Device.Disabled)).GetBoolean();
            // Orientation goes through Move, with null as its first argument, and the unrotated
            // box through Resize, matching the values Write stores.
            device.Move(null, json.GetProperty(nameof(Device.RotationAngle)).GetInt32(),
                json.GetProperty(nameof(Device.HorizontallyFlipped)).GetBoolean(), json.GetProperty(nameof(Device.VerticallyFlipped)).GetBoolean());
            device.Resize(json.GetProperty(nameof(Device.UnrotatedLeft)).GetInt32(), json.GetProperty(nameof(Device.UnrotatedTop)).GetInt32(),
                json.GetProperty(nameof(Device.UnrotatedWidth)).GetInt32(), json.GetProperty(nameof(Device.UnrotatedHeight)).GetInt32());
            var parameters = device.GetNamedParameters();
            // Names the new device lacks are skipped, and parameters absent from the JSON keep the
            // values the new device starts with.
            foreach (JsonProperty parameter in json.GetProperty("Parameters").EnumerateObject())
                if (parameters.TryGetValue(parameter.Name, out ParameterBase target))
                    target.UserValue = parameter.Value.GetString();
            return device;
        }

        public override void Write(Utf8JsonWriter writer, Device device, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString(nameof(Device.LibraryItemName), device.LibraryItemName);
            writer.WriteString(nameof(Device.InstanceID), device.InstanceID);
            writer.WriteString(nameof(Device.Name), device.Name.UserValue);
            writer.WriteBoolean(nameof(Device.Disabled), device.Disabled);
            writer.WriteNumber(nameof(Device.RotationAngle), device.RotationAngle);
            writer.WriteBoolean(nameof(Device.HorizontallyFlipped), device.HorizontallyFlipped);
            writer.WriteBoolean(nameof(Device.VerticallyFlipped), device.VerticallyFlipped);
            writer.WriteNumber(nameof(Device.UnrotatedLeft), device.UnrotatedLeft);
            writer.WriteNumber(nameof(Device.UnrotatedTop), device.UnrotatedTop);
            writer.WriteNumber(nameof(Device.UnrotatedWidth), device.UnrotatedWidth);
            writer.WriteNumber(nameof(Device.UnrotatedHeight), device.UnrotatedHeight);
            writer.WriteStartObject("Parameters");
            foreach (var (name, parameter) in device.GetNamedParameters())
                writer.WriteString(name, parameter.UserValue);
            writer.WriteEndObject();
            // A subcircuit with a null Definition is written like a plain device, so Read
            // recreates it from LibraryItemName.
            if (device is Subcircuit { Definition: not null } subcircuit)
            {
                writer.WriteString("DefinitionId", subcircuit.Definition.Id);
                // HashSet.Add returns false for an Id already written, so only the first device
                // with that definition embeds it.
                if (written.Add(subcircuit.Definition.Id))
                {
                    writer.WritePropertyName("Definition");
                    JsonSerializer.Serialize(writer, subcircuit.Definition, options);
                }
            }
            writer.WriteEndObject();
        }
    }
}
