/*
 * Turns a template into C# source through CodeDom, then compiles that source in memory and returns
 * the generated class. Each part's Compile receives this compiler and adds statements to the
 * collection on top of StatementsStack; those statements write to the local named on top of
 * OutputNameStack. Generate runs the parts and wraps their members with an InitializeMembers
 * override and a UsedProperties getter built from the properties recorded along the way. Compile
 * takes that source, collects assembly paths from the imprint base, this assembly and the
 * code-behind, and loads the class from the in-memory assembly.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.FormatWriters;
using Microsoft.CSharp;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Turns a template into C#: one class Class_&lt;name&gt; deriving from the code-behind's base,
    /// one Render override per part, a UsedProperties override listing the fields read; then
    /// compiles that source and loads the class.
    /// </summary>
    public class TemplateCompiler
    {
        /// <summary>The name and type of the writer variable the statements write to.</summary>
        public class VariableName
        {
            public VariableName(Type type, string outputName)
            {
                Type = type;
                OutputName = outputName;
            }

            /// <summary>
            /// CompileBaseWriterConstant checks this: local pictures are picked out of the text
            /// only when the writer's type is HtmlTextWriter or derives from it.
            /// </summary>
            public Type Type { get; private set; }

            /// <summary>
            /// The local's name in the generated code; every Write statement the compiler emits
            /// refers to the writer by this name.
            /// </summary>
            public string OutputName { get; private set; }
        }

        /// <summary>
        /// The generated class is placed in this namespace, and Compile looks it up as this
        /// namespace, a dot and CodeType.Name, e.g. Melmeto.Data.Templates.Custom.Class_Quote.
        /// </summary>
        public const string CompiledNamespace = "Melmeto.Data.Templates.Custom";

        private readonly Template _template;
        /// <summary>
        /// The emitting methods only peek at the tops of these two stacks, so a writer and a
        /// statement list must be pushed before any of them is called; Peek on an empty stack
        /// throws InvalidOperationException.
        /// </summary>
        private readonly Stack<VariableName> _outputNameStack = new Stack<VariableName>();
        private readonly Stack<CodeStatementCollection> _statementsStack = new Stack<CodeStatementCollection>();
        /// <summary>
        /// AddUsedProperty fills this in call order and Generate emits it; a property added twice
        /// is listed twice.
        /// </summary>
        private readonly List<PropertyInfo> _usedProperties = new List<PropertyInfo>();
        // Properties of the generated class itself (type name, property name), added by components.
        private readonly List<KeyValuePair<string, string>> _usedOwnProperties = new List<KeyValuePair<string, string>>();
        private readonly CharacterStyle _currentStyle = new CharacterStyle();
        private readonly CharacterStyle _constantStyle = new CharacterStyle();
        private readonly CharacterStyle _fieldStyle = new CharacterStyle();
        /// <summary>
        /// _sequence numbers the uri locals and anything callers name through GetNextSequence;
        /// _styleSequence numbers only the fragmentStyle locals, so both series can hold a 1.
        /// </summary>
        private int _sequence;
        private int _styleSequence;

        public TemplateCompiler(Template template)
        {
            _template = template;
            CodeBehind = template.CodeBehind;
            // With no declared base the class derives from Imprint itself; a base name FindType
            // can't resolve throws TypeLoadException here, before any code is generated.
            // CodeBehind is dereferenced, so the template must have one.
            ImprintType = FindType(CodeBehind.Bases.Count > 0 ? CodeBehind.Bases[0] : typeof(Imprint).FullName, CodeBehind);
            // A null or empty template name gives the bare class name Class_.
            CodeType = new CodeTypeDeclaration(ClassNameFor(template.Name));
            CodeType.IsClass = true;
            CodeType.BaseTypes.Add(new CodeTypeReference(ImprintType));
        }

        public CodeBehind CodeBehind { get; private set; }

        /// <summary>The imprint class the generated class derives from.</summary>
        public Type ImprintType { get; private set; }

        public CodeTypeDeclaration CodeType { get; private set; }

        public Stack<VariableName> OutputNameStack
        {
            get { return _outputNameStack; }
        }

        public string OutputName
        {
            get { return _outputNameStack.Peek().OutputName; }
        }

        public Stack<CodeStatementCollection> StatementsStack
        {
            get { return _statementsStack; }
        }

        public CodeStatementCollection Statements
        {
            get { return _statementsStack.Peek(); }
        }

        /// <summary>The character style in force where statements are being added.</summary>
        public CharacterStyle CurrentStyle
        {
            get { return _currentStyle; }
        }

        /// <summary>The style a layout gives its constant text.</summary>
        public CharacterStyle ConstantStyle
        {
            get { return _constantStyle; }
        }

        /// <summary>The style a layout gives its fields.</summary>
        public CharacterStyle FieldStyle
        {
            get { return _fieldStyle; }
        }

        public void Comment(string text)
        {
            Statements.Add(new CodeCommentStatement(text));
        }

        /// <summary>
        /// Writes fixed text straight to the output's base writer (no escaping). In HTML each local picture
        /// (src="file:...") is written as the compiled templates write theirs: checked (OnValidateFile) when
        /// ShouldValidateFile, then through the output, which embeds it; a picture of a template library's
        /// LocalFiles folder is the one the product ships there (Imprint.LocalFile).
        /// </summary>
        public void CompileBaseWriterConstant(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            Match picture = typeof(HtmlTextWriter).IsAssignableFrom(_outputNameStack.Peek().Type)
                ? Regex.Match(text, "(?<=src=\")file:[^\"]*", RegexOptions.IgnoreCase) : Match.Empty;
            if (picture.Success)
            {
                // The text before the picture goes through this same method and holds no picture.
                // The recursive call at the end handles the text after it, so every picture in a
                // text is handled in turn.
                CompileBaseWriterConstant(text.Substring(0, picture.Index));
                // Only the last path segment is captured: ...Template
                // Library\LocalFiles\My%20Logo.png gives My Logo.png after unescaping, and the
                // generated code asks Imprint.LocalFile for it instead of using the stored path.
                Match shipped = Regex.Match(picture.Value, @"Template Library[/\\]LocalFiles[/\\]([^/\\]+)$", RegexOptions.IgnoreCase);
                // GetNextSequence keeps the locals distinct, e.g. uri3 and uri4 for two pictures
                // in one part.
                CodeVariableReferenceExpression uri = new CodeVariableReferenceExpression(string.Format("uri{0}", GetNextSequence()));
                Statements.Add(new CodeVariableDeclarationStatement(typeof(Uri), uri.VariableName, new CodeObjectCreateExpression(typeof(Uri), shipped.Success
                    ? new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(Imprint)), "LocalFile", new CodePrimitiveExpression(Uri.UnescapeDataString(shipped.Groups[1].Value)))
                    : (CodeExpression)new CodePrimitiveExpression(picture.Value))));
                // The check runs at render time in the generated class. It runs only when the Uri
                // built there has the file scheme and the imprint's ShouldValidateFile is true.
                Statements.Add(new CodeConditionStatement(new CodeBinaryOperatorExpression(
                    new CodeBinaryOperatorExpression(new CodePropertyReferenceExpression(uri, "Scheme"), CodeBinaryOperatorType.ValueEquality,
                        new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(Uri)), "UriSchemeFile")),
                    CodeBinaryOperatorType.BooleanAnd, new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "ShouldValidateFile")),
                    new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "OnValidateFile", new CodePropertyReferenceExpression(uri, "LocalPath")))));
                Statements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(OutputName), "Write", uri));
                CompileBaseWriterConstant(text.Substring(picture.Index + picture.Length));
                return;
            }
            // Text without a picture, and each piece around one, goes to BaseWriter and so
            // bypasses escaping.
            Statements.Add(
                new CodeMethodInvokeExpression(
                    new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(OutputName), "BaseWriter"),
                    "Write", new CodePrimitiveExpression(text)));
        }

        public void AddUsedProperty(PropertyInfo property)
        {
            _usedProperties.Add(property);
        }

        /// <summary>A property a component added to the generated class (typeName is the class's name).</summary>
        public void AddUsedProperty(string typeName, string propertyName)
        {
            // Kept as names because the type doesn't exist until compiled; Generate emits typeof
            // by name for these.
            _usedOwnProperties.Add(new KeyValuePair<string, string>(typeName, propertyName));
        }

        /// <summary>Writes fixed text through the output writer, so it is escaped for the format.</summary>
        public void CompileConstant(string text)
        {
            // Null or empty text adds no statement.
            if (string.IsNullOrEmpty(text))
                return;
            Statements.Add(
                new CodeMethodInvokeExpression(
                    new CodeVariableReferenceExpression(OutputName), "Write", new CodePrimitiveExpression(text)));
        }

        /// <summary>
        /// Declares a FragmentStyle local holding the given style's settings and returns its
        /// name, or null when the style sets nothing (then nothing is declared).
        /// </summary>
        public string CompileStyle(CharacterFormatWriter style)
        {
            // A null style counts as one without effect; the caller then writes without Render and
            // Unrender calls.
            if (style == null || !style.HasEffect)
                return null;
            // The pre-increment makes the first name fragmentStyle1.
            string name = string.Format("fragmentStyle{0}", ++_styleSequence);
            CodeVariableReferenceExpression variable = new CodeVariableReferenceExpression(name);
            Statements.Add(new CodeVariableDeclarationStatement(typeof(FragmentStyle), name, new CodeObjectCreateExpression(typeof(FragmentStyle))));
            if (!string.IsNullOrEmpty(style.FontFace))
                Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(variable, "FontFace"), new CodePrimitiveExpression(style.FontFace)));
            if (style.FontSize.HasValue)
                Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(variable, "FontSize"), new CodePrimitiveExpression(style.FontSize.Value)));
            if (style.FontSizeFloat.HasValue)
                Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(variable, "FontSizeFloat"), new CodePrimitiveExpression(style.FontSizeFloat.Value)));
            // Each flag is read by reflection as a bool? property of CharacterFormatWriter; an
            // unset flag adds no assignment, so the new FragmentStyle is left as constructed for
            // it.
            foreach (string flag in new string[] { "Bold", "Italic", "Underline", "SmallCaps" })
            {
                bool? value = (bool?)typeof(CharacterFormatWriter).GetProperty(flag).GetValue(style, null);
                if (value.HasValue)
                    Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(variable, flag), new CodePrimitiveExpression(value.Value)));
            }
            if (!string.IsNullOrEmpty(style.ForegroundColorInfo.Color))
                Statements.Add(new CodeAssignStatement(
                    new CodePropertyReferenceExpression(new CodePropertyReferenceExpression(variable, "ForegroundColorInfo"), "Color"),
                    new CodePrimitiveExpression(style.ForegroundColorInfo.Color)));
            if (!string.IsNullOrEmpty(style.BackgroundColorInfo.Color))
                Statements.Add(new CodeAssignStatement(
                    new CodePropertyReferenceExpression(new CodePropertyReferenceExpression(variable, "BackgroundColorInfo"), "Color"),
                    new CodePrimitiveExpression(style.BackgroundColorInfo.Color)));
            // Unlike the settings above, the three RTF indexes are assigned whatever their value,
            // for every style that has an effect.
            Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(variable, "RtfForegroundColorIndex"), new CodePrimitiveExpression(style.RtfForegroundColorIndex)));
            Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(variable, "RtfBackgroundColorIndex"), new CodePrimitiveExpression(style.RtfBackgroundColorIndex)));
            Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(variable, "RtfFontIndex"), new CodePrimitiveExpression(style.RtfFontIndex)));
            return name;
        }

        /// <summary>
        /// Writes a value in the current style merged with the given one: the style opens,
        /// the value goes through output.Write (escaped) or, as markup, straight to the base
        /// writer, and the style closes.
        /// </summary>
        public void CompileStyledOutput(CodeExpression value, FragmentStyle style, bool treatAsMarkup)
        {
            // The merge happens on CurrentStyle: the given style is pushed to compute the combined
            // settings and popped in finally, so CurrentStyle is left as it was even when
            // CompileStyle throws.
            CurrentStyle.PushStyle(style);
            string styleName;
            try
            {
                styleName = CompileStyle(CurrentStyle.Style);
            }
            finally
            {
                CurrentStyle.PopStyle();
            }
            CodeVariableReferenceExpression output = new CodeVariableReferenceExpression(OutputName);
            // Render and Unrender bracket the write only when the merged style sets something.
            if (styleName != null)
                Statements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(styleName), "Render", output));
            if (treatAsMarkup)
                Statements.Add(new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(output, "BaseWriter"), "Write", value));
            else
                Statements.Add(new CodeMethodInvokeExpression(output, "Write", value));
            if (styleName != null)
                Statements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(styleName), "Unrender", output));
        }

        /// <summary>
        /// Writes a fragment that renders itself: the generated code hands the fragment (kept for
        /// the compiled class) and the output to CompiledFragments.Render with the imprint.
        /// </summary>
        public void CompileRenderedFragment(Fragment fragment)
        {
            // The comment lands in the generated source as a marker before the call.
            Comment(string.Format("{0} renders itself", fragment.GetType().Name));
            // The value Register returns is written into the source as a literal and passed back
            // at render time together with this and the output.
            Statements.Add(new CodeMethodInvokeExpression(
                new CodeTypeReferenceExpression(typeof(CompiledFragments)), "Render",
                new CodeThisReferenceExpression(), new CodeVariableReferenceExpression(OutputName),
                new CodePrimitiveExpression(CompiledFragments.Register(fragment))));
        }

        public int GetNextSequence()
        {
            return ++_sequence;
        }

        /// <summary>"Class_" and the template name, each character that can't stand in a name as "_".</summary>
        public static string ClassNameFor(string templateName)
        {
            // Example: "Quote 2.0" gives Class_Quote_2_0; char.IsLetterOrDigit also keeps
            // non-ASCII letters.
            StringBuilder name = new StringBuilder("Class_");
            foreach (char c in templateName ?? string.Empty)
                name.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            return name.ToString();
        }

        /// <summary>Builds the compile unit of the template's class.</summary>
        public CodeCompileUnit Generate()
        {
            CodeMemberMethod initialize = new CodeMemberMethod();
            initialize.Name = "InitializeMembers";
            initialize.Attributes = MemberAttributes.Override | MemberAttributes.Family;
            // The override calls the base's InitializeMembers. It is added to CodeType before the
            // parts compile, and nothing else is put in it here.
            initialize.Statements.Add(new CodeMethodInvokeExpression(new CodeBaseReferenceExpression(), "InitializeMembers"));
            CodeType.Members.Add(initialize);

            // Parts compile in this order: HTML, RTF, plain text. A null part adds nothing, and
            // each part adds its code through this compiler.
            foreach (PartBase part in new PartBase[] { _template.HtmlPart, _template.RtfPart, _template.PlainTextPart })
            {
                if (part != null)
                    part.Compile(this);
            }

            CodeMemberProperty used = new CodeMemberProperty();
            used.Name = "UsedProperties";
            used.Attributes = MemberAttributes.Override | MemberAttributes.Public;
            used.Type = new CodeTypeReference(typeof(List<PropertyInfo>));
            // The getter starts from the base's list, so the properties the base reports stay
            // listed, and appends one entry per recorded property in the order recorded.
            used.GetStatements.Add(new CodeVariableDeclarationStatement(typeof(List<PropertyInfo>), "properties",
                new CodePropertyReferenceExpression(new CodeBaseReferenceExpression(), "UsedProperties")));
            foreach (PropertyInfo property in _usedProperties)
            {
                // The PropertyInfo can't be a literal, so typeof(DeclaringType).GetProperty(name)
                // is emitted, and the property is looked up again each time the getter runs.
                used.GetStatements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("properties"), "Add",
                    new CodeMethodInvokeExpression(new CodeTypeOfExpression(property.DeclaringType), "GetProperty",
                        new CodePrimitiveExpression(property.Name))));
            }
            foreach (KeyValuePair<string, string> property in _usedOwnProperties)
            {
                // typeof is given a type name string here, resolved when the generated source
                // compiles; with the generated class's own name it refers to the class in the same
                // namespace.
                used.GetStatements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("properties"), "Add",
                    new CodeMethodInvokeExpression(new CodeTypeOfExpression(property.Key), "GetProperty",
                        new CodePrimitiveExpression(property.Value))));
            }
            used.GetStatements.Add(new CodeMethodReturnStatement(new CodeVariableReferenceExpression("properties")));
            CodeType.Members.Add(used);

            CodeNamespace ns = new CodeNamespace(CompiledNamespace);
            ns.Types.Add(CodeType);
            CodeCompileUnit unit = new CodeCompileUnit();
            unit.Namespaces.Add(ns);
            return unit;
        }

        /// <summary>The C# source of the template's class.</summary>
        public string GenerateSource()
        {
            CodeCompileUnit unit = Generate();
            using (StringWriter writer = new StringWriter())
            {
                // Default generator options; Compile feeds this text to the compiler.
                new CSharpCodeProvider().GenerateCodeFromCompileUnit(unit, writer, new CodeGeneratorOptions());
                return writer.ToString();
            }
        }

        /// <summary>Compiles the template's class in memory and returns it.</summary>
        public Type Compile()
        {
            string source = GenerateSource();
            CompilerParameters parameters = new CompilerParameters();
            // No assembly file is written; the class is taken from results.CompiledAssembly.
            parameters.GenerateInMemory = true;
            parameters.GenerateExecutable = false;
            foreach (string reference in GetReferences())
                parameters.ReferencedAssemblies.Add(reference);

            CompilerResults results;
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
                results = provider.CompileAssemblyFromSource(parameters, source);
            // Warnings alone don't stop the compile. With errors, only the error lines go into the
            // exception message, one per line after the heading.
            if (results.Errors.HasErrors)
            {
                StringBuilder message = new StringBuilder(string.Format("The template {0} does not compile:", _template.Name));
                foreach (CompilerError error in results.Errors)
                {
                    if (!error.IsWarning)
                        message.AppendLine().Append(error.ToString());
                }
                throw new InvalidOperationException(message.ToString());
            }
            // With throwOnError true, a missing class throws TypeLoadException instead of
            // returning null.
            return results.CompiledAssembly.GetType(CompiledNamespace + "." + CodeType.Name, true);
        }

        /// <summary>
        /// The framework assemblies, the assembly of the imprint base and those it references, this
        /// assembly and its references, and the code-behind's assemblies, found by file name (any
        /// case) beside this assembly or the program.
        /// </summary>
        private List<string> GetReferences()
        {
            List<string> references = new List<string>();
            // mscorlib is pre-marked so it is never added to the list; names are compared without
            // regard to case.
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "mscorlib" };
            // The imprint's assembly goes first, so its whole reference tree is added before this
            // assembly's.
            AddAssembly(references, ImprintType.Assembly, seen);
            AddAssembly(references, typeof(TemplateCompiler).Assembly, seen);

            Dictionary<string, string> filesByName = GetAssemblyFiles();
            // Code-behind names are looked up by file name with extension, e.g. Foo.dll, while the
            // seen check strips the extension, so Foo.dll is skipped when an assembly named Foo
            // was already added.
            foreach (string name in CodeBehind.ReferencedAssemblies)
            {
                string file;
                if (seen.Contains(Path.GetFileNameWithoutExtension(name)))
                    continue;
                // A name with no file beside the program or this assembly is left out without
                // error.
                if (filesByName.TryGetValue(name, out file) && !references.Contains(file))
                    references.Add(file);
            }
            return references;
        }

        private static void AddAssembly(List<string> references, Assembly assembly, HashSet<string> seen)
        {
            // The name is marked before the other checks, so a dynamic or location-less assembly
            // counts as seen and its references are never walked.
            if (!seen.Add(assembly.GetName().Name) || assembly.IsDynamic || string.IsNullOrEmpty(assembly.Location))
                return;
            references.Add(assembly.Location);
            foreach (AssemblyName referenced in assembly.GetReferencedAssemblies())
            {
                try
                {
                    // Depth-first: each reference's own references are added before the next one
                    // in the list. FileNotFoundException and FileLoadException derive from
                    // IOException and are caught below; other exceptions propagate.
                    AddAssembly(references, Assembly.Load(referenced), seen);
                }
                catch (IOException)
                {
                    // an assembly the base never loads is not needed to compile against it
                }
                catch (BadImageFormatException)
                {
                }
            }
        }

        /// <summary>The assembly files beside the program and beside this assembly, by file name.</summary>
        private static Dictionary<string, string> GetAssemblyFiles()
        {
            Dictionary<string, string> filesByName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // This assembly's folder comes second, so when both folders hold a file of the same
            // name, the one beside this assembly wins. CodeBase is a URI, and Uri.LocalPath turns
            // it into a folder path.
            foreach (string folder in new string[] { AppDomain.CurrentDomain.BaseDirectory, Path.GetDirectoryName(new Uri(typeof(TemplateCompiler).Assembly.CodeBase).LocalPath) })
            {
                // Only the folder itself is searched, not its subfolders.
                foreach (string file in Directory.GetFiles(folder, "*.dll"))
                    filesByName[Path.GetFileName(file)] = file;
            }
            return filesByName;
        }

        /// <summary>A type by full name: loaded already, or in one of the code-behind's assemblies.</summary>
        private static Type FindType(string fullName, CodeBehind codeBehind)
        {
            // Without an assembly-qualified name, Type.GetType looks only in the calling assembly
            // and mscorlib, so the loaded assemblies are searched next, in the order the domain
            // returns them.
            Type type = Type.GetType(fullName);
            if (type != null)
                return type;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName);
                if (type != null)
                    return type;
            }
            if (codeBehind != null)
            {
                Dictionary<string, string> filesByName = GetAssemblyFiles();
                foreach (string name in codeBehind.ReferencedAssemblies)
                {
                    string file;
                    if (filesByName.TryGetValue(name, out file))
                    {
                        // LoadFrom loads the file into the process even when it doesn't hold the
                        // type.
                        type = Assembly.LoadFrom(file).GetType(fullName);
                        if (type != null)
                            return type;
                    }
                }
            }
            throw new TypeLoadException(string.Format("The type {0} is not loaded", fullName));
        }

        internal static Type FindCompiledType(string fullName, CodeBehind codeBehind)
        {
            // The same lookup, opened to the rest of the assembly for finding the compiled class
            // by its name.
            return FindType(fullName, codeBehind);
        }
    }
}
