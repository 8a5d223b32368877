/*
 * AC voltage source listed as "AC Voltage Source (Sinus)" and flagged deprecated on construction;
 * setting the name is ignored.
 */
namespace Renbevia.Data.Model.Electrical.Sources;

public class ACVoltageSourceSinus_Deprecated : ACVoltageSource
{
    public override string LibraryItemName
    {
        get { return "AC Voltage Source (Sinus)"; }
        set { }
    }

    public ACVoltageSourceSinus_Deprecated()
    {
        Deprecated = true;
    }
}
