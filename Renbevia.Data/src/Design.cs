using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Renbevia.Helper;
using Renbevia.Data.Analysis;
using Renbevia.Data.Namer;

namespace Renbevia.Data
{
    /// <summary>
    /// A Design is one of the main Entity of the Circuit simulation software. It holds the information about the design.
    /// </summary>
    public class Design : EntityBase, INamed
    {

        /// <summary>
        /// It holds the Id of the design. This Id is unique thanks to the GUID type. Even if you create a design and want to give
        /// it the same name as one already existing in the project. It can be done because Id are unique
        /// </summary>
        /// <value>Id of the design</value>
        public Guid Id { get; private set; } = Guid.NewGuid();

        /// <summary>
        /// It defines the name of the design. this can be changed by the user at anytime.
        /// </summary>
        /// <value>Name of the design</value>
        private String _name;
        /// <summary>
        /// Assigning through SetProperty raises change notification, so the Name setter is used
        /// instead of the field.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
            }
        }

        public string Prefix { get; set; } = "Design ";

        #region Methods
        /// <summary>
        /// This method will return the name of the design when accessing it as a text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion

        /// <summary>
        /// The circuit of the design, holding all the Components that will need to be simulated.
        /// </summary>
        /// <value>Circuit of the design</value>
        public Circuit Circuit { get; private set; }
        public TransientSolver TransientAnalysis { get; private set; }

        /// <summary>
        /// Items that can be swept: the circuit itself first, then each of its devices; empty when
        /// there is no circuit. A new list is built on every read.
        /// </summary>
        [NotMapped]
        public List<object> SweepableItems {
            get
            {
                List<object> r = new List<object>();
                if(Circuit != null)
                {
                    r.Add(Circuit);
                    r.AddRange(Circuit.Devices);
                }
                return r;
            }
        }


        /// <summary>
        /// Default constructor, this will generate a design with one circuit named Top Circuit. The property Name is 
        /// set to "Untitled"
        /// </summary>

        #region Constructors
        public Design()
        {
            // Name is set through the property so the first assignment raises a change
            // notification.
            Name = "Untitled";
            Circuit = new Circuit { Name = "Top Circuit"};
            // The transient analysis is given this design, so it must be created after the
            // circuit.
            TransientAnalysis = new TransientSolver(this);

        }
        #endregion

        /// <summary>
        /// Load handling is passed on to the circuit; Circuit must be set before this is called.
        /// </summary>
        internal void OnProjectLoaded()
        {
            Circuit.OnProjectLoaded();
        }

        /// <summary>
        /// The copy gets a fresh Id from the initializer, a name ending in " - Copy", a copied
        /// circuit and an analysis tied to the new design rather than the source.
        /// </summary>
        public Design(Design design)
        {
            Name = design.Name + " - Copy";
            Circuit = new Circuit(design.Circuit);
            TransientAnalysis = new TransientSolver(design.TransientAnalysis, this);
        }
    }
}
