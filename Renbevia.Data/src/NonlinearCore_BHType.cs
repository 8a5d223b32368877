/*
 * How a nonlinear core B-H curve is given: table or function.
 */
namespace Renbevia.Data
{
    public enum NonlinearCore_BHType
    {
        Table,
        Function

    }
}
