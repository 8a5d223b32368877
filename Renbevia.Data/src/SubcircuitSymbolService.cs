/*
 * Builds, reconciles and checks the pin layout and body content of a subcircuit's symbol against
 * the pin devices of its definition circuit. CreateDefaultSymbol lays pins out on a square, and
 * Synchronize uses that layout as the target list, carrying over the placement of each matched
 * authored pin. Validate reports problems as error and warning strings instead of throwing.
 * ImportImageFile and RefreshGeneratedContent produce SVG body content that GetRenderableSvgMarkup
 * later picks by ContentMode. All members are static and share no state, and Synchronize and
 * RefreshGeneratedContent return new symbol objects rather than assigning to the one passed in.
 */
using System.Text.Json;
using System.Xml.Linq;
using SkiaSharp;

namespace Renbevia.Data;

/// <summary>
/// Synchronizes authored symbol pin placement with a subcircuit definition's pin interface.
/// </summary>
public static class SubcircuitSymbolService
{
    /// <summary>
    /// Upper bound of 2 × 1024 × 1024 = 2,097,152 bytes, compared with the file length before
    /// ImportImageFile reads any bytes; the error message divides it back down to report 2 MB.
    /// </summary>
    public const long MaxImportedImageBytes = 2 * 1024 * 1024;

    /// <summary>
    /// A null definition gives an empty array, so callers can enumerate without a check; otherwise
    /// the result is the SubcircuitPinType devices in the order the definition lists them,
    /// collected into a new list.
    /// </summary>
    public static IReadOnlyList<Device> GetDefinitionPins(Circuit definition) =>
        definition is null
            ? Array.Empty<Device>()
            : definition.Devices.Where(device => device.ModelType == ModelType.SubcircuitPinType).ToList();

    public static SubcircuitSymbol CreateDefaultSymbol(Circuit definition)
    {
        if (definition is null)
        {
            throw new ArgumentNullException(nameof(definition));
        }

        IReadOnlyList<Device> pins = GetDefinitionPins(definition);
        // Side assignment inverts the direction that a definition pin's first connection faces: a
        // pin facing East lands on the symbol's West edge, and so on. West and east lists are
        // sorted by Y and north and south lists by X, so the symbol keeps the definition's
        // ordering. A pin whose direction matches none of the four filters gets no symbol pin.
        List<Device> westPins = pins.Where(pin => pin.Pins.First().Direction == Direction.East).OrderBy(pin => pin.Pins.First().Position.Y).ToList();
        List<Device> eastPins = pins.Where(pin => pin.Pins.First().Direction == Direction.West).OrderBy(pin => pin.Pins.First().Position.Y).ToList();
        List<Device> northPins = pins.Where(pin => pin.Pins.First().Direction == Direction.South).OrderBy(pin => pin.Pins.First().Position.X).ToList();
        List<Device> southPins = pins.Where(pin => pin.Pins.First().Direction == Direction.North).OrderBy(pin => pin.Pins.First().Position.X).ToList();

        int verticalSideCapacity = Math.Max(westPins.Count, eastPins.Count);
        int horizontalSideCapacity = Math.Max(northPins.Count, southPins.Count);
        // Side length is 8 plus the pin count of the busier side, rounded up to even. Example: 3
        // west pins and 1 east pin give 8 + 3 + 1 = 12; with no north or south pins the other
        // requirement is 8, so the square is 12 by 12.
        int verticalSideSize = 8 + verticalSideCapacity + (verticalSideCapacity % 2);
        int horizontalSideSize = 8 + horizontalSideCapacity + (horizontalSideCapacity % 2);
        // The larger requirement is used for both dimensions, so the default body is always
        // square.
        int squareSize = Math.Max(verticalSideSize, horizontalSideSize);
        SubcircuitSymbol symbol = new()
        {
            Width = squareSize,
            Height = squareSize
        };

        (int start, int step) = PinDistribution(squareSize, westPins.Count);
        // Pins on a side sit at start, start + step, and so on along it; for an empty side
        // PinDistribution returns (0, 0) and the loop does not run.
        int y = start;
        int x;
        int stepX;
        int stepY;
        foreach (Device pin in westPins)
        {
            // West pins sit on X = 0 with the West direction, which is the border that
            // ValidatePinLocation requires for them.
            symbol.Pins.Add(new SubcircuitSymbolPin
            {
                DefinitionPinId = pin.InstanceID,
                PinName = pin.Name.UserValue,
                Direction = Direction.West,
                Location = new PointI(0, y)
            });
            y += step;
        }

        (start, step) = PinDistribution(squareSize, eastPins.Count);
        y = start;
        foreach (Device pin in eastPins)
        {
            // East pins sit on X = squareSize, the right border, because Width was set to
            // squareSize.
            symbol.Pins.Add(new SubcircuitSymbolPin
            {
                DefinitionPinId = pin.InstanceID,
                PinName = pin.Name.UserValue,
                Direction = Direction.East,
                Location = new PointI(squareSize, y)
            });
            y += step;
        }

        (start, step) = PinDistribution(squareSize, northPins.Count);
        x = start;
        foreach (Device pin in northPins)
        {
            symbol.Pins.Add(new SubcircuitSymbolPin
            {
                DefinitionPinId = pin.InstanceID,
                PinName = pin.Name.UserValue,
                Direction = Direction.North,
                Location = new PointI(x, 0)
            });
            x += step;
        }

        (start, step) = PinDistribution(squareSize, southPins.Count);
        x = start;
        foreach (Device pin in southPins)
        {
            symbol.Pins.Add(new SubcircuitSymbolPin
            {
                DefinitionPinId = pin.InstanceID,
                PinName = pin.Name.UserValue,
                Direction = Direction.South,
                Location = new PointI(x, squareSize)
            });
            x += step;
        }

        return symbol;
    }

