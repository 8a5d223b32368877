/*
 * Base for pins. Type, size and name are set by the constructor, and only Name stays settable
 * afterwards; subclasses supply position and direction.
 */
using Renbevia.Drawing;

namespace Renbevia.Data
{
    public abstract class Pin
    {
        public SignalType Type { get; }
        public int Size { get;}

        public string Name { get; set; }

        public abstract PointI Position { get;}
        public abstract Direction Direction { get; }

        protected Pin (SignalType type, int size, string name)
        {
            Type = type;
            Size = size;
            Name = name;
        }
    }
}
