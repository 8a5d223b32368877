/*
 * Captures a connector for copying: its undo tracking id, name, circuit reference and a
 * serializable copy of each segment. Calling Connector() builds a new connector in the same
 * circuit from these copies.
 */
using System;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Renbevia.Data
{
    public class CopiableConnector
    {
        public readonly Guid UndoTrackingId;
        public string Name;
        public readonly List<ISerializable> CopiableSegments;
        public readonly Circuit Circuit;

        public CopiableConnector(Connector connector)
        {
            UndoTrackingId = connector.UndoTrackingId;
            // An empty tracking id is rejected, so every snapshot carries an id that the rebuilt
            // connector takes over.
            if (UndoTrackingId == Guid.Empty) throw new Exception("Copiable Connector ID cannot be empty");
            Name = connector.Name;
            var cs = new List<ISerializable>();
            foreach (var c in connector.Segments)
            {
                cs.Add(c.SerializableCopy);
            }
            CopiableSegments = cs;
            Circuit = connector.Circuit;
        }

        /// <summary>
        /// Only the stored entries of type CopiableElements&lt;ConnectorSegment&gt; are rebuilt,
        /// and each rebuilt segment is pointed at the new connector. The segments and the name are
        /// set between StartUpdate and EndUpdate.
        /// </summary>
        public Connector Connector()
        {
            var ret = new Connector(Circuit);
            ret.UndoTrackingId = UndoTrackingId;
            ret.StartUpdate();
            CopiableSegments
                .OfType<CopiableElements<ConnectorSegment>>()
                .ToList()                
                .ForEach(cd => {
                    var segment = cd.Element();
                    segment.Connector = ret;
                    ret.Segments.Add(segment);
                });            
            ret.Name = Name;
            ret.EndUpdate();
            return ret;
        }

    }
}
