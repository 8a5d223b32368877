using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Renbevia.Data.Analysis;
using Renbevia.Data.Namer;
namespace Renbevia.Data
{
    public abstract class TestBench : Analysis.Analysis, INamed
    {
        /// <summary>
        /// information related to the test-bench
        /// </summary>
        [NotMapped]
        public abstract string Annotation { get; protected set; }

        [NotMapped]
        public abstract string Prefix { get; set; }

        [NotMapped]
        public abstract Device Device { get; set; }
        /// <summary>
        /// Has a private setter, so only this class can assign it.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Ids of the design and devices kept by a JSON project until its references are resolved
        /// on load; not stored in the database.
        /// </summary>
        [NotMapped]
        public Dictionary<string, string> Json_persistance_helper { get; set; }
    }
}
