using System.Runtime.Serialization;

namespace Renbevia.Data
{
    /// <summary>
    /// A detached copy of a device or a wire segment taken when it is built, for undo and
    /// snapshots. Element() gives a new detached copy each time, with the same ids and geometry.
    /// </summary>
    public class CopiableElements<T> : ISerializable
    {
        private readonly T _copy;

        public CopiableElements(T element)
        {
            _copy = Detach(element);
        }

        public T Element() => Detach(_copy);

        private static T Detach(T element)
        {
            object copy = element switch
            {
                ConnectorSegment s => new ConnectorSegment(s.Start, s.End) { Id = s.Id },
                Device d => DetachDevice(d),
                _ => throw new NotSupportedException($"{typeof(T).Name} cannot be copied")
            };
            return (T)copy;
        }

        private static Device DetachDevice(Device device)
        {
            var copy = (Device)device.Copy();
            copy.Move(device.PositionUnrotated - copy.PositionUnrotated, device.RotationAngle - copy.RotationAngle,
                device.HorizontallyFlipped != copy.HorizontallyFlipped, device.VerticallyFlipped != copy.VerticallyFlipped);
            copy.Resize(device.UnrotatedLeft, device.UnrotatedTop, device.UnrotatedWidth, device.UnrotatedHeight);
            copy.InstanceID = device.InstanceID;
            copy.UndoTrackingId = device.UndoTrackingId;
            return copy;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Element), _copy);
        }
    }
}
