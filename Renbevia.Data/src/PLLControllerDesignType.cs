/*
 * PLL controller design mode: automatic or advanced.
 */
namespace Renbevia.Data
{
    public enum PLLControllerDesignType
    {
        PLLControllerDesign_Auto,

        PLLControllerDesign_Advanced
    }
}
