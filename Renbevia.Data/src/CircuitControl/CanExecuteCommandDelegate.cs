/*
 * Callback signatures: one runs a command with an optional parameter, one checks availability.
 */
namespace Renbevia.Data.CircuitControl
{
    public delegate void ExecuteCommandDelegate(object command, object? param = null);

    public delegate bool CanExecuteCommandDelegate(object command);
}
