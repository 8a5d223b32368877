/*
 * Holds variables in an ObservableCollection that starts empty; replacing the whole collection
 * goes through SetProperty.
 */
using System.Collections.ObjectModel;

namespace Renbevia.Data
{
    public class VariableCollection : EntityBase
    {
        private ObservableCollection<Variable> variables = new ObservableCollection<Variable>();

        public ObservableCollection<Variable> Variables { get => variables; set => SetProperty(ref variables, value); }
    }
}
