/*
 * Represents a pin fixed to a device at offsets in the device's unrotated frame, and converts them
 * to a circuit position and an absolute facing. The position is computed lazily through the
 * device's transform and cached until UpdatePinCoordinates clears it, so the cache has to be
 * cleared whenever that transform changes. The facing is recomputed on every read from the stored
 * unrotated direction plus the device's rotation and flips.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using System;
using System.Drawing;

namespace Renbevia.Data
{
    public class DevicePin : Pin
    {
        protected Direction _direction;

        /// <summary>
        /// Cached circuit position; null means it is recomputed on the next read.
        /// </summary>
        private PointI? _position;

        public Device Device
        {
            get;
        }

        public override PointI Position
        {
            get
            {
                if (!_position.HasValue)
                {
                    updatePosition();
                }
                return _position.Value;
            }
        }

        /// <summary>
        /// Divides the offsets by the unrotated size to get fractions, e.g. left 5 on a width of 10
        /// gives 0.5. It then maps that point through the device's matrix and rounds it to whole
        /// units.
        /// </summary>
        private void updatePosition()
        {
            //Find the relative placement of the pin on the device
            float x_relative = (float)_left / (float)Device.UnrotatedWidth;
            float y_relative = (float)_top / (float)Device.UnrotatedHeight;
            //Create a point on the device in the 1x1 space
            PointF point = new PointF(x_relative, y_relative);
            PointF[] points = { point };
            //Transform that point to the circuit in 1x1 space
            Device.DeviceToCircuitMatrixTransform.TransformPoints(points);
            //Rounds to the nearest point
            _position = new PointI()
            {
                X = (int)Math.Round(points[0].X),
                Y = (int)Math.Round(points[0].Y)
            };
        }

        public override Direction Direction
        {
            get
            {
                // The enum value is added to the rotation angle modulo 360, and the +360 keeps the
                // sum non-negative for rotations down to -360. For example, 270 with rotation -180
                // gives (270-180+360)%360 = 90.
                Direction direction = ((Direction)(((int)_direction + Device.RotationAngle + 360) % 360));
                if (Device.VerticallyFlipped)
                {
                    // The flip tests use the unrotated direction, so a vertical flip reverses pins
                    // that face North or South on the device itself, whatever the rotation.
                    if(_direction == Direction.South || _direction == Direction.North)
                    {
                        direction = (Direction)((((int)direction) + 180) % 360);
                    }
                }
                if (Device.HorizontallyFlipped)
                {
                    if (_direction == Direction.East || _direction == Direction.West)
                    {
                        direction = (Direction)((((int)direction) + 180) % 360);
                    }
                }
                return direction;
            }
        }

        private int _left
        {
            get;
        }
        private int _top
        {
            get;
        }

        public void UpdatePinCoordinates()
        {
            _position = null;
        }

        public DevicePin(int left, int top, SignalType type, string name, Direction direction, Device device, int size=1) : base(type, size, name)
        {
            // Checked first because the range checks below read the device's size.
            if (device == null)
            {
                throw new NullReferenceException("DevicePin Device cannot be null");
            }
            _left = left;
            _top = top;

            // Only the offset along the pin's edge is bounds-checked, inclusive of 0 and the full
            // unrotated size; the other offset is accepted as given.
            if (direction == Direction.East || direction == Direction.West)
            {
                if (top < 0 || top > device.UnrotatedHeight)
                {
                    throw new ArgumentException("top should be greater than 0 and  lower than device.Footprint.Height");
                }
            }
            if (direction == Direction.North || direction == Direction.South)
            {
                if (left < 0 || left > device.UnrotatedWidth)
                {
                    throw new ArgumentException("left should be greater than 0 and lower than device.Footprint.Width");
                }
            }
            _direction = direction;
            Device = device;
        }
    }
}
