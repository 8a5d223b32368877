using System.Collections.ObjectModel;

namespace Renbevia.Data
{
    /// <summary>
    /// A folder of the device catalogue: one per namespace of the device classes, holding its
    /// sub-folders and one device of each type registered there.
    /// </summary>
    public class Library : EntityBase, ILibraryItem
    {
        private const string RootNamespace = "Renbevia.Data";

        public string LibraryItemName { get; set; }

        public ObservableCollection<ILibraryItem> Childrens { get; } = new();

        /// <summary>
        /// What a project file stores of a library: its devices and sub-libraries.
        /// </summary>
        public List<Device> Devices { get; set; } = new();
        public List<Library> Libraries { get; set; } = new();

        /// <summary>
        /// The catalogue tree of every registered device; deprecated devices only when asked.
        /// </summary>
        public static Library DefaultLibraries(bool includeDeprecated)
        {
            return Build(RootNamespace, includeDeprecated);
        }

        private static Library Build(string namespaceName, bool includeDeprecated)
        {
            var library = new Library { LibraryItemName = namespaceName.Split('.').Last() };
            foreach (var child in DeviceRegistry.GetChildNamespaces(namespaceName).OrderBy(n => n, StringComparer.Ordinal))
                library.Childrens.Add(Build(child, includeDeprecated));
            foreach (var device in DeviceRegistry.GetDevicesInNamespace(namespaceName, includeDeprecated).OrderBy(d => d.LibraryItemName, StringComparer.Ordinal))
                library.Childrens.Add(device);
            return library;
        }
    }
}
