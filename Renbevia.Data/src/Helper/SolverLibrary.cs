/*
 * Holds the relative path of the native linux-arm64 solver library as a constant.
 */
namespace Renbevia.Data.Helper;

public static class SolverLibrary
{
    public const string libraryPath = "Resources/libRenbevia.Solvers.linux-arm64.so";
}
