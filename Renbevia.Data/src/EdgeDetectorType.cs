/*
 * Which signal edge triggers detection: rising, falling, or either.
 */
namespace Renbevia.Data
{
    public enum EdgeDetectorType
    {
        Rising,

        Falling,

        Either
    }
}
