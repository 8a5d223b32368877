/*
 * Turns an FMU export device into two FMI 3.0 XML documents: a model description and a
 * terminals-and-icons description. CreateFmiModelDescription first collects every pin, a time
 * variable, a deployment-key string and the device's circuit variables into a flat FmiVariable
 * list, then renders that list into ModelVariables and derives ModelStructure from the entries
 * whose causality is output. Pin type decides direction in both methods in the same way, so a
 * ControlIn pin is an output in one document and a member of the outputs terminal in the other.
 * Both methods are static and share only the constants.
 */
using System.Globalization;
using System.Xml.Linq;

namespace Renbevia.Data.FMI;

/// <summary>
/// Builds a minimal FMI 3.0 Co-Simulation model description document.
/// </summary>
public class FmiModelDescriptionBuilder
{
    /// <summary>
    /// Written as the fmiVersion attribute on the root element of both generated documents.
    /// </summary>
    private const string FmiVersion = "3.0";
    private const string DeploymentKeyVariableName = "renbevia_deployment_key";
    /// <summary>
    /// With the pin-count guard below, pin references stay at or under 9998, so this reference, the
    /// time variable's 10000 and the parameters from 10001 upward never clash with a pin.
    /// </summary>
    private const int DeploymentKeyValueReference = 9999;


