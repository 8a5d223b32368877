// Stand-in for the WPF property-grid library's PropertyOrderAttribute (the library is not served).
// The code only tags properties with it; nothing reads it back.
namespace System.Windows.Controls.WpfPropertyGrid
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }
}
