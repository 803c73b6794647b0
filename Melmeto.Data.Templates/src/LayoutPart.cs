/*
 * Wraps a StructuredLayout as a template part that has no markup of its own and is rendered by
 * generated code. Whenever a layout is attached, its Part is pointed back at this instance and a
 * part-changed notification is raised. At compile time the same layout is compiled three times,
 * once per output writer type, each time into its own public Render method on the compiler's
 * generated type. The compiler's output-name and statement stacks are pushed before each pass and
 * popped after it. Comparison, corporate asset import and post-XML-serialization work are all
 * forwarded to the layout.
 */
using System;
using System.Linq;
using System.CodeDom;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Properties;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Represents a part of a template generated from a structural layout.
    /// The rendering code for this is dynamically generated code.
    /// </summary>
    [Serializable]
    public class LayoutPart : PartBase, IComparable<LayoutPart>, ICanHandleCorporateAssets, IHandlePostXmlSerialize
    {
        /// <summary>
        /// Back-linked: every layout assigned here has its Part set to the owning LayoutPart.
        /// </summary>
        StructuredLayout _layout;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutPart"/> class.
        /// </summary>
        public LayoutPart()
        {
            // Parts are enabled by default, and Layout stays null until one is assigned.
            Enabled = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutPart"/> class
        /// by cloning another.
        /// </summary>
        /// <param name="other">The other LayoutPart.</param>
        public LayoutPart(LayoutPart other)
        {
            // The layout is cloned rather than shared, so editing the copy leaves the source
            // part's layout untouched.
            this.Layout = other.Layout.Clone() as StructuredLayout;
            this.Layout.Part = this;
            this.Designer = other.Designer;
            this.Enabled = other.Enabled;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutPart"/> class.
        /// </summary>
        /// <param name="layout">The layout.</param>
        public LayoutPart(StructuredLayout layout)
        {
            // Takes the designer from the layout's current owner before the Layout setter
            // re-points Part at this instance. Reversing these two lines would read this new
            // part's own Designer instead of the original owner's.
            this.Designer = layout.Part.Designer;
            this.Layout = layout;
            this.Layout.Part = this;
            this.Enabled = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LayoutPart"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the layout.
        /// </summary>
        /// <value>The layout.</value>
        public StructuredLayout Layout
        {
            get 
            { 
                return _layout; 
            }
            set
            {
                // The value must not be null, because its Part is assigned straight away.
                // FirePartChanged is raised even when the same layout is assigned again.
                _layout = value;
                _layout.Part = this;
                FirePartChanged();
            }
        }

        #endregion

        #region Compile-time support

        /// <summary>
        /// Generates one public, non-virtual method named Render whose single parameter has the
        /// given writer type. The layout's statements are compiled into that method's body,
        /// followed by an assignment that sets DocumentComplete to true on the output parameter.
        /// The method is added to compiler.CodeType only if Layout.Compile returns normally. If it
        /// throws, the finally blocks still unwind both stacks.
        /// </summary>
        private void CompileForFormat(TemplateCompiler compiler, Type typeToCompile)
        {
            // Create the Render operator expression
            compiler.OutputNameStack.Push(new TemplateCompiler.VariableName(typeToCompile, "output"));
            // The variable pushed here is in place when compiler.OutputName is read for the
            // parameter declaration below. The matching pop in the finally block keeps the stack
            // balanced for the next format.
            try
            {
                CodeMemberMethod render = new CodeMemberMethod();
                render.Name = "Render";
                render.Attributes = MemberAttributes.Final | MemberAttributes.Public;
                // The empty comment lines frame the text in the generated source.
                render.Comments.Add(new CodeCommentStatement(string.Empty));
                render.Comments.Add(new CodeCommentStatement("Render layout object"));
                render.Comments.Add(new CodeCommentStatement(string.Empty));
                render.Parameters.Add(new CodeParameterDeclarationExpression(new CodeTypeReference(typeToCompile), compiler.OutputName));

                // Add the Render operator expression to the stream
                compiler.StatementsStack.Push(render.Statements);
                try
                {
                    // Compile the design into the Render expression
                    Layout.Compile(compiler);

                    // Mark document as complete so nothing more is appended to it
                    compiler.Statements.Add(
                        new CodeAssignStatement(
                            new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(compiler.OutputName), "DocumentComplete"),
                            new CodePrimitiveExpression(true)
                            )
                        );
                }
                finally
                {
                    // Permit statements to be added to types statements
                    compiler.StatementsStack.Pop();
                }
                compiler.CodeType.Members.Add(render);
            }
            finally
            {
                compiler.OutputNameStack.Pop();
            }
        }


        /// <summary>
        /// Compiles itself into the compiler.
        /// </summary>
        /// <param name="compiler">The compiler.</param>
        internal override void Compile(TemplateCompiler compiler)
        {
            // Called once per writer type, giving three Render overloads that differ only in
            // parameter type. Each call leaves the compiler's stacks as it found them.
            CompileForFormat(compiler, typeof(HtmlTextWriter));
            CompileForFormat(compiler, typeof(RtfTextWriter));
            CompileForFormat(compiler, typeof(PlainTextWriter));
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets or sets the markup.
        /// </summary>
        /// <value>The markup.</value>
        [XmlIgnore]
        public override string Markup
        {
            // A layout part has no markup text: reads always yield an empty string and assignments
            // are discarded, which matches the property's exclusion from XML.
            get 
            {
                return string.Empty;
            }
            set
            {
                // disregard
            }
        }

        /// <summary>
        /// Gets the type of the MIME.
        /// </summary>
        /// <value>The type of the MIME.</value>
        public override string MimeType
        {
            // A fixed MIME type that identifies layout-based parts as distinct from markup parts.
            get { return "text/layout"; }
        }

        /// <summary>
        /// Creates a new <see cref="T:System.Object"></see> that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new <see cref="T:System.Object"></see> that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            return new LayoutPart(this);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance precedes obj in the sort order. Zero This instance occurs in the same position in the sort order as obj. Greater than zero This instance follows obj in the sort order.
        /// </returns>
        public override int CompareTo(object obj)
        {
            // An argument that is not a LayoutPart becomes null, which the typed overload orders
            // after this part.
            return CompareTo(obj as LayoutPart);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">A LayoutPart to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance precedes obj in the sort order. Zero This instance occurs in the same position in the sort order as obj. Greater than zero This instance follows obj in the sort order.
        /// </returns>
        public int CompareTo(LayoutPart other)
        {
            // A null other sorts after this part (-1). Otherwise the order is whatever
            // StructuredLayout.CompareTo decides.
            if (other == null) 
                return -1;
            return this.Layout.CompareTo(other.Layout);
        }

        #endregion

        #region ICanHandleCorporateAssets Members

        /// <summary>
        /// Imports the assets.
        /// </summary>
        /// <param name="theAssets">The assets.</param>
        public void ImportAssets(CorporateAssets theAssets)
        {
            // The layout applies the assets, and the part then reports the change itself.
            Layout.ImportAssets(theAssets);
            FirePartChanged();
        }
        #endregion

        /// <summary>
        /// Forwards post-deserialization work to the layout, so Layout must already be set.
        /// </summary>
        public void PostXmlSerialize()
        {
            Layout.PostXmlSerialize();
        }

    }
    
}
