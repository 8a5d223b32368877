/*
 * Tree node for library contents: a settable display name and an observable collection of child
 * items.
 */
using System.Collections.ObjectModel;

namespace Renbevia.Data
{
    public interface ILibraryItem
    {
        string LibraryItemName { get; set; }
        ObservableCollection<ILibraryItem> Childrens { get; }
    }
}
