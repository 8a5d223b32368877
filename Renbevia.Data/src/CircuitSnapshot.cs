using System;
using System.Collections.Generic;

namespace Renbevia.Data
{
    /// <summary>
    /// Stores a snapshot of the state of the Circuit, in order to be able to restore it with Undo/Redo feature.
    /// </summary>
    public class CircuitSnapshot
    {
        /// <summary>
        /// Keyed by UndoTrackingId so restored elements can be matched to live ones across undo and
        /// redo.
        /// </summary>
        public Dictionary<Guid, CopiableElements<Device>> Devices { get; set; } = new Dictionary<Guid, CopiableElements<Device>>();
        public Dictionary<Guid, CopiableConnector> Connectors { get; set; } = new Dictionary<Guid, CopiableConnector>();

        public CircuitSnapshot(Circuit circuit)
        {
            foreach (var device in circuit.Devices)
                Devices.Add(device.UndoTrackingId, device.SerializableCopy as CopiableElements<Device>);
            foreach (var connector in circuit.Connectors)
                Connectors.Add(connector.UndoTrackingId, new CopiableConnector(connector));
        }
    }
}
