using System.Collections.ObjectModel;

namespace Renbevia.Data
{
    /// <summary>
    /// A schematic: its devices and its variables.
    /// </summary>
    public class Circuit : EntityBase
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public ObservableCollection<Device> Devices { get; set; } = new();

        public ObservableCollection<Variable> Variables { get; set; } = new();
    }
}
