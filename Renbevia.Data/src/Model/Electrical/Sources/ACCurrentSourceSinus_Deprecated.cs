/*
 * AC current source listed as "AC Current Source (Sinus)" and flagged deprecated on construction;
 * setting the name is ignored.
 */
namespace Renbevia.Data.Model.Electrical.Sources;

public class ACCurrentSourceSinus_Deprecated : ACCurrentSource
{
    public override string LibraryItemName
    {
        get { return "AC Current Source (Sinus)"; }
        set { }
    }

    public ACCurrentSourceSinus_Deprecated()
    {
        Deprecated = true;
    }
}
