/*
 * Static helpers that turn a PSIM XML schematic into a Renbevia circuit, driven by a JSON
 * dictionary that maps each PSIM type to Renbevia rules. The XML loader and the dictionary loader
 * report problems into a shared ErrorOrWarning list and return null instead of throwing. Their
 * results feed the lookup, hybrid-selection and importability checks, which decide which rule set
 * a PSIM component uses. The placement helpers then scale PSIM coordinates by the shared
 * schematic_scale and add devices, wires, subcircuit ports and signal converters to a Circuit.
 * Every placement goes through AddDeviceAndTryDifferentLocations, which searches nearby grid
 * points when the requested spot is taken.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using static Renbevia.Data.PsimImport.PsimImporter;
using Renbevia.Data.Analysis;
using Renbevia.Data.Repository;
using Renbevia.Data.PsimImport;
using Renbevia.Helper;
using Renbevia.Data.Model;
using Renbevia.Data.Model.Control.Code;
using System.Xml;


namespace Renbevia.Data.PsimImport
{
    /// <summary>
    /// Stateless: every member is static, and the only shared value is schematic_scale, brought in
    /// through the static import of PsimImporter.
    /// </summary>
    public class PsimImportHelper
    {
        /// <summary>
        /// Deserializes a PSIM XML file in up to two passes and returns null, with an error
        /// appended, when neither pass yields a schematic.
        /// </summary>
        public static PsimSchematic ExtractDataFromPsimXmlFile(string xml_path, List<ErrorOrWarning> ErrorsAndWarnings)
        {
            // The same serializer serves both passes, so the cleaned text must still match the
            // PsimSchematic shape.
            XmlSerializer serializer = new XmlSerializer(typeof(PsimSchematic));

            PsimSchematic psim_schematic;

            //Try First to deserialize the file as is 
            try
            {
                using (Stream reader = new FileStream(xml_path, FileMode.Open, FileAccess.Read))
                {
                    // Call the Deserialize method to restore the object's state.
                    psim_schematic = (PsimSchematic)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                // Any failure of the direct pass, such as unknown namespace prefixes, is swallowed
                // here so that the cleaning pass below gets its chance.
                psim_schematic = null;
            }

            if (psim_schematic == null)
            {
                // Second pass: strips every element tag carrying the C: prefix and deserializes
                // the result, reporting any exception as a parse error.
                try
                {
                    string inputXml = File.ReadAllText(xml_path);
                    // The temporary copy keeps only the source file name, so an older file of the
                    // same name in the temp folder is overwritten.
                    string temp_xml_path_without_c_namespace = Path.Join(Path.GetTempPath(), Path.GetFileName(xml_path));

     
                    // https://stackoverflow.com/questions/12240229/is-there-a-way-to-exclude-specific-namespaces-when-serializing-to-xml-in-c-shar
                    string pattern = @"</?C:[^>]+>"; // For C namespace being ignored in Psim
                    // The pattern removes only the tags and keeps their inner text; for example
                    // "<C:Thermal a='1'>x</C:Thermal>" becomes "x". Self-closing C: tags such as
                    // "<C:X/>" are removed whole, because [^>]+ runs up to the first '>'.
                    string outputXml = Regex.Replace(inputXml, pattern, "");
                    File.WriteAllText(temp_xml_path_without_c_namespace, outputXml);

                    // Read back the cleaned file
                    using (Stream reader = new FileStream(temp_xml_path_without_c_namespace, FileMode.Open))
                    {
                        // Call the Deserialize method to restore the object's state.
                        psim_schematic = (PsimSchematic)serializer.Deserialize(reader);

                        // Deserialize can yield null without throwing, so that case gets the same
                        // error code as an exception would.
                        if (psim_schematic == null)
                        {
                            ErrorsAndWarnings.Add(new ErrorOrWarning
                            {
                                Code = ErrorOrWarningCode.PsimImportXmlFileNotParsed,
                                Status = Status.Error,
                            });
                            return null;
                        }

                        // Get the ignored thermal data
                        string ignored_data = "";
                        // Collects the names of the nodes the deserializer kept in
                        // CCircuit.Ignored, each prefixed with three spaces; for example, nodes A
                        // and B give "   A   B". A null CCircuit throws here, and the catch below
                        // reports it as a parse error.
                        foreach (XmlNode ignored_data_line in psim_schematic.CCircuit.Ignored)
                        {
                            ignored_data += "   " + ignored_data_line.Name;
                        }

                        // A warning is added whenever this second pass succeeds, even when no
                        // ignored node was found and the text is empty.
                        ErrorsAndWarnings.Add(new ErrorOrWarning
                        {
                            Code = ErrorOrWarningCode.PsimImportIgnoredThermalData,
                            Status = Status.Warning,
                            CompilationError = ignored_data
                        });

                        // Returning from inside the using block still disposes the temp-file
                        // stream before the caller gets the schematic.
                        return psim_schematic;
                    }
                }
                catch (Exception exe)
                {
                    // The exception message is kept in CompilationError so the user can see why
                    // parsing failed.
                    ErrorsAndWarnings.Add(new ErrorOrWarning
                    {
                        Code = ErrorOrWarningCode.PsimImportXmlFileNotParsed,
                        Status = Status.Error,
                        CompilationError = exe.Message
                    });
                    return null;
                }
            }

            // Reached only when the first pass succeeded; no warning is added in that case.
            return psim_schematic;
        }
        
        /// <summary>
        /// Loads the PSIM-to-Renbevia mapping dictionary from the resource folder; a missing file
        /// and a null deserialization result each add their own error code and return null.
        /// </summary>
        public static Json_Import_Object ExtractPsimRenbeviaJsonFile(List<ErrorOrWarning> ErrorsAndWarnings)
        {
            //Open the .json
            string json_file_path = GetPath.GetRessourceFilePath("PsimRenbeviaDictionary.json", true);


            // json stays null when the file is missing, so the single null check below covers that
            // case.
            string json = null;

            if (File.Exists(json_file_path))
            {
                json = File.ReadAllText(json_file_path);
            }

            if (json == null)
            {
                // A missing file is reported without a path or message, so only the error code
                // tells the user what went wrong.
                ErrorsAndWarnings.Add(new ErrorOrWarning
                {
                    Code = ErrorOrWarningCode.PsimImportJsonFileNotFound,
                    Status = Status.Error
                });
                return null;
            }

            // DeviceConverter is registered so that device entries in the JSON go through its
            // custom reading logic; malformed JSON throws from Deserialize rather than returning
            // null.
            var options = new JsonSerializerOptions();
            options.Converters.Add(new DeviceConverter());

            //json to c# object
            Json_Import_Object dictionary = JsonSerializer.Deserialize<Json_Import_Object>(json, options);

            // Deserialize returns null for a JSON document that is just the literal null, and that
            // case is caught here.
            if (dictionary == null)
            {
                ErrorsAndWarnings.Add(new ErrorOrWarning
                {
                    Code = ErrorOrWarningCode.PsimImportJsonFileNotParsed,
                    Status = Status.Error
                });
                return null;
            }

            return dictionary;
        }

        /// <summary>
        /// Find a component match in the Renbevia dictionary from a PSIM type
        /// </summary>
        /// <param name="dictionary">The dictionary to search into</param>
        /// <param name="type">The PSIM type to search</param>
        /// <returns>The matching component, or null if none is found</returns>
        public static components_with_no_change FindRenbeviaComponentFromPsimType(Json_Import_Object dictionary, string type)
        {
            // Scans libraries in list order and returns the first components_with_no_change entry
            // whose psim_type equals type, case-sensitively, so a type repeated in a later library
            // is never reached.
            for (int i = 0; i < dictionary.libraries.Count; i++)
            {
                int j = 0;

                // The for initializer only picks the library; j counts its entries, and a library
                // whose list is null is skipped because the condition fails at once.
                for (psim_library selected_library = dictionary.libraries[i]; selected_library.components_with_no_change != null && j < selected_library.components_with_no_change.Count; j++)
                {
                    if (selected_library.components_with_no_change[j].psim_type == type)
                    {
                        return selected_library.components_with_no_change[j];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true when the import should go ahead; false either with a warning (types
        /// PsimImporter rejects, or a VP placed on a Control node) or silently for file and
        /// external DLL blocks.
        /// </summary>
        public static bool CheckIfDeviceTypeIsImportable(PsimComponent component, out ErrorOrWarning errorOrWarning)
        {
            errorOrWarning = null;
            // Return false if not importable, true if possible
            if (PsimImporter.IsNotManagedType(component.Type) ||
                (component.Type == "VP" && component.CNodes[0].CircuitType == "Control"))
            {
                // The warning carries only the component name, so callers can add it to their list
                // as is.
                errorOrWarning = new ErrorOrWarning
                {
                    Code = ErrorOrWarningCode.PsimImportDeviceNotImported,
                    Status = Status.Warning,
                    DeviceOrConnectorName = component.Name
                };
                return false;
            }

            // Not handeled, but no error raised
            if (component.Type == ".FILE" || component.Type == "FILE")
            {
                // Both spellings of the file type are skipped without any message.
                return false;
            }

            // Not handeled, but no error raised
            if (component.Type == "DLL_EXT1" || component.Type == "DLL_EXT3" || component.Type == "DLL_EXT6" || component.Type == "DLL_EXT12" || component.Type == "DLL_EXT20" || component.Type == "DLL_EXT25")
            {
                // These six DLL_EXT variants are also skipped without a message; any other DLL_EXT
                // name falls through and returns true.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same first-match search as FindRenbeviaComponentFromPsimType, but over
        /// components_using_subcircuit, with the same skipping of libraries whose list is null.
        /// </summary>
        public static components_using_subcircuit FindRenbeviaSubcircuitFromPsimType(Json_Import_Object dictionary, string type)
        {
            for (int i = 0; i < dictionary.libraries.Count; i++)
            {
                int j = 0;

                for (psim_library selected_library = dictionary.libraries[i]; selected_library.components_using_subcircuit != null && j < selected_library.components_using_subcircuit.Count; j++)
                {
                    if (selected_library.components_using_subcircuit[j].psim_type == type)
                    {
                        return selected_library.components_using_subcircuit[j];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Chooses between a component's default rules and a variant keyed by the circuit type of
        /// its first node. For example, type "L" on a Control node looks up "L_Control" and falls
        /// back to the given rules when that entry is missing.
        /// </summary>
        public static components_with_no_change CheckHybridComponents(
            Json_Import_Object json_dictionary,
            PsimComponent component,
            components_with_no_change renbevia_component_rules)
        {
            // Only the presence of at least one alternative matters here; the content of
            // has_device_alternative is not read.
            if (renbevia_component_rules.has_device_alternative != null && renbevia_component_rules.has_device_alternative.Count > 0)
            {
                components_with_no_change alt_renbevia_type = null;
                // Power, Control or Mechanical
                switch (component.CNodes[0].CircuitType)
                {
                    case "Control":
                        // The variant lookup searches only components_with_no_change, so a variant
                        // defined as a subcircuit is not found by this overload.
                        alt_renbevia_type = FindRenbeviaComponentFromPsimType(
                            json_dictionary,
                            component.Type + "_Control");
                        break;
                    case "Mechanical":
                        alt_renbevia_type = FindRenbeviaComponentFromPsimType(
                            json_dictionary,
                            component.Type + "_Mechanical");
                        break;
                    // Power and any other circuit type keep the default rules.
                    default:
                        break;
                }

                if (alt_renbevia_type != null) return alt_renbevia_type;
            }
            return renbevia_component_rules;
        }

        /// <summary>
        /// Subcircuit counterpart of the overload above; it checks the node at pin_to_check instead
        /// of node 0 and searches components_using_subcircuit for the suffixed type.
        /// </summary>
        public static components_using_subcircuit CheckHybridComponents(
            Json_Import_Object json_dictionary,
            PsimComponent component,
            components_using_subcircuit renbevia_subcircuit_rules)
        {
            if (renbevia_subcircuit_rules.has_device_alternative != null && renbevia_subcircuit_rules.has_device_alternative.Count > 0)
            {
                components_using_subcircuit alt_renbevia_type = null;

                // pin_to_check comes from the dictionary and must be a valid index into CNodes, or
                // the switch below throws.
                int pin = renbevia_subcircuit_rules.pin_to_check;
                // Power, Control or Mechanical
                switch (component.CNodes[pin].CircuitType)
                {
                    case "Control":
                        alt_renbevia_type = FindRenbeviaSubcircuitFromPsimType(
                            json_dictionary,
                            component.Type + "_Control");
                        break;
                    case "Mechanical":
                        alt_renbevia_type = FindRenbeviaSubcircuitFromPsimType(
                            json_dictionary,
                            component.Type + "_Mechanical");
                        break;
                    default:
                        break;
                }

                if (alt_renbevia_type != null) return alt_renbevia_type;
            }

            return renbevia_subcircuit_rules;
        }
        /// <summary>
        /// Adds one Renbevia connection per PSIM wire, from the wire's first point to its last, and
        /// adds a warning without a name for each connection the circuit refuses.
        /// </summary>
        public static void CreateTheWireSketch(Circuit circuit, CCircuit cCircuit, List<ErrorOrWarning> ErrorsAndWarnings)
        {
            foreach (Wire wire in cCircuit.Wires)
            {
                //Create Point from wire segment
                // The Renbevia sketch uses its own scale, so we need to change the scale of the coordinates.
                PointI p1 = new(
                    NewCoordinatesScale(wire.Segment.X_Y_coordinates[0], schematic_scale),
                    NewCoordinatesScale(wire.Segment.X_Y_coordinates[1], schematic_scale));

                // X_Y_coordinates is read as flat x,y pairs; only the first and last pair are
                // used, so any middle points of a multi-point wire are dropped and AddConnection
                // finds its own route.
                PointI p2 = new(
                    NewCoordinatesScale(wire.Segment.X_Y_coordinates[wire.Segment.X_Y_coordinates.Length - 2], schematic_scale),
                    NewCoordinatesScale(wire.Segment.X_Y_coordinates[wire.Segment.X_Y_coordinates.Length - 1], schematic_scale));
            
                // AddConnection returns null when the circuit cannot link the two points, and the
                // loop still goes on to the next wire.
                var w = circuit.AddConnection(p1, p2);
                if (w == null)
                {
                    ErrorsAndWarnings.Add(new ErrorOrWarning
                    {
                        Code = ErrorOrWarningCode.PsimImportConnectorNotCreated,
                        Status = Status.Warning
                    });
                }
            }
        }

        /// <summary>
        /// Groups pins that share a scaled location, so pins sitting on the same point end up in
        /// one list; each pin appears exactly once.
        /// </summary>
        public static Dictionary<PointI, List<DevicePin>> SortedByPinLocation(Dictionary<DevicePin, PinProperties> dictionary)
        {
            Dictionary<PointI, List<DevicePin>> connectedPins = new Dictionary<PointI, List<DevicePin>>();
            foreach (DevicePin pin in dictionary.Keys)
            {
                if (!connectedPins.ContainsKey(dictionary[pin].location))
                {
                    connectedPins.Add(dictionary[pin].location, new List<DevicePin>());
                }
                connectedPins[dictionary[pin].location].Add(pin);
            }

            return connectedPins;
        }

        /// <summary>
        /// Same grouping as SortedByPinLocation but keyed by the PSIM node number, so pins that
        /// PSIM places on the same net share one list even when they sit at different points.
        /// </summary>
        public static Dictionary<int, List<DevicePin>> SortedByPinNodeName(Dictionary<DevicePin, PinProperties> dictionary)
        {
            Dictionary<int, List<DevicePin>> connectedPins = new Dictionary<int, List<DevicePin>>();
            foreach (DevicePin pin in dictionary.Keys)
            {
                if (!connectedPins.ContainsKey(dictionary[pin].psim_node))
                {
                    connectedPins.Add(dictionary[pin].psim_node, new List<DevicePin>());
                }
                connectedPins[dictionary[pin].psim_node].Add(pin);
            }

            return connectedPins;
        }

        /// <summary>
        /// Places a Renbevia device so that its unrotated box is centred on the scaled PSIM
        /// coordinate, then applies the dictionary's rotation and flip offsets.
        /// </summary>
        public static Device CreateTheRenbeviaDevice(Circuit circuit, Device temp_device, PsimComponent component, renbevia_components renbevia_component_rules)
        {

            // The Renbevia sketch uses its own scale, so we need to change the scale of the coordinates.
            int x = NewCoordinatesScale(int.Parse(component.Coord.X), schematic_scale);
            // int.Parse throws on a coordinate that is not a plain integer; the caller is left to
            // handle that.
            int y = NewCoordinatesScale(int.Parse(component.Coord.Y), schematic_scale);

            // Create each device, for each, find the type from psimtype and then use that info to replicate the device
            // in Renbevia
            PointI location = new PointI(x - temp_device.UnrotatedWidth / 2, y - temp_device.UnrotatedHeight / 2);

            // PSIM direction is in degrees and is added to the dictionary offset without wrapping;
            // for example, offset 90 plus direction 270 gives 360, which is passed on unchanged.
            int Psim_direction = int.Parse(component.Coord.Direction);

            int renbevia_direction = renbevia_component_rules.coord.renbevia_rotation_offset_clockwise_in_degree + Psim_direction;

            // The dictionary flips are the base state, which a PSIM flip then toggles below.
            bool horizontalFlip = renbevia_component_rules.coord.renbevia_flip_offset.horizontal_offset;
            bool verticalFlip = renbevia_component_rules.coord.renbevia_flip_offset.vertical_offset;

            // With an offset of 0 or 180 the device axes match PSIM's, so a PSIM X flip stays a
            // horizontal flip.
            if (renbevia_component_rules.coord.renbevia_rotation_offset_clockwise_in_degree % 180 == 0 && component.Coord.Flip == "X")
            {
                horizontalFlip = !horizontalFlip;
            }

            // With an offset of 90 or 270 the axes are swapped, so the same PSIM X flip becomes a
            // vertical flip in Renbevia.
            if (renbevia_component_rules.coord.renbevia_rotation_offset_clockwise_in_degree % 180 == 90 && component.Coord.Flip == "X")
            {
                verticalFlip = !verticalFlip;
            }

            // Add the Renbevia device with the adaptation to the PSIM coordinate system
            return AddDeviceAndTryDifferentLocations(circuit, temp_device, location, renbevia_direction, false, horizontalFlip, verticalFlip);
        }

        /// <summary>
        /// Turns a dictionary formula into a Renbevia parameter string by trying, in order: a
        /// literal string, a plain number, a bracketed list, an expression for the shared parser,
        /// and finally the expression with component parameter values pasted in. Returns false with
        /// an empty value when the last step fails.
        /// </summary>
        public static bool TryParseRenbeviaParameter(PsimComponent component, Analysis.Parser parser, renbevia_parameters renbevia_parameter, out string parameter_value)
        {
            parameter_value = "";

            if (renbevia_parameter.type == "string_parameter")
            {
                // String parameters are copied verbatim, without any evaluation.
                parameter_value = renbevia_parameter.formula;
                return true;
            }
            else if (double.TryParse(renbevia_parameter.formula, NumberStyles.Any, CultureInfo.InvariantCulture, out double value))//Create a double value from the int value in the string
            {
                // Round to the maxiomum prcision required
                value = Math.Round(value, 15);

                // Numbers are rounded to 15 decimals and written with the invariant culture so the
                // decimal separator is always '.'.
                parameter_value = value.ToString(CultureInfo.InvariantCulture);
                return true;
            }
            else if (renbevia_parameter.formula.StartsWith("[") && renbevia_parameter.formula.EndsWith("]")) // If it a list of parameter
            {
                // Every bracket is removed, not only the outer pair, and the remaining text is
                // split on commas.
                string formula_without_brackets = renbevia_parameter.formula.Replace("[", string.Empty);
                formula_without_brackets = formula_without_brackets.Replace("]", string.Empty);
                string[] formula_list = formula_without_brackets.Split(",");

                List<string> parameter_value_list = new List<string>();

                // Each element is evaluated on its own; for example "[1, 2*3]" becomes "[1 6]",
                // since results are joined by spaces and not commas.
                foreach (string parameter_str in formula_list)
                {
                    // The shared parser is tried first, so any variables it already holds can be
                    // used.
                    if (ParseTheFormula(parser, parameter_str, out value))
                    {
                        value = Math.Round(value, 15);
                        parameter_value_list.Add(value.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // Fallback: PSIM parameter names are replaced textually by their values,
                        // in the order of component.Params, and the expression is evaluated on a
                        // new, empty parser that is disposed afterwards.
                        string substituted_formula = parameter_str;
                        using (Parser tmp_parser = new Parser())
                        {
                            foreach (Param param in component.Params)
                            {
                                substituted_formula = substituted_formula.Replace(param.Name, param.Value);
                            }

                            if (ParseTheFormula(tmp_parser, substituted_formula, out value))
                            {
                                value = Math.Round(value, 15);
                                parameter_value_list.Add(value.ToString(CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                // Too complexe, PSIM context is also needed
                                return false;
                            }
                        }

                    }
                }

                // One element that fails to evaluate returns false earlier, so this point is
                // reached only when every element parsed.
                parameter_value = "[" + string.Join(" ", parameter_value_list) + "]";
                return true;
            }
            else if (ParseTheFormula(parser, renbevia_parameter.formula, out value))
            {
                value = Math.Round(value, 15);
                parameter_value = value.ToString(CultureInfo.InvariantCulture);
                return true;
            }
            else
            {
                // Same textual substitution as the list branch, applied to a single expression;
                // for example, a formula "2*Rload" with a parameter Rload=5 evaluates to 10.
                string substituted_formula = renbevia_parameter.formula;
                using (Parser tmp_parser = new Parser())
                {
                    foreach (Param param in component.Params)
                    {
                        substituted_formula = substituted_formula.Replace(param.Name, param.Value);
                    }

                    if (ParseTheFormula(tmp_parser, substituted_formula, out value))
                    {
                        value = Math.Round(value, 15);
                        parameter_value = value.ToString(CultureInfo.InvariantCulture);
                        return true;
                    }
                    else
                    {
                        // Too complexe, PSIM context is also needed
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new Dictionary mapping parameter names to their UserValue.
        /// </summary>
        /// <param name="device">The Device instance to process.</param>
        /// <returns>
        /// A Dictionary<string, string> where:
        ///   • Key   = parameter name
        ///   • Value = ParameterBase.UserValue
        /// If the device is a Subcircuit or a C_Code, an empty dictionary is returned.
        /// </returns>
        public static Dictionary<string, string> GetDeviceParameters(Device device)
        {
            // Case-sensitive lookup for parameter names
            var result = new Dictionary<string, string>(StringComparer.Ordinal);

            // Subcircuits and C code blocks take the early return here, so callers always get a
            // dictionary and never null.
            if (device is Subcircuit || device is C_Code)
            {
                return result;
            }

            // GetNamedParameters returns the named ParameterBase entries of this device
            foreach (KeyValuePair<string, ParameterBase> kv in device.GetNamedParameters())
            {
                // The indexer is used instead of Add, so a repeated name keeps its last value
                // rather than throwing.
                result[kv.Key] = kv.Value.UserValue;
            }

            return result;
        }

        /// <summary>
        /// Adds a Renbevia pin device for a PSIM subcircuit port and wires it to the given pin. The
        /// port type picks the device: SigBi gives an electrical pin, SigInput a control input and
        /// SigOutput a control output; any other type adds nothing. The returned list comes back
        /// empty on every path.
        /// </summary>
        public static List<ErrorOrWarning> CreateTheSubcircuitPort(Circuit circuit, CNode subcircuit_port, Pin pin, CCircuit cCircuit)
        {
            List<ErrorOrWarning> errorsAndWarnings = new List<ErrorOrWarning>();

            Device tempDevice = null;
            PointI location;
            int rotationAngle = 0;

            // The port is matched by name against the CCircuit ports; when none matches, placement
            // falls back to the pin's own position and direction.
            Port cPort = cCircuit.Ports.Find(p => p.Name == subcircuit_port.NodeName);
            if (cPort != null)
            {
                location = new(
                    NewCoordinatesScale(int.Parse(cPort.Coord.X), schematic_scale),
                    NewCoordinatesScale(int.Parse(cPort.Coord.Y), schematic_scale));
                rotationAngle = int.Parse(cPort.Coord.Direction);
            }

            location = pin.Position;
            rotationAngle = 0;

            // With a matching port, the PSIM coordinate and direction are used directly; otherwise
            // the device is rotated to face against the pin's direction and shifted off the pin.
            if (subcircuit_port.Type == "SigBi")
            {
                tempDevice = Device.CreateDeviceFromName("Electrical Pin");

                if (cPort != null)
                {
                    location = new(
                        NewCoordinatesScale(int.Parse(cPort.Coord.X), schematic_scale),
                        NewCoordinatesScale(int.Parse(cPort.Coord.Y), schematic_scale));
                    rotationAngle = int.Parse(cPort.Coord.Direction);
                }
                else
                {
                    // Worked example: a West-facing pin at (10,5) places the device at (8,4) with
                    // rotation 0.
                    location = pin.Position;
                    // Pin direction is the direction that the pin is point to, and not the signal direction, so we need to flip the direction of the pin
                    switch (pin.Direction)
                    {
                        case Direction.South:
                            rotationAngle = 270;
                            location.X += -1;
                            break;
                        case Direction.East:
                            rotationAngle = 180;
                            location.Y += -1;
                            break;
                        case Direction.North:
                            rotationAngle = 90;
                            location.X += -1;
                            location.Y += -2;
                            break;
                        case Direction.West:
                            rotationAngle = 0;
                            location.X += -2;
                            location.Y += -1;
                            break;
                        default:// South
                            rotationAngle = 270;
                            location.X += -1;
                            break;
                    }
                }
            }
            else if (subcircuit_port.Type == "SigInput")
            {
                // Input ports use the same rotations and offsets as bidirectional ports.
                tempDevice = Device.CreateDeviceFromName("Control In Pin");

                if (cPort != null)
                {
                    location = new(
                        NewCoordinatesScale(int.Parse(cPort.Coord.X), schematic_scale),
                        NewCoordinatesScale(int.Parse(cPort.Coord.Y), schematic_scale));
                    rotationAngle = int.Parse(cPort.Coord.Direction);
                }
                else
                {
                    location = pin.Position;
                    switch (pin.Direction)
                    {
                        case Direction.South:
                            rotationAngle = 270;
                            location.X += -1;
                            break;
                        case Direction.East:
                            rotationAngle = 180;
                            location.Y += -1;
                            break;
                        case Direction.North:
                            rotationAngle = 90;
                            location.X += -1;
                            location.Y += -2;
                            break;
                        case Direction.West:
                            rotationAngle = 0;
                            location.X += -2;
                            location.Y += -1;
                            break;
                        default:// South
                            rotationAngle = 270;
                            location.X += -1;
                            break;
                    }
                }
            }
            else if (subcircuit_port.Type == "SigOutput")
            {
                tempDevice = Device.CreateDeviceFromName("Control Out Pin");

                if (cPort != null)
                {
                    location = new(
                        NewCoordinatesScale(int.Parse(cPort.Coord.X), schematic_scale),
                        NewCoordinatesScale(int.Parse(cPort.Coord.Y), schematic_scale));
                    rotationAngle = int.Parse(cPort.Coord.Direction);
                }
                else
                {
                    location = pin.Position;

                    // Output rotations are the input ones turned by 180 degrees, because the
                    // signal flows out of the subcircuit; the position offsets stay the same.
                    switch (pin.Direction)
                    {
                        case Direction.South:
                            rotationAngle = 90;
                            location.X += -1;
                            break;
                        case Direction.East:
                            rotationAngle = 0;
                            location.Y += -1;
                            break;
                        case Direction.North:
                            rotationAngle = 270;
                            location.X += -1;
                            location.Y += -2;
                            break;
                        case Direction.West:
                            rotationAngle = 180;
                            location.X += -2;
                            location.Y += -1;
                            break;
                        default:// South
                            rotationAngle = 90;
                            location.X += -1;
                            break;
                    }
                }
            }

            if (tempDevice != null)
            {
                // AddDevice is called directly, without the nearby-location search, and with
                // rename enabled.
                tempDevice = circuit.AddDevice(tempDevice, location, rotationAngle, true, false, false);

                // When the spot is taken the port is silently left out, and the empty list is
                // returned as in every other case.
                if (tempDevice == null) { return errorsAndWarnings; } // Port device can't be placed
                // The PSIM node name becomes the device name; the port index is used when the name
                // is empty.
                tempDevice.Name = string.IsNullOrEmpty(subcircuit_port.NodeName) ? subcircuit_port.Index : subcircuit_port.NodeName;

                // The port device's first pin is its only connection point.
                circuit.AddConnection(pin, tempDevice.Pins[0]);
            }

            return errorsAndWarnings;
        }

        /// <summary>
        /// Shortcut that scales by the shared schematic_scale.
        /// </summary>
        public static int NewCoordinates(int coordinates)
        {
            return NewCoordinatesScale(coordinates, schematic_scale);
        }

        public static int NewCoordinatesScale(int coordinates, int scale)
        {
            // Integer division truncates toward zero; for example, with a scale of 10, 205 becomes
            // 20 and -15 becomes -1.
            return coordinates / scale;
        }
        /// <summary>
        /// Removes spaces, commas and semicolons, so "a b,c;" becomes "abc"; tabs and other
        /// whitespace are kept.
        /// </summary>
        public static string CleanConstantAndExpressionName(string str)
        {
            // remove spaces, commas and semicolons
            return str.Replace(" ", string.Empty).Replace(",", string.Empty).Replace(";", string.Empty);
        }

        public static bool ParseTheFormula(Parser parser, string formula, out double value)
        {
            // value is reset first, so a failed evaluation always leaves 0 in the out parameter.
            value = 0; // Set to zero
            // Any status other than OK counts as a failure.
            return parser.EvaluateExpression(formula, ref value) == Status.OK;
        }

        /// <summary>
        /// Reads a PSIM parameter file of name=value lines into variables without evaluating the
        /// values; malformed lines add warnings and are skipped, and an I/O or other exception
        /// returns Error with one warning.
        /// </summary>
        public static Status ProcessParameterFile(string filePath, Dictionary<string, string> variables, List<ErrorOrWarning> ErrorsAndWarnings)
        {
            try
            {
                // This parser is never used by the loop below.
                Parser parser = new();

                using (StreamReader sr = new(filePath))
                {
                    string line;

                    while ((line = sr.ReadLine()) != null)
                    {
                        // Remove content after //
                        int commentIndex = line.IndexOf("//");

                        if (commentIndex != -1)
                        {
                            // Everything after the first "//" on a line is dropped, including a
                            // "//" that appears inside a value.
                            line = line.Substring(0, commentIndex);
                        }

                        // Remove all spaces
                        line = new string(line.Where(c => !char.IsWhiteSpace(c)).ToArray());

                        // Skip empty lines
                        if (string.IsNullOrEmpty(line))
                            continue;

                        // Find the index of '='
                        int equalsIndex = line.IndexOf('=');
                        // A line without '=' is reported and skipped; the message quotes the
                        // cleaned line text, not a line number.
                        if (equalsIndex == -1)
                        {
                            ErrorsAndWarnings.Add(new ErrorOrWarning
                            {
                                Code = ErrorOrWarningCode.PsimImportParameterFileIssue,
                                Status = Status.Warning,
                                CompilationError = "Line " + line + ": = character is not found. This line is ignored."
                            });
                            continue;
                        }

                        // The split is at the first '=', so "a=b=c" gives name "a" and value
                        // "b=c".
                        string variableName = line.Substring(0, equalsIndex);
                        string variableValue = line.Substring(equalsIndex + 1);

                        // Lines such as "=5" or "R=" are reported and skipped.
                        if (string.IsNullOrEmpty(variableName) || string.IsNullOrEmpty(variableValue))
                        {
                            ErrorsAndWarnings.Add(new ErrorOrWarning
                            {
                                Code = ErrorOrWarningCode.PsimImportParameterFileIssue,
                                Status = Status.Warning,
                                CompilationError = "Line " + line + ": variable name or value is empty. This line is ignored."
                            });
                            continue;
                        }

                        // Don't compute here, just add the user value
                        variables[variableName] = variableValue;
                    }
                }
            }
            catch (Exception)
            {
                ErrorsAndWarnings.Add(new ErrorOrWarning
                {
                    Code = ErrorOrWarningCode.PsimImportParameterFileIssue,
                    Status = Status.Warning,
                    CompilationError = "Format is not readable by Renbevia. Please simplify using only: name = value."
                });
                return Status.Error;
            }

            return Status.OK;
        }

        /// <summary>
        /// Creates the named converter and places it on the outer side of a pin, rotated so its
        /// input faces away from the pin. Returns null when the name is unknown or no free spot is
        /// found.
        /// </summary>
        public static Device AddConverterBefore(Circuit circuit, DevicePin pin, string converter_type)
        {
            // Add a converter and place it next to the pin
            Device voltage_converter = Device.CreateDeviceFromName(converter_type);

            if (voltage_converter == null)
            {
                return null;
            }

            // Worked example for a West pin at (20,10) with a converter 4 wide and 2 high: it
            // lands at (16,9), rotation 0, ending right at the pin.
            int x;
            int y;
            switch (pin.Direction)
            {
                case (Direction.West):
                    x = pin.Position.X - voltage_converter.UnrotatedWidth;
                    y = pin.Position.Y - voltage_converter.UnrotatedHeight / 2;
                    voltage_converter = AddDeviceAndTryDifferentLocations(circuit, voltage_converter, new PointI(x, y), 0, false, false, false);
                    break;
                // For North and South the converter is rotated by 90 degrees, so its height sets
                // the x offset and its width sets the y offset.
                case (Direction.North):
                    x = pin.Position.X - voltage_converter.UnrotatedHeight / 2 - 1;
                    y = pin.Position.Y - voltage_converter.UnrotatedWidth + 1;
                    voltage_converter = AddDeviceAndTryDifferentLocations(circuit, voltage_converter, new PointI(x, y), 90, false, false, false);
                    break;
                case (Direction.East):
                    x = pin.Position.X;
                    y = pin.Position.Y - voltage_converter.UnrotatedHeight / 2;
                    voltage_converter = AddDeviceAndTryDifferentLocations(circuit, voltage_converter, new PointI(x, y), 180, false, false, false);
                    break;
                case (Direction.South):
                    x = pin.Position.X - voltage_converter.UnrotatedHeight / 2 - 1;
                    y = pin.Position.Y + 1;
                    voltage_converter = AddDeviceAndTryDifferentLocations(circuit, voltage_converter, new PointI(x, y), 270, false, false, false);
                    break;
                // Any other direction is handled as West.
                default:// West
                    x = pin.Position.X - voltage_converter.UnrotatedWidth;
                    y = pin.Position.Y - voltage_converter.UnrotatedHeight / 2;
                    voltage_converter = AddDeviceAndTryDifferentLocations(circuit, voltage_converter, new PointI(x, y), 0, false, false, false);
                    break;
            }

            return voltage_converter;
        }

        /// <summary>
        /// Same placement as AddConverterBefore, but each rotation is turned by 180 degrees so the
        /// converter's output side faces the pin.
        /// </summary>
        public static Device AddConverterAfter(Circuit circuit, DevicePin pin, string converter_type)
        {
            // Add a converter and place it next to the pin
            Device converter = Device.CreateDeviceFromName(converter_type);

            if (converter == null)
            {
                return null;
            }

            int x;
            int y;
            // direction and location are copied but not used below; the switch reads pin directly.
            Direction direction = pin.Direction;
            PointI location = pin.Position;

            switch (direction)
            {
                case (Direction.West):
                    x = pin.Position.X - converter.UnrotatedWidth;
                    y = pin.Position.Y - converter.UnrotatedHeight / 2;
                    converter = AddDeviceAndTryDifferentLocations(circuit, converter, new PointI(x, y), 180, false, false, false);
                    break;
                case (Direction.North):
                    x = pin.Position.X - converter.UnrotatedHeight / 2 - 1;
                    y = pin.Position.Y - converter.UnrotatedWidth + 1;
                    converter = AddDeviceAndTryDifferentLocations(circuit, converter, new PointI(x, y), 270, false, false, false);
                    break;
                case (Direction.East):
                    x = pin.Position.X;
                    y = pin.Position.Y - converter.UnrotatedHeight / 2;
                    converter = AddDeviceAndTryDifferentLocations(circuit, converter, new PointI(x, y), 0, false, false, false);
                    break;
                case (Direction.South):
                    x = pin.Position.X - converter.UnrotatedHeight / 2 - 1;
                    y = pin.Position.Y + 1;
                    converter = AddDeviceAndTryDifferentLocations(circuit, converter, new PointI(x, y), 90, false, false, false);
                    break;
                default:// West
                    x = pin.Position.X - converter.UnrotatedWidth;
                    y = pin.Position.Y - converter.UnrotatedHeight / 2;
                    converter = AddDeviceAndTryDifferentLocations(circuit, converter, new PointI(x, y), 180, false, false, false);
                    break;
            }

            return converter;
        }
        /// <summary>
        /// Bridges a pin and a target point whose signal kinds differ by inserting a converter,
        /// with signal_type being the kind on the target side. Voltage probes turn electrical into
        /// control and controlled voltage sources turn control into electrical. new_pin is the
        /// converter pin on the target side.
        /// </summary>
        public static bool TryToFixConnectionIssueUsingConverter(Circuit circuit,
                                                                 KeyValuePair<DevicePin, PinProperties> entry,
                                                                 SignalType signal_type,
                                                                 out DevicePin new_pin)
        {
            new_pin = null;
            DevicePin pin = entry.Key;
            PointI target = entry.Value.location;

            // Case 1
            //  - Control input, Electrical Output
            if (pin.Type == SignalType.ControlIn && signal_type == SignalType.Electrical)
            {
                // The probe's pin 0 goes to the electrical target and pin 1 feeds the control
                // input.
                Device converter = AddConverterBefore(circuit, pin, "Voltage Probe");

                if (converter == null)
                {
                    return false;
                }

                // The results of these two connections are not checked, unlike in the overload
                // below.
                circuit.AddConnection(converter.Pins[0], target);
                circuit.AddConnection(converter.Pins[1], pin);
                new_pin = converter.Pins[0];
            }
            // Case 2
            //  - Control output, Electrical Output
            else if (pin.Type == SignalType.ControlOut && signal_type == SignalType.Electrical)
            {

                // The controlled source's pin 1 takes the control output and pin 0 drives the
                // electrical target.
                Device converter = AddConverterAfter(circuit, pin, "Controlled Voltage Source (small)");

                if (converter == null)
                {
                    return false;
                }

                circuit.AddConnection(converter.Pins[0], target);
                circuit.AddConnection(converter.Pins[1], pin);
                new_pin = converter.Pins[0];
            }
            // Case 3
            //  - Electrical Output, Control input
            else if (pin.Type == SignalType.Electrical && signal_type == SignalType.ControlIn)
            {

                // Reversed roles: pin 0 takes the electrical pin and pin 1 feeds the control
                // target.
                Device converter = AddConverterAfter(circuit, pin, "Voltage Probe"); // Which need to be placed after

                if (converter == null)
                {
                    return false;
                }

                circuit.AddConnection(converter.Pins[1], target);
                circuit.AddConnection(converter.Pins[0], pin);
                new_pin = converter.Pins[1];
            }
            // Case 4
            //  - Electrical Output, Control output
            else if (pin.Type == SignalType.Electrical && signal_type == SignalType.ControlOut)
            {

                Device converter = AddConverterBefore(circuit, pin, "Controlled Voltage Source (small)");

                if (converter == null)
                {
                    return false;
                }

                circuit.AddConnection(converter.Pins[1], target);
                circuit.AddConnection(converter.Pins[0], pin);
                new_pin = converter.Pins[1];
            }

            // When no case matches, nothing is added, new_pin stays null and true is still
            // returned.
            return true;
        }


        /// <summary>
        /// Pin-to-pin version of the converter bridge with the same four cases, except that failing
        /// to link the converter to pin2 returns false. The converter stays in the circuit after
        /// that failure.
        /// </summary>
        public static bool TryToFixConnectionIssueUsingConverter(Circuit circuit,
                                                                 DevicePin pin1,
                                                                 DevicePin pin2,
                                                                 out DevicePin new_pin)
        {
            new_pin = null;

            // Case 1
            //  - pin1 Control input, pin2 Electrical Output
            if (pin1.Type == SignalType.ControlIn && pin2.Type == SignalType.Electrical)
            {
                Device converter = AddConverterBefore(circuit, pin1, "Voltage Probe");

                if (converter == null)
                {
                    return false;
                }

                // The link to pin2 is made first and checked; the link to pin1 afterwards is not
                // checked.
                if (circuit.AddConnection(converter.Pins[0], pin2) == null)
                {
                    return false;
                }

                circuit.AddConnection(converter.Pins[1], pin1);
                new_pin = converter.Pins[0];
            }
            // Case 2
            //  - Control output, Electrical Output
            else if (pin1.Type == SignalType.ControlOut && pin2.Type == SignalType.Electrical)
            {

                Device converter = AddConverterAfter(circuit, pin1, "Controlled Voltage Source (small)");

                if (converter == null)
                {
                    return false;
                }

                if (circuit.AddConnection(converter.Pins[0], pin2) == null)
                {
                    return false;
                }

                circuit.AddConnection(converter.Pins[1], pin1);

                new_pin = converter.Pins[0];
            }
            // Case 3
            //  - Electrical Output, Control input
            else if (pin1.Type == SignalType.Electrical && pin2.Type == SignalType.ControlIn)
            {

                Device converter = AddConverterAfter(circuit, pin1, "Voltage Probe"); // Which need to be placed after

                if (converter == null)
                {
                    return false;
                }

                if (circuit.AddConnection(converter.Pins[1], pin2) == null)
                {
                    return false;
                }

                circuit.AddConnection(converter.Pins[0], pin1);

                new_pin = converter.Pins[1];
            }
            // Case 4
            //  - Electrical Output, Control output
            else if (pin1.Type == SignalType.Electrical && pin2.Type == SignalType.ControlOut)
            {

                Device converter = AddConverterBefore(circuit, pin1, "Controlled Voltage Source (small)");

                if (converter == null)
                {
                    return false;
                }

                if (circuit.AddConnection(converter.Pins[1], pin2) == null)
                {
                    return false;
                }

                circuit.AddConnection(converter.Pins[0], pin1);

                new_pin = converter.Pins[1];
            }

            // As in the other overload, a pair that matches none of the cases returns true with
            // new_pin null.
            return true;
        }

        // The added device can be shifted to the closest possible location 
        public static Device AddDeviceAndTryDifferentLocations(Circuit circuit, Device device, PointI location,
                                                               int rotationAngle, bool rename, bool horizontalFlip, bool verticalFlip)
        {
            // Tries the requested spot, then searches outward along the axes; afterwards it
            // rejoins pins on connectors that lay in the device footprint.
            Device placed_device = null;

            // Connector segments inside the footprint are found before placement, because adding
            // the device can change or split them.
            List<IMovable> conn_list = circuit.GetSelectableItemsIn(device.Footprint, false, false)
                                              .OfType<ConnectorSegment>()
                                              .ToList<IMovable>();

            // look if conn are already there so we can combine pins
            List<DevicePin> pins_to_reconnect = new List<DevicePin>();
            // Each segment that has a connector replaces the list, so only the pins of the last
            // such segment are kept.
            foreach (ConnectorSegment conn in conn_list.OfType<ConnectorSegment>())
            {
                if (conn.Connector != null)
                {
                    pins_to_reconnect = conn.Connector.GetConnectedDevicePins();
                }
            }

            // Try to add the device to the schematic
            placed_device = circuit.AddDevice(device, location, rotationAngle, rename, horizontalFlip, verticalFlip);

            // At i = 0 the requested spot is retried; then, for i from 1 to 8, the order is +x,
            // +y, -x, -y. For example, from (10,10) with i = 3 it tries (13,10), (10,13), (7,10)
            // and (10,7). Diagonal spots are never tried.
            for (int i = 0, maxDistance = 8; placed_device == null && i <= maxDistance; i++)
            {
                placed_device = circuit.AddDevice(device, new PointI(location.X + i, location.Y), rotationAngle, rename, horizontalFlip, verticalFlip);
                if (placed_device == null)
                {
                    placed_device = circuit.AddDevice(device, new PointI(location.X, location.Y + i), rotationAngle, rename, horizontalFlip, verticalFlip);
                }
                if (placed_device == null)
                {
                    placed_device = circuit.AddDevice(device, new PointI(location.X - i, location.Y), rotationAngle, rename, horizontalFlip, verticalFlip);
                }
                if (placed_device == null)
                {
                    placed_device = circuit.AddDevice(device, new PointI(location.X, location.Y - i), rotationAngle, rename, horizontalFlip, verticalFlip);
                }
            }

            // The first kept pin is linked to each of the others so the net stays joined; this
            // runs even when placement failed.
            if (pins_to_reconnect.Count > 1)
            {
                for (int i = 1; i < pins_to_reconnect.Count; i++)
                {
                    circuit.AddConnection(pins_to_reconnect[0], pins_to_reconnect[i]);
                }
            }
            
            // Null means no spot within 8 grid units along either axis was free.
            return placed_device;
        }
    }
}