    /// <summary>
        /// Builds the <c>modelDescription.xml</c> document for an FMU device.
        /// </summary>
        /// <param name="device">FMU export device used to populate ports and parameters.</param>
        /// <param name="design">
        /// Optional design used to read transient analysis settings.
        /// When not provided, default simulation timing values are used.
        /// </param>
        /// <returns>
        /// An <see cref="XDocument"/> containing the generated FMI 3.0 model description,
        /// or <c>null</c> when the device defines 10,000 or more pins.
        /// </returns>
        public static XDocument CreateFmiModelDescription(Model.Control.FMI.FMUExport device, Design design = null)
    {
        var pins = device.Pins;
        var variables = new List<FmiVariable>();
        // Returns null instead of building a document, because 10000 or more pins would give pin
        // value references that overlap the fixed references used below.
        if (pins.Count >= 10000)
        {
            return null;
        }

        // The pin's list position becomes its value reference. For example, with three pins where
        // pin 1 is ControlIn, references 0 and 2 are inputs with initial exact and start 0, and
        // reference 1 is an output with initial calculated and no start value.
        for (var pinNumber = 0; pinNumber < pins.Count; pinNumber++)
        {
            var pin = pins[pinNumber];
            var variable = new FmiVariable
            {
                Name = pin.Name ?? string.Empty,
                Index = pinNumber.ToString(),
                Causality = pin.Type == SignalType.ControlIn ? "output" : "input",
                Variability = "continuous",
                Initial = pin.Type == SignalType.ControlIn ? "calculated" : "exact",
                Start = pin.Type == SignalType.ControlIn ? null : "0",
                Type = "Float64"
            };

            variables.Add(variable);
        }

        // Time variable with causality independent. It gets no initial or start value, so neither
        // attribute is written for it.
        variables.Add(new FmiVariable
        {
            Name = "renbevia_time",
            Index = "10000",
            Causality = "independent",
            Variability = "continuous",
            Initial = null,
            Start = null,
            Type = "Float64"
        });

        // Fixed String parameter whose start value is the device's deployment key user value. As a
        // String, it is rendered with a Start child element rather than a start attribute.
        variables.Add(new FmiVariable
        {
            Name = DeploymentKeyVariableName,
            Index = DeploymentKeyValueReference.ToString(CultureInfo.InvariantCulture),
            Causality = "parameter",
            Variability = "fixed",
            Initial = "exact",
            Start = device.DeploymentKey.UserValue,
            Type = "String"
        });

        var circuitVariables = device.Circuit.Variables;
        for (var variableNumber = 0; variableNumber < circuitVariables.Count; variableNumber++)
        {
            var circuitVariable = circuitVariables[variableNumber];
            // Circuit variables are numbered after the time reference. For example, the first two
            // variables get 10001 and 10002, and each current value becomes the start value.
            var parameter = new FmiVariable
            {
                Name = circuitVariable.Name ?? string.Empty,
                Index = (10000 + variableNumber + 1).ToString(),
                Causality = "parameter",
                Variability = "fixed",
                Initial = "exact",
                Start = circuitVariable.Value?.ToString(),
                Type = "Float64"
            };
            variables.Add(parameter);
        }

        // Uses invariant culture and UTC, so the timestamp does not depend on the machine's locale
        // or time zone.
        var generationDateAndTime = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        var xml = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"));

        var modelIdentifier = "RENBEVIA_FMI";

        var coSimulation = new XElement("CoSimulation",
            new XAttribute("modelIdentifier", modelIdentifier),
            new XAttribute("canBeInstantiatedOnlyOncePerProcess", "true"));

        var modelVariables = new XElement("ModelVariables");
        var outputVariableIndexes = new List<XAttribute>();

        for (var variableNumber = 0; variableNumber < variables.Count; variableNumber++)
        {
            var variable = variables[variableNumber];

            // The element name is the variable's type, so numeric variables become Float64
            // elements and the deployment key becomes a String element.
            var variableElement = new XElement(variable.Type,
                new XAttribute("name", variable.Name),
                new XAttribute("valueReference", variable.Index),
                new XAttribute("causality", variable.Causality),
                new XAttribute("variability", variable.Variability));

            if (!string.IsNullOrEmpty(variable.Initial))
            {
                variableElement.Add(new XAttribute("initial", variable.Initial));
            }

            // String variables take their start as a child element, written even when the value is
            // empty. Float64 variables take a start attribute only when the text is non-empty, so
            // output pins and the time variable get none.
            if (string.Equals(variable.Type, "String", StringComparison.Ordinal))
            {
                if (variable.Start is not null)
                {
                    variableElement.Add(new XElement("Start", new XAttribute("value", variable.Start)));
                }
            }
            else if (!string.IsNullOrEmpty(variable.Start))
            {
                variableElement.Add(new XAttribute("start", variable.Start));
            }

            modelVariables.Add(variableElement);

            // Output references are collected in variable-list order, which means pin order,
            // because only pins can have causality output.
            if (variable.Causality == "output")
            {
                outputVariableIndexes.Add(new XAttribute("valueReference", variable.Index));
            }
        }

        var modelStructure = new XElement("ModelStructure");
        // Every output is listed once as an Output and then again as an InitialUnknown with the
        // same reference. When a device has no ControlIn pins, ModelStructure stays empty.
        if (outputVariableIndexes.Count > 0)
        {
            for (var outputNumber = 0; outputNumber < outputVariableIndexes.Count; outputNumber++)
            {
                modelStructure.Add(new XElement("Output", outputVariableIndexes[outputNumber]));
            }
            for (var outputNumber = 0; outputNumber < outputVariableIndexes.Count; outputNumber++)
            {
                modelStructure.Add(new XElement("InitialUnknown", outputVariableIndexes[outputNumber]));
            }
        }

        // Library defaults apply when no design is passed or when the design's settings are
        // unusable.
        var defaultStopTime = Analysis.Constants.TransientAnalysis_DefaultEndTime;
        var defaultStepSize = Analysis.Constants.TransientAnalysis_DefaultBaseTimeStep;

        var transientSolver = design?.TransientAnalysis;
        var endTimeParameter = transientSolver?.EndTime;
        // A design value replaces the default only when it is a positive, finite double. For
        // example, an end time of 0 or NaN leaves the default stop time in place.
        if (endTimeParameter is not null &&
            endTimeParameter is double parsedEndTime &&
            parsedEndTime > 0 &&
            !double.IsNaN(parsedEndTime) &&
            !double.IsInfinity(parsedEndTime))
        {
            defaultStopTime = parsedEndTime;
        }

        var timeStepParameter = transientSolver?.TimeStep;
        if (timeStepParameter is not null &&
            timeStepParameter is double parsedTimeStep &&
            parsedTimeStep > 0 &&
            !double.IsNaN(parsedTimeStep) &&
            !double.IsInfinity(parsedTimeStep))
        {
            defaultStepSize = parsedTimeStep;
        }

        // The G15 format in invariant culture always writes a period as the decimal separator,
        // whatever the host locale.
        var defaultExperiment = new XElement("DefaultExperiment",
            new XAttribute("startTime", "0.0"),
            new XAttribute("stopTime", defaultStopTime.ToString("G15", CultureInfo.InvariantCulture)),
            new XAttribute("stepSize", defaultStepSize.ToString("G15", CultureInfo.InvariantCulture)));

        // A fixed set of six log categories, independent of the device.
        var logCategories = new XElement("LogCategories");
        logCategories.Add(new XElement("Category",
            new XAttribute("name", "logStatusError"),
            new XAttribute("description", "Log messages when returning fmi3Error")));
        logCategories.Add(new XElement("Category",
            new XAttribute("name", "logStatusWarning"),
            new XAttribute("description", "Log messages when returning fmi3Warning")));
        logCategories.Add(new XElement("Category",
            new XAttribute("name", "logStatusFatal"),
            new XAttribute("description", "Log messages when returning fmi3Fatal")));
        logCategories.Add(new XElement("Category",
            new XAttribute("name", "FMI"),
            new XAttribute("description", "Internal FMI interface logging")));
        logCategories.Add(new XElement("Category",
            new XAttribute("name", "CSHARP"),
            new XAttribute("description", "C# integration layer logging")));
        logCategories.Add(new XElement("Category",
            new XAttribute("name", "SOLVER"),
            new XAttribute("description", "Solver and numerical methods logging")));

        // Model name, identifier and instantiation token are constant strings, so every generated
        // description carries the same identity whatever the device.
        var fmiModelDescription = new XElement("fmiModelDescription",
            new XAttribute("fmiVersion", FmiVersion),
            new XAttribute("modelName", "RENBEVIA_FMI"),
            new XAttribute("instantiationToken", "RENBEVIA_FMI_TOKEN_V1"),
            new XAttribute("description", "RENBEVIA FMI Export model"),
            new XAttribute("generationTool", "RENBEVIA"),
            new XAttribute("generationDateAndTime", generationDateAndTime),
            new XAttribute("variableNamingConvention", "flat"));

        // Children are added in this order, so they appear in the document in this sequence.
        fmiModelDescription.Add(coSimulation);
        fmiModelDescription.Add(logCategories);
        fmiModelDescription.Add(defaultExperiment);
        fmiModelDescription.Add(modelVariables);
        fmiModelDescription.Add(modelStructure);

        xml.Add(fmiModelDescription);
        return xml;
    }

