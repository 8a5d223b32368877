/*
 * Function shape for a nonlinear core curve: coth or atan.
 */
namespace Renbevia.Data
{
    public enum NonlinearCore_FunctionType
    {
        Coth,
        Atan

    }
}
