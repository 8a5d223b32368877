/*
 * Maps simulation solver settings: the solver, end time, step-size limits, relative and absolute
 * error tolerances, minimum and maximum order, print timing and a switch-transition output flag.
 * Each one is kept as the raw attribute string for the caller to parse.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class Dsed
{
    [XmlAttribute] public string Solver;
    [XmlAttribute] public string EndTime;
    [XmlAttribute] public string MaxStepSize;
    [XmlAttribute] public string MinStepSize;
    [XmlAttribute] public string MaxDisplayStepSize;
    [XmlAttribute] public string RelativeError;
    [XmlAttribute] public string PrintTime;
    [XmlAttribute] public string PrintStep;
    [XmlAttribute] public string AbsoluteError;
    [XmlAttribute] public string AbsoluteErrorZeroCross;
    [XmlAttribute] public string MinOrder;
    [XmlAttribute] public string MaxOrder;
    [XmlAttribute] public string EnableSwitchTransOut;
}