    /// <summary>
    /// The result has one pin per default pin, in default order. Authored pins matched by id or
    /// name keep their placement, definition pins with no match get the default placement, and
    /// authored pins that match nothing are dropped. Width, Height and the content fields come from
    /// the given symbol, not from the default square.
    /// </summary>
    public static SubcircuitSymbol Synchronize(Circuit definition, SubcircuitSymbol symbol)
    {
        if (definition is null)
        {
            throw new ArgumentNullException(nameof(definition));
        }

        if (symbol is null)
        {
            throw new ArgumentNullException(nameof(symbol));
        }

        SubcircuitSymbol defaultSymbol = CreateDefaultSymbol(definition);
        // SynchronizePin reassigns DefinitionPinId and PinName on matched pins, so it works on the
        // objects returned by Clone rather than on the entries of symbol.Pins.
        List<SubcircuitSymbolPin> existingPins = symbol.Pins.Select(pin => pin.Clone()).ToList();
        // Shared across every SynchronizePin call so that one authored pin is not claimed by two
        // definition pins.
        HashSet<SubcircuitSymbolPin> usedExistingPins = new();
        List<SubcircuitSymbolPin> synchronizedPins = defaultSymbol.Pins
            .Select(defaultPin => SynchronizePin(defaultPin, existingPins, usedExistingPins))
            .ToList();
        // Index pairing with the default pins holds because synchronizedPins was mapped from
        // defaultSymbol.Pins in the same order.
        RepairMissingSerializedPinLocations(synchronizedPins, defaultSymbol.Pins);
        return new SubcircuitSymbol
        {
            Width = symbol.Width,
            Height = symbol.Height,
            ContentMode = symbol.ContentMode,
            CustomSvgMarkup = symbol.CustomSvgMarkup,
            CustomImageSvgMarkup = symbol.CustomImageSvgMarkup,
            CustomImageFileName = symbol.CustomImageFileName,
            GeneratedSvgMarkup = symbol.GeneratedSvgMarkup,
            ContentScale = symbol.ContentScale,
            Pins = synchronizedPins
        };
    }

