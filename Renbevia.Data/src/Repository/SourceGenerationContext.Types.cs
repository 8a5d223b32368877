using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using Renbevia.Data.Thermal;

namespace Renbevia.Data.Repository
{
	[JsonSerializable(typeof(Library))]
	[JsonSerializable(typeof(SerializableProject))]
	[JsonSerializable(typeof(Circuit))]
	[JsonSerializable(typeof(Dictionary<string, string>))]
	[JsonSerializable(typeof(ParameterSweep))]
	[JsonSerializable(typeof(ParameterSweepTarget))]
	[JsonSerializable(typeof(ParameterSweepScopeFilter))]
	[JsonSerializable(typeof(List<ParameterSweepTarget>))]
	[JsonSerializable(typeof(List<ParameterSweepScopeFilter>))]
	[JsonSerializable(typeof(ParameterDisplayAttributes))]
	[JsonSerializable(typeof(ACSweep))]
	[JsonSerializable(typeof(ACSweepIntermediatePoint))]
	[JsonSerializable(typeof(ObservableCollection<ACSweepIntermediatePoint>))]
	[JsonSerializable(typeof(List<ThermalDataVariable>))]
	[JsonSerializable(typeof(List<Variable>))]
	[JsonSerializable(typeof(JMAGRT_AdvancedParameter))]
	[JsonSerializable(typeof(List<string>))]
	[JsonSerializable(typeof(PythonScript))]
	[JsonSerializable(typeof(List<PythonScript>))]
	[JsonSerializable(typeof(SubcircuitSymbol))]
	[JsonSerializable(typeof(SubcircuitSymbolPin))]
	[JsonSerializable(typeof(List<SubcircuitSymbolPin>))]
	[JsonSerializable(typeof(ProjectSavedDoubleSeries))]
	[JsonSerializable(typeof(ProjectSavedSignalData))]
	[JsonSerializable(typeof(ProjectSavedResultJobData))]
	[JsonSerializable(typeof(List<ProjectSavedResultJobData>))]
	internal partial class SourceGenerationContext : JsonSerializerContext
	{
	}
}
