/*
 * Describes one symbol pin: an optional stable identity, name, direction, attachment point and
 * label visibility, serialized through a custom converter. Clone copies every property, including
 * the internal missing-location flag. ContentEquals compares everything except that flag, so two
 * pins that differ only in the flag compare equal.
 */
using Renbevia.Data.Repository;
using System;
using System.Text.Json.Serialization;

namespace Renbevia.Data
{
    [JsonConverter(typeof(SubcircuitSymbolPinConverter))]
    public sealed class SubcircuitSymbolPin
    {
        // Stable pin identity for repository-backed circuit templates.
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Guid? DefinitionPinId { get; set; }

        public string PinName { get; set; } = string.Empty;
        public Direction Direction { get; set; }

        // Where the exterior wire attaches, in symbol coordinates.
        [JsonConverter(typeof(PointIConverter))]
        public PointI Location { get; set; }

        /// <summary>
        /// Pins created in code show their label by default.
        /// </summary>
        public bool ShowLabel { get; set; } = true;

        // True when this legacy/missing-location pin was loaded and will later
        // be assigned an automatic fallback location.
        [JsonIgnore]
        internal bool LocationWasMissingInSerializedData { get; set; }

        public SubcircuitSymbolPin Clone()
        {
            return new SubcircuitSymbolPin
            {
                DefinitionPinId = DefinitionPinId,

                PinName = PinName,
                Direction = Direction,
                Location = Location,
                ShowLabel = ShowLabel,
                LocationWasMissingInSerializedData = LocationWasMissingInSerializedData
            };
        }

        /// <summary>
        /// A null argument returns false. Two pins that both lack a DefinitionPinId match on that
        /// field, because nullable Guids compare equal when both are null.
        /// </summary>
        public bool ContentEquals(SubcircuitSymbolPin other)
        {
            return other != null
                   && DefinitionPinId == other.DefinitionPinId
                   && string.Equals(PinName, other.PinName, StringComparison.Ordinal)
                   && Direction == other.Direction
                   && Location == other.Location
                   && ShowLabel == other.ShowLabel;
        }
    }
}