    /// <summary>
    /// Null input does not throw: a missing definition or symbol is reported as a single error and
    /// checking stops there. Otherwise every check runs and the errors accumulate, so one bad pin
    /// can produce several messages.
    /// </summary>
    public static SubcircuitSymbolValidationResult Validate(Circuit definition, SubcircuitSymbol symbol)
    {
        SubcircuitSymbolValidationResult result = new();
        if (definition is null)
        {
            result.Errors.Add("The linked subcircuit definition is missing.");
            return result;
        }

        if (symbol is null)
        {
            result.Errors.Add("The symbol is missing.");
            return result;
        }

        if (symbol.Width <= 0)
        {
            result.Errors.Add("Symbol width must be greater than 0.");
        }

        if (symbol.Height <= 0)
        {
            result.Errors.Add("Symbol height must be greater than 0.");
        }

        // Empty content only adds a warning, while malformed SVG adds an error.
        ValidateSymbolContent(symbol, result);

        IReadOnlyList<Device> definitionPins = GetDefinitionPins(definition);
        HashSet<Guid> definitionPinIds = new(definitionPins.Select(pin => pin.InstanceID));
        HashSet<string> definitionPinNames = new(definitionPins.Select(pin => pin.Name.UserValue), StringComparer.Ordinal);

        foreach (IGrouping<string, Device> duplicateDefinitionPinName in definitionPins
                     .GroupBy(pin => pin.Name.UserValue, StringComparer.Ordinal)
                     .Where(group => group.Count() > 1)
                     .ToList())
        {
            result.Errors.Add($"Duplicate definition pin name '{duplicateDefinitionPinName.Key}'.");
        }

        // Blank names are skipped here because the per-pin loop below reports them on its own.
        foreach (IGrouping<string, SubcircuitSymbolPin> duplicatePinName in symbol.Pins
                     .Where(pin => !string.IsNullOrWhiteSpace(pin.PinName))
                     .GroupBy(pin => pin.PinName, StringComparer.Ordinal)
                     .Where(group => group.Count() > 1)
                     .ToList())
        {
            result.Errors.Add($"Duplicate symbol pin entry '{duplicatePinName.Key}'.");
        }

        foreach (IGrouping<Guid, SubcircuitSymbolPin> duplicatePinId in symbol.Pins
                     .Where(pin => pin.DefinitionPinId.HasValue)
                     .GroupBy(pin => pin.DefinitionPinId!.Value)
                     .Where(group => group.Count() > 1)
                     .ToList())
        {
            result.Errors.Add($"Duplicate symbol pin definition id '{duplicatePinId.Key}'.");
        }

        foreach (Device definitionPin in definitionPins)
        {
            string definitionPinName = definitionPin.Name.UserValue;
            // A definition pin counts as present if any symbol pin carries its id or its exact,
            // case-sensitive name, so symbol pins saved without ids still satisfy the check.
            if (!symbol.Pins.Any(pin =>
                    (pin.DefinitionPinId.HasValue && pin.DefinitionPinId.Value == definitionPin.InstanceID) ||
                    string.Equals(pin.PinName, definitionPinName, StringComparison.Ordinal)))
            {
                result.Errors.Add($"Missing symbol pin entry '{definitionPinName}'.");
            }
        }

        foreach (SubcircuitSymbolPin pin in symbol.Pins)
        {
            if (string.IsNullOrWhiteSpace(pin.PinName))
            {
                result.Errors.Add("Symbol pin name cannot be empty.");
            }

            // A pin is unknown only if neither its id nor its name resolves, so a pin with a stale
            // id but a current name is accepted.
            bool hasKnownIdentity = pin.DefinitionPinId.HasValue && definitionPinIds.Contains(pin.DefinitionPinId.Value);
            bool hasKnownName = definitionPinNames.Contains(pin.PinName);
            if (!hasKnownIdentity && !hasKnownName)
            {
                result.Errors.Add($"Unknown symbol pin entry '{pin.PinName}'.");
            }

            ValidatePinLocation(symbol, pin, result);
        }

        // Overlap is found by grouping on an "X:Y" string key; for example, two pins at (0, 4)
        // share the key "0:4" and are reported together with their names.
        foreach (IGrouping<string, SubcircuitSymbolPin> duplicateLocation in symbol.Pins
                     .GroupBy(pin => $"{pin.Location.X}:{pin.Location.Y}", StringComparer.Ordinal)
                     .Where(group => group.Count() > 1)
                     .ToList())
        {
            string pinNames = string.Join(", ", duplicateLocation.Select(pin => pin.PinName));
            result.Errors.Add($"Pins overlap at {duplicateLocation.First().Location}: {pinNames}.");
        }

        return result;
    }

