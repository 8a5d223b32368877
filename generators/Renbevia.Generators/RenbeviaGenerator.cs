using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace Renbevia.Generators
{
    /// <summary>
    /// The source generator of Renbevia.Data. Each feature is one pipeline with its own Register
    /// method, called from Initialize; a new feature adds its method (in another part of this
    /// partial class if it is large) and one call there.
    /// </summary>
    [Generator(LanguageNames.CSharp)]
    public sealed partial class RenbeviaGenerator : IIncrementalGenerator
    {
        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            RegisterObservableParameters(context);
            RegisterDeviceRegistry(context);
        }

        #region [ObservableParameter]

        internal const string ObservableParameterAttributeName = "Renbevia.Data.ObservableParameterAttribute";

        private static readonly DiagnosticDescriptor CannotGenerateProperty = new DiagnosticDescriptor(
            id: "RBGEN001",
            title: "Cannot generate the property of an [ObservableParameter] field",
            messageFormat: "Cannot generate the property '{0}' for the [ObservableParameter] field '{1}': {2}",
            category: "Renbevia.Generators",
            defaultSeverity: DiagnosticSeverity.Warning,
            isEnabledByDefault: true);

        /// <summary>
        /// One file per [ObservableParameter] field: a property over the field that forwards the
        /// parameter's UserValue changes as a change of the property, in the pattern of the
        /// hand-expanded models (VoltageControlledVoltageSource.Gain).
        /// </summary>
        private static void RegisterObservableParameters(IncrementalGeneratorInitializationContext context)
        {
            IncrementalValuesProvider<GeneratedFile> files = context.SyntaxProvider.ForAttributeWithMetadataName(
                ObservableParameterAttributeName,
                static (node, _) => node is VariableDeclaratorSyntax { Parent.Parent: FieldDeclarationSyntax },
                static (attributeContext, cancellationToken) => CreateObservableParameter(attributeContext, cancellationToken));

            context.RegisterSourceOutput(files, static (sourceContext, file) => file.AddTo(sourceContext));
        }

        private static GeneratedFile CreateObservableParameter(GeneratorAttributeSyntaxContext context, CancellationToken cancellationToken)
        {
            var field = (IFieldSymbol)context.TargetSymbol;
            var declarator = (VariableDeclaratorSyntax)context.TargetNode;
            var fieldDeclaration = (FieldDeclarationSyntax)declarator.Parent!.Parent!;
            INamedTypeSymbol type = field.ContainingType;
            string propertyName = PropertyNameOf(field.Name);
            string hintName = HintNameOf(type) + "." + field.Name + ".g.cs";

            GeneratedFile Fail(string reason) =>
                GeneratedFile.Failure(hintName, CannotGenerateProperty, declarator.Identifier.GetLocation(), propertyName, field.Name, reason);

            if (field.IsStatic || field.IsReadOnly || field.IsConst)
            {
                return Fail("the field must be an instance field that is not readonly");
            }
            if (propertyName.Length == 0 || propertyName == field.Name || propertyName == type.Name)
            {
                return Fail("the name would be the same as the field's or the type's");
            }

            // A hand-written property wins; a partial property that nobody implements is ours to
            // implement. Anything else of that name makes the property impossible.
            IPropertySymbol? partialDefinition = null;
            foreach (ISymbol member in type.GetMembers(propertyName))
            {
                if (member is not IPropertySymbol property)
                {
                    return Fail($"'{propertyName}' is already declared in '{type.Name}' and is not a property");
                }
                if (!property.IsPartialDefinition || property.PartialImplementationPart is not null)
                {
                    return GeneratedFile.Nothing(hintName);
                }
                partialDefinition = property;
            }

            for (INamedTypeSymbol? t = type; t is not null; t = t.ContainingType)
            {
                if (!t.DeclaringSyntaxReferences.All(r => r.GetSyntax(cancellationToken) is TypeDeclarationSyntax d && d.Modifiers.Any(SyntaxKind.PartialKeyword)))
                {
                    return Fail($"'{t.Name}' must be declared partial");
                }
            }

            string hookName = "On" + propertyName + "ParameterChanged";
            string source = new ObservableParameterWriter(field, fieldDeclaration, propertyName, hookName, partialDefinition, DeclaresHookDefinition(type, field, hookName, cancellationToken), cancellationToken).Write();
            return GeneratedFile.Success(hintName, source);
        }

        /// <summary>
        /// The partial hook is declared here unless the class already has a method of that
        /// signature that is not a partial implementation (a plain method or its own definition);
        /// it is called either way.
        /// </summary>
        private static bool DeclaresHookDefinition(INamedTypeSymbol type, IFieldSymbol field, string hookName, CancellationToken cancellationToken)
        {
            foreach (IMethodSymbol method in type.GetMembers(hookName).OfType<IMethodSymbol>())
            {
                if (method.Parameters.Length != 1 || !SymbolEqualityComparer.Default.Equals(method.Parameters[0].Type, field.Type))
                {
                    continue;
                }
                bool isPartialImplementation = method.DeclaringSyntaxReferences.Any(r =>
                    r.GetSyntax(cancellationToken) is MethodDeclarationSyntax m
                    && m.Modifiers.Any(SyntaxKind.PartialKeyword)
                    && (m.Body is not null || m.ExpressionBody is not null));
                if (!isPartialImplementation)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// kp becomes Kp, nPP becomes NPP, _gain becomes Gain.
        /// </summary>
        internal static string PropertyNameOf(string fieldName)
        {
            string name = fieldName.TrimStart('_');
            return name.Length == 0 ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }

        private static string HintNameOf(INamedTypeSymbol type)
        {
            string name = type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat.WithGlobalNamespaceStyle(SymbolDisplayGlobalNamespaceStyle.Omitted));
            var hint = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                hint.Append(char.IsLetterOrDigit(c) || c == '.' || c == '_' ? c : '_');
            }
            return hint.ToString();
        }

        /// <summary>
        /// Writes the generated file of one field.
        /// </summary>
        private sealed class ObservableParameterWriter
        {
            private static readonly SymbolDisplayFormat TypeFormat = SymbolDisplayFormat.FullyQualifiedFormat
                .AddMiscellaneousOptions(SymbolDisplayMiscellaneousOptions.IncludeNullableReferenceTypeModifier);

            private readonly IFieldSymbol field;
            private readonly FieldDeclarationSyntax fieldDeclaration;
            private readonly string propertyName;
            private readonly string hookName;
            private readonly IPropertySymbol? partialDefinition;
            private readonly bool declaresHook;
            private readonly CancellationToken cancellationToken;
            private readonly StringBuilder text = new StringBuilder();
            private int indent;

            public ObservableParameterWriter(IFieldSymbol field, FieldDeclarationSyntax fieldDeclaration, string propertyName, string hookName, IPropertySymbol? partialDefinition, bool declaresHook, CancellationToken cancellationToken)
            {
                this.field = field;
                this.fieldDeclaration = fieldDeclaration;
                this.propertyName = propertyName;
                this.hookName = hookName;
                this.partialDefinition = partialDefinition;
                this.declaresHook = declaresHook;
                this.cancellationToken = cancellationToken;
            }

            public string Write()
            {
                Line("// <auto-generated/>");
                Line("#nullable enable");
                Line();

                // The file's own usings, so that the copied [property: ...] attributes bind as in
                // the original file; usings written inside a namespace go inside the namespace.
                List<UsingDirectiveSyntax> namespaceUsings = new List<UsingDirectiveSyntax>();
                foreach (SyntaxNode ancestor in fieldDeclaration.Ancestors())
                {
                    if (ancestor is BaseNamespaceDeclarationSyntax ns)
                    {
                        namespaceUsings.InsertRange(0, ns.Usings);
                    }
                    else if (ancestor is CompilationUnitSyntax unit)
                    {
                        WriteUsings(unit.Usings);
                    }
                }

                string fieldType = field.Type.ToDisplayString(TypeFormat);
                string propertyType = partialDefinition?.Type.ToDisplayString(TypeFormat) ?? fieldType;
                string fieldAccess = "this." + Escape(field.Name);
                string flag = "__observableParameter_" + propertyName + "Subscribed";

                if (!field.ContainingNamespace.IsGlobalNamespace)
                {
                    Line("namespace " + field.ContainingNamespace.ToDisplayString());
                    Open();
                    WriteUsings(namespaceUsings);
                }
                var containingTypes = new List<INamedTypeSymbol>();
                for (INamedTypeSymbol? t = field.ContainingType; t is not null; t = t.ContainingType)
                {
                    containingTypes.Insert(0, t);
                }
                foreach (INamedTypeSymbol t in containingTypes)
                {
                    Line(TypeDeclarationOf(t));
                    Open();
                }

                // The property: a new public one, or the implementation of the declared partial
                // (whose own documentation is left to stand).
                if (partialDefinition is null)
                {
                    Line("/// <summary>");
                    Line($"/// Generated over the [ObservableParameter] field <see cref=\"{Escape(field.Name)}\"/>: a change of");
                    Line($"/// the parameter's UserValue is raised as a change of {propertyName}.");
                    Line("/// </summary>");
                }
                foreach (AttributeListSyntax list in fieldDeclaration.AttributeLists)
                {
                    if (list.Target is { } target && target.Identifier.IsKind(SyntaxKind.PropertyKeyword))
                    {
                        Line("[" + string.Join(", ", list.Attributes.Select(a => a.ToString())) + "]");
                    }
                }
                // Many fields carry their property-grid attributes ([Category], [DisplayName], ...)
                // without the property: target; those that may stand on a property are copied too,
                // since the grid only reads the property's.
                foreach (AttributeData attribute in field.GetAttributes())
                {
                    if (attribute.AttributeClass?.ToDisplayString() != ObservableParameterAttributeName
                        && AllowsProperty(attribute.AttributeClass)
                        && attribute.ApplicationSyntaxReference?.GetSyntax(cancellationToken) is AttributeSyntax syntax)
                    {
                        Line("[" + syntax + "]");
                    }
                }
                List<string> accessors = new List<string> { "get", "set" };
                if (partialDefinition?.DeclaringSyntaxReferences.FirstOrDefault()?.GetSyntax(cancellationToken) is PropertyDeclarationSyntax declaration)
                {
                    Line($"{declaration.Modifiers} {propertyType} {propertyName}");
                    accessors = declaration.AccessorList?.Accessors.Select(a => (a.Modifiers.ToString() + " " + a.Keyword.Text).Trim()).ToList() ?? accessors;
                }
                else
                {
                    Line($"public {propertyType} {propertyName}");
                }
                Open();
                foreach (string accessor in accessors)
                {
                    Line(accessor);
                    Open();
                    if (accessor.EndsWith("get", StringComparison.Ordinal))
                    {
                        // Subscribed on first read: the field initializer cannot attach the
                        // handler, and the flag keeps it from being attached twice.
                        Line($"if (!{flag} && {fieldAccess} is not null)");
                        Open();
                        Line($"{fieldAccess}.PropertyChanged += {hookName};");
                        Line($"{flag} = true;");
                        Close();
                        Line($"return {fieldAccess}!;");
                    }
                    else
                    {
                        // An equal value changes nothing; otherwise the handler moves from the old
                        // parameter to the new one, so exactly one parameter is observed.
                        Line($"if (!global::System.Collections.Generic.EqualityComparer<{fieldType}>.Default.Equals({fieldAccess}, value))");
                        Open();
                        Line($"if ({fieldAccess} is not null)");
                        Open();
                        Line($"{fieldAccess}.PropertyChanged -= {hookName};");
                        Line($"{flag} = false;");
                        Close();
                        Line($"{fieldAccess} = value;");
                        Line("if (value is not null)");
                        Open();
                        Line($"value.PropertyChanged += {hookName};");
                        Line($"{flag} = true;");
                        Line($"{hookName}(value);");
                        Close();
                        Line($"OnPropertyChanged(nameof({propertyName}));");
                        Close();
                    }
                    Close();
                }
                Close();
                Line();
                Line($"private bool {flag};");
                Line();

                // The handler: only UserValue changes are forwarded.
                Line($"private void {hookName}(object? sender, global::System.ComponentModel.PropertyChangedEventArgs e)");
                Open();
                Line("if (e.PropertyName == \"UserValue\")");
                Open();
                Line($"var __value = {fieldAccess};");
                Line("if (__value is not null)");
                Open();
                Line($"{hookName}(__value);");
                Close();
                Line($"OnPropertyChanged(nameof({propertyName}));");
                Close();
                Close();

                if (declaresHook)
                {
                    Line();
                    Line("/// <summary>");
                    Line($"/// Called with the new parameter when {propertyName} is assigned one, and with the current");
                    Line("/// parameter when its UserValue changes.");
                    Line("/// </summary>");
                    Line($"partial void {hookName}({fieldType} value);");
                }

                while (indent > 0)
                {
                    Close();
                }
                return text.ToString();
            }

            private void WriteUsings(IEnumerable<UsingDirectiveSyntax> usings)
            {
                bool any = false;
                foreach (UsingDirectiveSyntax u in usings)
                {
                    if (u.GlobalKeyword.IsKind(SyntaxKind.None))
                    {
                        Line(u.ToString());
                        any = true;
                    }
                }
                if (any)
                {
                    Line();
                }
            }

            /// <summary>
            /// True unless the attribute's [AttributeUsage] leaves out properties (an unresolved
            /// attribute is copied as written).
            /// </summary>
            private static bool AllowsProperty(INamedTypeSymbol? attributeClass)
            {
                for (INamedTypeSymbol? t = attributeClass; t is not null; t = t.BaseType)
                {
                    foreach (AttributeData usage in t.GetAttributes())
                    {
                        if (usage.AttributeClass?.ToDisplayString() == "System.AttributeUsageAttribute"
                            && usage.ConstructorArguments.Length > 0
                            && usage.ConstructorArguments[0].Value is int validOn)
                        {
                            return (validOn & (int)AttributeTargets.Property) != 0;
                        }
                    }
                }
                return true;
            }

            private static string TypeDeclarationOf(INamedTypeSymbol type)
            {
                string accessibility = SyntaxFacts.GetText(type.DeclaredAccessibility);
                string kind = type.IsRecord
                    ? (type.TypeKind == TypeKind.Struct ? "record struct" : "record")
                    : type.TypeKind switch
                    {
                        TypeKind.Struct => "struct",
                        TypeKind.Interface => "interface",
                        _ => "class",
                    };
                string typeParameters = type.TypeParameters.Length == 0 ? "" : "<" + string.Join(", ", type.TypeParameters.Select(p => p.Name)) + ">";
                return (accessibility.Length == 0 ? "" : accessibility + " ") + "partial " + kind + " " + type.Name + typeParameters;
            }

            private static string Escape(string identifier) =>
                SyntaxFacts.GetKeywordKind(identifier) != SyntaxKind.None ? "@" + identifier : identifier;

            private void Line(string line = "")
            {
                if (line.Length > 0)
                {
                    text.Append(' ', indent * 4);
                }
                text.Append(line).Append('\n');
            }

            private void Open()
            {
                Line("{");
                indent++;
            }

            private void Close()
            {
                indent--;
                Line("}");
            }
        }

        #endregion

        /// <summary>
        /// What a pipeline hands to its output: one source file, a diagnostic, or nothing. It holds
        /// only text and positions, so that unchanged inputs compare equal and are not rewritten.
        /// </summary>
        private sealed class GeneratedFile : IEquatable<GeneratedFile>
        {
            private readonly string hintName;
            private readonly string? source;
            private readonly DiagnosticDescriptor? descriptor;
            private readonly string[] messageArguments;
            private readonly string? filePath;
            private readonly TextSpan span;
            private readonly LinePositionSpan lineSpan;

            private GeneratedFile(string hintName, string? source, DiagnosticDescriptor? descriptor, string[] messageArguments, Location? location)
            {
                this.hintName = hintName;
                this.source = source;
                this.descriptor = descriptor;
                this.messageArguments = messageArguments;
                if (location is not null)
                {
                    filePath = location.SourceTree?.FilePath;
                    span = location.SourceSpan;
                    lineSpan = location.GetLineSpan().Span;
                }
            }

            public static GeneratedFile Success(string hintName, string source) => new GeneratedFile(hintName, source, null, new string[0], null);

            public static GeneratedFile Nothing(string hintName) => new GeneratedFile(hintName, null, null, new string[0], null);

            public static GeneratedFile Failure(string hintName, DiagnosticDescriptor descriptor, Location location, params string[] messageArguments) =>
                new GeneratedFile(hintName, null, descriptor, messageArguments, location);

            public void AddTo(SourceProductionContext context)
            {
                if (source is not null)
                {
                    context.AddSource(hintName, SourceText.From(source, Encoding.UTF8));
                }
                if (descriptor is not null)
                {
                    Location location = filePath is null ? Location.None : Location.Create(filePath, span, lineSpan);
                    context.ReportDiagnostic(Diagnostic.Create(descriptor, location, messageArguments));
                }
            }

            public bool Equals(GeneratedFile? other) =>
                other is not null
                && hintName == other.hintName
                && source == other.source
                && descriptor?.Id == other.descriptor?.Id
                && messageArguments.SequenceEqual(other.messageArguments)
                && filePath == other.filePath
                && span == other.span
                && lineSpan == other.lineSpan;

            public override bool Equals(object? obj) => Equals(obj as GeneratedFile);

            public override int GetHashCode() => hintName.GetHashCode() ^ (source?.GetHashCode() ?? 0);
        }
    }
}
