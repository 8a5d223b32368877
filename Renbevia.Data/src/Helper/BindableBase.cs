using CommunityToolkit.Mvvm.ComponentModel;

namespace Renbevia.Helper
{
    /// <summary>
    /// Base of every notifying object: SetProperty and OnPropertyChanged come from ObservableObject,
    /// so [ObservableProperty] works on the subclasses.
    /// </summary>
    public abstract class BindableBase : ObservableObject
    {
    }
}