    /// <summary>
    /// Picks the markup field that matches ContentMode and trims it. A null symbol, null markup,
    /// None or any other mode yields an empty string, not null.
    /// </summary>
    public static string GetRenderableSvgMarkup(SubcircuitSymbol symbol)
    {
        if (symbol is null)
        {
            return string.Empty;
        }

        return symbol.ContentMode switch
        {
            SubcircuitSymbolContentMode.CustomSvg => symbol.CustomSvgMarkup?.Trim() ?? string.Empty,
            SubcircuitSymbolContentMode.CustomImage => symbol.CustomImageSvgMarkup?.Trim() ?? string.Empty,
            SubcircuitSymbolContentMode.CircuitSnapshot => symbol.GeneratedSvgMarkup?.Trim() ?? string.Empty,
            _ => string.Empty
        };
    }

    /// <summary>
    /// Checks run in a fixed order, and the first failure returns a result that carries only
    /// ErrorMessage. I/O and decoding exceptions are caught and turned into messages, so callers
    /// test ErrorMessage instead of catching.
    /// </summary>
    public static SubcircuitSymbolImageImportResult ImportImageFile(string filePath)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            return new SubcircuitSymbolImageImportResult
            {
                ErrorMessage = "No image file was selected."
            };
        }

        if (!File.Exists(filePath))
        {
            return new SubcircuitSymbolImageImportResult
            {
                ErrorMessage = $"Image file not found: {filePath}"
            };
        }

        long fileLength;
        try
        {
            // Length comes from file metadata, so an oversized file is rejected before its
            // contents are loaded.
            fileLength = new FileInfo(filePath).Length;
        }
        catch (Exception exception)
        {
            return new SubcircuitSymbolImageImportResult
            {
                ErrorMessage = $"Image file could not be inspected: {exception.Message}"
            };
        }

        if (fileLength > MaxImportedImageBytes)
        {
            return new SubcircuitSymbolImageImportResult
            {
                ErrorMessage = $"Image file is too large. Maximum size is {MaxImportedImageBytes / 1024 / 1024} MB."
            };
        }

        // The extension alone selects the media type written into the data URI; it is lower-cased
        // first, and anything other than .png, .jpg or .jpeg is rejected.
        string mediaType = Path.GetExtension(filePath).ToLowerInvariant() switch
        {
            ".png" => "image/png",
            ".jpg" or ".jpeg" => "image/jpeg",
            _ => string.Empty
        };
        if (string.IsNullOrWhiteSpace(mediaType))
        {
            return new SubcircuitSymbolImageImportResult
            {
                ErrorMessage = "Unsupported image format. Select a PNG or JPG file."
            };
        }

        byte[] bytes;
        try
        {
            bytes = File.ReadAllBytes(filePath);
        }
        catch (Exception exception)
        {
            return new SubcircuitSymbolImageImportResult
            {
                ErrorMessage = $"Image file could not be read: {exception.Message}"
            };
        }

        if (bytes.Length == 0)
        {
            return new SubcircuitSymbolImageImportResult
            {
                ErrorMessage = "Image file is empty."
            };
        }

        int imageWidth;
        int imageHeight;
        try
        {
            using SKBitmap bitmap = SKBitmap.Decode(bytes);
            // Decoding only confirms that the bytes form an image and yields its pixel size; a
            // null bitmap or a non-positive dimension is treated as a decode failure.
            if (bitmap is null || bitmap.Width <= 0 || bitmap.Height <= 0)
            {
                return new SubcircuitSymbolImageImportResult
                {
                    ErrorMessage = "Image file could not be decoded as PNG or JPG."
                };
            }

            imageWidth = bitmap.Width;
            imageHeight = bitmap.Height;
        }
        catch (Exception exception)
        {
            return new SubcircuitSymbolImageImportResult
            {
                ErrorMessage = $"Image file could not be decoded: {exception.Message}"
            };
        }

        XNamespace svgNamespace = "http://www.w3.org/2000/svg";
        XNamespace xlinkNamespace = "http://www.w3.org/1999/xlink";
        // The image bytes are embedded as a base64 data URI, so the markup carries the image
        // itself and needs no file on disk.
        string dataUri = $"data:{mediaType};base64,{Convert.ToBase64String(bytes)}";
        // The viewBox equals the pixel size, giving one user unit per pixel, and xMidYMid meet
        // scales the image to fit the body centered and without distortion. The link is written
        // both as plain href and as xlink:href so that renderers which understand only one of the
        // two forms still find the image.
        XElement root = new(
            svgNamespace + "svg",
            new XAttribute("version", "1.1"),
            new XAttribute("viewBox", $"0 0 {imageWidth} {imageHeight}"),
            new XAttribute("preserveAspectRatio", "xMidYMid meet"),
            new XAttribute(XNamespace.Xmlns + "xlink", xlinkNamespace),
            new XElement(
                svgNamespace + "image",
                new XAttribute("x", "0"),
                new XAttribute("y", "0"),
                new XAttribute("width", imageWidth),
                new XAttribute("height", imageHeight),
                new XAttribute("href", dataUri),
                new XAttribute(xlinkNamespace + "href", dataUri)));

        // DisableFormatting produces the markup without indentation or line breaks.
        return new SubcircuitSymbolImageImportResult
        {
            SvgMarkup = root.ToString(SaveOptions.DisableFormatting),
            FileName = Path.GetFileName(filePath)
        };
    }

    /// <summary>
    /// Always returns a clone of symbol, and only CircuitSnapshot mode is regenerated from
    /// definition.ExportSvgMarkup. If the export throws or returns blank text, the clone keeps its
    /// previous GeneratedSvgMarkup and warningMessage gives the reason. warningMessage stays null
    /// on success and for every other mode.
    /// </summary>
    public static SubcircuitSymbol RefreshGeneratedContent(Circuit definition, SubcircuitSymbol symbol, out string warningMessage)
    {
        if (definition is null)
        {
            throw new ArgumentNullException(nameof(definition));
        }

        if (symbol is null)
        {
            throw new ArgumentNullException(nameof(symbol));
        }

        warningMessage = null;
        SubcircuitSymbol refreshed = symbol.Clone();
        if (refreshed.ContentMode != SubcircuitSymbolContentMode.CircuitSnapshot)
        {
            return refreshed;
        }

        string snapshot;
        try
        {
            snapshot = definition.ExportSvgMarkup();
        }
        catch (Exception exception)
        {
            warningMessage = $"Circuit snapshot content could not be generated: {exception.Message}";
            return refreshed;
        }

        if (string.IsNullOrWhiteSpace(snapshot))
        {
            warningMessage = "Circuit snapshot content could not be generated.";
            return refreshed;
        }

        refreshed.GeneratedSvgMarkup = snapshot;
        return refreshed;
    }

    /// <summary>
    /// None adds nothing, and each other mode checks only its own markup field, so markup left in
    /// the fields of other modes is not examined. Modes not listed here add nothing.
    /// </summary>
    private static void ValidateSymbolContent(SubcircuitSymbol symbol, SubcircuitSymbolValidationResult result)
    {
        switch (symbol.ContentMode)
        {
            case SubcircuitSymbolContentMode.None:
                return;
            case SubcircuitSymbolContentMode.CustomSvg:
                ValidateSvgMarkup(
                    symbol.CustomSvgMarkup,
                    result,
                    "Custom SVG markup is empty. The symbol will render with the default body only.");
                return;
            case SubcircuitSymbolContentMode.CustomImage:
                ValidateSvgMarkup(
                    symbol.CustomImageSvgMarkup,
                    result,
                    "Custom image content is empty. The symbol will render with the default body only.");
                return;
            case SubcircuitSymbolContentMode.CircuitSnapshot:
                ValidateSvgMarkup(
                    symbol.GeneratedSvgMarkup,
                    result,
                    "Circuit snapshot content is empty. The symbol will render with the default body only.");
                return;
        }
    }

    /// <summary>
    /// Empty content is only a warning because the symbol still renders its default body. Markup
    /// that is present must parse as XML with a root whose local name is svg, compared
    /// case-insensitively and regardless of namespace.
    /// </summary>
    private static void ValidateSvgMarkup(string svgMarkup, SubcircuitSymbolValidationResult result, string emptyWarning)
    {
        if (string.IsNullOrWhiteSpace(svgMarkup))
        {
            result.Warnings.Add(emptyWarning);
            return;
        }

        try
        {
            XDocument document = XDocument.Parse(svgMarkup, LoadOptions.PreserveWhitespace);
            if (!string.Equals(document.Root?.Name.LocalName, "svg", StringComparison.OrdinalIgnoreCase))
            {
                result.Errors.Add("SVG markup must have an <svg> root element.");
            }
        }
        catch (Exception exception)
        {
            result.Errors.Add($"SVG markup is invalid: {exception.Message}");
        }
    }

    /// <summary>
    /// Bounds are inclusive, 0..Width and 0..Height, because border pins sit exactly on the edges.
    /// Each direction also fixes one coordinate to its edge: with Width 12 an East pin needs X ==
    /// 12, so X = 11 is flagged. A pin can fail both checks and get two errors, and an unrecognized
    /// direction always fails the border check.
    /// </summary>
    private static void ValidatePinLocation(
        SubcircuitSymbol symbol,
        SubcircuitSymbolPin pin,
        SubcircuitSymbolValidationResult result)
    {
        if (pin.Location.X < 0 || pin.Location.X > symbol.Width || pin.Location.Y < 0 || pin.Location.Y > symbol.Height)
        {
            result.Errors.Add($"Pin '{pin.PinName}' is outside the symbol bounds.");
        }

        bool validBorder = pin.Direction switch
        {
            Direction.West => pin.Location.X == 0,
            Direction.East => pin.Location.X == symbol.Width,
            Direction.North => pin.Location.Y == 0,
            Direction.South => pin.Location.Y == symbol.Height,
            _ => false
        };

        if (!validBorder)
        {
            result.Errors.Add($"Pin '{pin.PinName}' direction does not match its border location.");
        }
    }

    /// <summary>
    /// Looks for an unused authored pin, first by definition id and then by exact name. A match
    /// keeps its own Location, Direction and other settings but takes the default pin's id and
    /// name, so a renamed definition pin keeps its authored position and a name-only match gains
    /// the id. Without a match, a clone of the default pin is returned.
    /// </summary>
    private static SubcircuitSymbolPin SynchronizePin(
        SubcircuitSymbolPin defaultPin,
        IReadOnlyList<SubcircuitSymbolPin> existingPins,
        HashSet<SubcircuitSymbolPin> usedExistingPins)
    {
        SubcircuitSymbolPin? existing = null;
        if (defaultPin.DefinitionPinId.HasValue)
        {
            existing = existingPins.FirstOrDefault(pin => !usedExistingPins.Contains(pin) && pin.DefinitionPinId == defaultPin.DefinitionPinId);
        }

        existing ??= existingPins.FirstOrDefault(pin => !usedExistingPins.Contains(pin) && string.Equals(pin.PinName, defaultPin.PinName, StringComparison.Ordinal));
        if (existing is null)
        {
            return defaultPin.Clone();
        }

        usedExistingPins.Add(existing);
        existing.DefinitionPinId = defaultPin.DefinitionPinId;
        existing.PinName = defaultPin.PinName;
        return existing;
    }

    /// <summary>
    /// Sets placement only on pins flagged as loaded without a location, copying direction and
    /// location from the default pin at the same index. The flag is then cleared so later runs
    /// leave the pin alone. An empty list, or lists of different lengths, are left untouched.
    /// </summary>
    private static void RepairMissingSerializedPinLocations(IReadOnlyList<SubcircuitSymbolPin> synchronizedPins, IReadOnlyList<SubcircuitSymbolPin> defaultPins)
    {
        if (synchronizedPins.Count == 0 || synchronizedPins.Count != defaultPins.Count)
        {
            return;
        }

        for (int i = 0; i < synchronizedPins.Count; i++)
        {
            if (!synchronizedPins[i].LocationWasMissingInSerializedData)
            {
                continue;
            }

            synchronizedPins[i].Direction = defaultPins[i].Direction;
            synchronizedPins[i].Location = defaultPins[i].Location;
            synchronizedPins[i].LocationWasMissingInSerializedData = false;
        }
    }

    /// <summary>
    /// Spreads pins evenly inside a margin of 2 at each end and centers the group. Example with
    /// size 12 and 3 pins: span 12 - 4 = 8, step floor(8 / 3) = 2, used span 2 × 2 = 4, start 2 +
    /// (8 - 4) / 2 = 4, which places pins at 4, 6 and 8. A single pin gives step 8, used span 0 and
    /// start 6, the midpoint.
    /// </summary>
    private static (int start, int step) PinDistribution(int size, int numberOfPins)
    {
        if (numberOfPins <= 0)
        {
            // An empty side returns (0, 0), which also avoids dividing by zero below.
            return (0, 0);
        }

        int offset = 2;
        int availableSpan = size - 2 * offset;
        int step = (int)Math.Floor((double)availableSpan / numberOfPins);
        int usedSpan = step * (numberOfPins - 1);
        int start = offset + (availableSpan - usedSpan) / 2;
        return (start, step);
    }

}