    /// <summary>
    /// Builds an FMI 3.0 terminal and icon description document from the device pins.
    /// Pins of type <c>ControlIn</c> become <c>TerminalMemberVariable</c> entries of the
    /// <c>outputs</c> terminal, all other pins become entries of the <c>inputs</c> terminal.
    /// Terminals without members are left out.
    /// </summary>
    /// <param name="device">FMU export device used to populate terminal members.</param>
    /// <returns>
    /// An <see cref="XDocument"/> containing the generated FMI 3.0 terminal and icon
    /// description.
    /// </returns>
    public static XDocument CreateFmiTerminalsAndIconsDescription(Model.Control.FMI.FMUExport device)
    {
        // Built independently of the model description. Only pin names link the terminal members
        // to the variables there.
        var xml = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"));

        var inputsTerminal = new XElement("Terminal",
            new XAttribute("name", "inputs"),
            new XAttribute("matchingRule", "bus"),
            new XAttribute("terminalKind", "signal"),
            new XAttribute("description", "Grouped FMU input signals"));

        var outputsTerminal = new XElement("Terminal",
            new XAttribute("name", "outputs"),
            new XAttribute("matchingRule", "bus"),
            new XAttribute("terminalKind", "signal"),
            new XAttribute("description", "Grouped FMU output signals"));

        // Pin names are used as they stand. Unlike the model description, a null name is not
        // replaced with an empty string here.
        foreach (var pin in device.Pins)
        {
            var member = new XElement("TerminalMemberVariable",
                new XAttribute("variableName", pin.Name),
                new XAttribute("variableKind", "signal"));

            // Uses the same ControlIn test as the causality mapping, so each terminal member sits
            // under the terminal that matches its variable's direction.
            if (pin.Type == SignalType.ControlIn)
            {
                outputsTerminal.Add(member);
            }
            else
            {
                inputsTerminal.Add(member);
            }
        }

        // Build Terminals container with only non-empty terminal groups
        var terminalsContainer = new XElement("Terminals");
        // Each terminal is added only when it received at least one member. A device without
        // ControlIn pins therefore produces only the inputs terminal.
        if (inputsTerminal.Elements("TerminalMemberVariable").Any())
            terminalsContainer.Add(inputsTerminal);
        if (outputsTerminal.Elements("TerminalMemberVariable").Any())
            terminalsContainer.Add(outputsTerminal);

        // The icon extent is a fixed square from -100 to 100 on both axes, independent of the
        // device.
        var fmiTerminalsAndIcons = new XElement("fmiTerminalsAndIcons",
            new XAttribute("fmiVersion", FmiVersion),
            new XElement("GraphicalRepresentation",
                new XElement("Icon",
                    new XAttribute("x1", "-100"),
                    new XAttribute("y1", "-100"),
                    new XAttribute("x2", "100"),
                    new XAttribute("y2", "100"))),
            terminalsContainer);

        xml.Add(fmiTerminalsAndIcons);
        return xml;
    }
}
