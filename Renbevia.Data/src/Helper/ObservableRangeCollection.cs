using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Renbevia.Helper
{
    /// <summary>
    /// ObservableCollection whose range operations raise a single Reset instead of one event per
    /// item.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            int count = Count;
            foreach (var item in items)
                Items.Add(item);
            if (Count != count)
                RaiseReset();
        }

        /// <summary>
        /// Replaces the content with items; nothing is raised when both hold the same items in
        /// the same order by the comparer.
        /// </summary>
        public void ReplaceRange(IEnumerable<T> items, IEqualityComparer<T> comparer)
        {
            var list = items.ToList();
            if (Items.SequenceEqual(list, comparer))
                return;
            Items.Clear();
            foreach (var item in list)
                Items.Add(item);
            RaiseReset();
        }

        public int RemoveAll(Predicate<T> match)
        {
            int removed = 0;
            for (int i = Items.Count - 1; i >= 0; i--)
            {
                if (match(Items[i]))
                {
                    Items.RemoveAt(i);
                    removed++;
                }
            }
            if (removed > 0)
                RaiseReset();
            return removed;
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
