/*
 * Cursor shapes that the circuit control can request, independent of any UI toolkit.
 */
namespace Renbevia.Data.CircuitControl
{
    public enum Cursors
    {
        None,

        ScrollAll,

        Arrow,

        No,

        SizeNESW,

        SizeNS,

        SizeNWSE,

        SizeWE,

        SizeAll
    }
}
