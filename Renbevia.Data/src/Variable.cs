/*
 * A name/value pair of strings, both starting empty and written through EntityBase.SetProperty;
 * the copy constructor copies both through those same setters.
 */
namespace Renbevia.Data
{
    public class Variable : EntityBase
    {
        private string name = "";
        public string Name { get => name; set => SetProperty(ref name, value); }

        private string value = "";
        public string Value { get => value; set => SetProperty(ref this.value, value); }

        public Variable()
        {

        }

        public Variable(Variable v)
        {
            Name = v.Name;
            Value = v.Value;
        }
    }
}
