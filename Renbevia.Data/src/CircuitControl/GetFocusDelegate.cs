/*
 * Callback signature with no arguments, used to request input focus.
 */
namespace Renbevia.Data.CircuitControl
{
    public delegate void GetFocusDelegate();
}
