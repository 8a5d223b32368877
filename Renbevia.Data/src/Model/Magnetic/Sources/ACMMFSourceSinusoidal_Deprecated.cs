/*
 * Keeps the sinusoidal AC MMF source under its library name but flags it as deprecated. Everything
 * else comes from ACMMFSource.
 */
namespace Renbevia.Data.Model.Magnetic.Sources
{
    public class ACMMFSourceSinusoidal_Deprecated : ACMMFSource
    {
        public override string LibraryItemName { get => "AC MMF Source (Sinusoidal)"; set { } }

        public ACMMFSourceSinusoidal_Deprecated()
        {
            Deprecated = true;
        }
    }
}
