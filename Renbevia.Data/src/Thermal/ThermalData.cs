/*
 * ThermalData describes one semiconductor's loss behaviour: conduction curves per temperature
 * (IV_T), turn-on and turn-off curves (EI_VT), the method and formula chosen for each, and custom
 * variables, constants and tables. Every instance, built new or copied, passes through the
 * parameterless constructor and is added to the process-wide ThermalDataPool. The pool's lookup
 * can then find it by its runtime ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

using Renbevia.Data.Drawing;
using Renbevia.Data.Namer;

namespace Renbevia.Data.Thermal
{
    public class ThermalData : EntityBase, INamed
    {
        private string name;

        public string Name { get => name; set => SetProperty(ref name, value); }
        
        /// <summary>
        /// Made fresh with Guid.NewGuid for each object and marked NotMapped, so it is not stored
        /// and a reloaded object gets a new value; the pool searches on this key.
        /// </summary>
        [NotMapped]
        public readonly Guid ID = Guid.NewGuid();


        /// <summary>
        /// Chains to this(), so the collections exist and the copy is registered under its own ID
        /// before any item is added. Each curve goes through its copy constructor, so the point
        /// arrays are separate. A source named Untitled yields Untitled - Copy.
        /// </summary>
        public ThermalData(ThermalData description) : this()
        {
            this.Name = description.name + " - Copy";
            foreach (IV_T conductionLossItem in description.ConductionLosses)
            {
                ConductionLosses.Add(new IV_T(conductionLossItem));
            }
            foreach (EI_VT turnOffLossItem in description.TurnOffLosses)
            {
                TurnOffLosses.Add(new EI_VT(turnOffLossItem));
            }
            foreach (EI_VT turnOnLossItem in description.TurnOnLosses)
            {
                TurnOnLosses.Add(new EI_VT(turnOnLossItem));
            }
            foreach (IV_T gateOffItem in description.ConductionLossesGateOff) ConductionLossesGateOff.Add(new IV_T(gateOffItem));
            Comment = description.Comment; Manufacturer = description.Manufacturer; PartNumber = description.PartNumber; SemiconductorType = description.SemiconductorType;
            ConductionLossComputationMethod = description.ConductionLossComputationMethod; ConductionLossComputationMethodGateOff = description.ConductionLossComputationMethodGateOff;
            TurnOnLossComputationMethod = description.TurnOnLossComputationMethod; TurnOffLossComputationMethod = description.TurnOffLossComputationMethod;
            ConductionLossComputationFormula = description.ConductionLossComputationFormula; ConductionLossComputationFormulaGateOff = description.ConductionLossComputationFormulaGateOff;
            TurnOnLossComputationFormula = description.TurnOnLossComputationFormula; TurnOffLossComputationFormula = description.TurnOffLossComputationFormula;
            // ThermalImpedanceData becomes a new byte array when present and stays null when the
            // source has none.
            ConductionLossesGateDependency = description.ConductionLossesGateDependency; ThermalImpedanceData = (byte[])description.ThermalImpedanceData?.Clone(); ThermalImpedanceType = description.ThermalImpedanceType;
        }

        [NotMapped]
        public string Prefix { get; set; } = "Thermal Data ";
        public ThermalData()
        {
            // A new object starts named Untitled with empty curve collections and empty custom
            // lists, so callers can add items without null checks.
            this.Name = "Untitled";
            this.ConductionLosses = new System.Collections.ObjectModel.ObservableCollection<IV_T>();
            this.ConductionLossesGateOff = new System.Collections.ObjectModel.ObservableCollection<IV_T>();
            this.TurnOffLosses = new System.Collections.ObjectModel.ObservableCollection<EI_VT>();
            this.TurnOnLosses = new System.Collections.ObjectModel.ObservableCollection<EI_VT>();
            CustomVariables = new List<ThermalDataVariable>();
            Constants = new List<ThermalDataConstant>();
            Custom1DTables = new List<Custom1DTable>();
            Custom2DTables = new List<Custom2DTable>();
            Custom3DTables = new List<Custom3DTable>();

            // Registration comes after every field is set; objects made through this constructor
            // by a loader are registered too.
            ThermalDataPool.Instance.Register(this);
        }

        private System.Collections.ObjectModel.ObservableCollection<IV_T> conductionLosses;
        public System.Collections.ObjectModel.ObservableCollection<IV_T> ConductionLosses { get => conductionLosses; set => SetProperty(ref conductionLosses, value); }
        
        private System.Collections.ObjectModel.ObservableCollection<EI_VT> switchingOnLosses;
        public System.Collections.ObjectModel.ObservableCollection<EI_VT> TurnOnLosses { get => switchingOnLosses; set => SetProperty(ref switchingOnLosses, value); }
        
        private System.Collections.ObjectModel.ObservableCollection<EI_VT> switchingOffLosses;
        public System.Collections.ObjectModel.ObservableCollection<EI_VT> TurnOffLosses { get => switchingOffLosses; set => SetProperty(ref switchingOffLosses, value); }

        // Columns and the gate-off curve link of the 2023.04.17 model (ThermalDataConstantsMigration).
        public System.Collections.ObjectModel.ObservableCollection<IV_T> ConductionLossesGateOff { get; set; }
        public string Comment { get; set; }
        public string Manufacturer { get; set; }
        public string PartNumber { get; set; }
        public ThermalDataSemiconductorType SemiconductorType { get; set; }
        public ThermalComputationMethodType ConductionLossComputationMethod { get; set; }
        public ThermalComputationMethodType ConductionLossComputationMethodGateOff { get; set; }
        public ThermalComputationMethodType TurnOnLossComputationMethod { get; set; }
        public ThermalComputationMethodType TurnOffLossComputationMethod { get; set; }
        public string ConductionLossComputationFormula { get; set; }
        public string ConductionLossComputationFormulaGateOff { get; set; }
        public string TurnOnLossComputationFormula { get; set; }
        public string TurnOffLossComputationFormula { get; set; }
        public bool ConductionLossesGateDependency { get; set; }
        public byte[] ThermalImpedanceData { get; set; }
        public int? ThermalImpedanceType { get; set; }

        public ICollection<ThermalDataVariable> CustomVariables { get; set; }
        public ICollection<ThermalDataConstant> Constants { get; set; }
        public ICollection<Custom1DTable> Custom1DTables { get; set; }
        public ICollection<Custom2DTable> Custom2DTables { get; set; }
        public ICollection<Custom3DTable> Custom3DTables { get; set; }

        /// <summary>
        /// The text form is Name alone, without Prefix or ID.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Singleton registry of ThermalData objects. Lazy creates the single pool on first use of
    /// Instance. Register only adds, so each registered object stays reachable for the rest of the
    /// process.
    /// </summary>
    class ThermalDataPool
    {
        static readonly Lazy<ThermalDataPool> _instance =
            new Lazy<ThermalDataPool>(() => new ThermalDataPool());

        internal static ThermalDataPool Instance { get => _instance.Value; }
        HashSet<ThermalData> Pool { get; } = new HashSet<ThermalData>();

        public void Register(ThermalData data) 
        { 
            Pool.Add(data);
        }

        /// <summary>
        /// Linear scan that returns the first object with a matching ID, or null when none matches,
        /// as for an ID kept from an earlier run.
        /// </summary>
        public ThermalData FindThermalDataByID(Guid guid) 
        {
            return Pool.FirstOrDefault(td => td.ID == guid);
        }

        public ThermalDataPool() { }
    }
}
