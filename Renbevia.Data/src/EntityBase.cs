using System.ComponentModel.DataAnnotations;
using Renbevia.Helper;

namespace Renbevia.Data
{
    /// <summary>
    /// Base of every persisted object: EntityId is the database key.
    /// </summary>
    public abstract class EntityBase : BindableBase
    {
        [Key]
        public long EntityId { get; set; }
    }
}
