/*
 * Two internal Scope subclasses, each passing a fixed name and branch scope type to the base
 * constructor and returning a fixed unit string from Unit.
 */
namespace Renbevia.Data
{
    internal class BranchMMFScope : Scope
    {
        public BranchMMFScope() : base("MMF", ScopeType.BranchVoltage, false, 0) { }
        public override string Unit()
        {
            return "A-Turn";
        }
    }
    internal class BranchFluxDerivativeScope : Scope
    {
        public BranchFluxDerivativeScope() : base("Flux Rate", ScopeType.BranchCurrent, false, 0) { }
        public override string Unit()
        {
            return "Wb/s";
        }
    }
}
