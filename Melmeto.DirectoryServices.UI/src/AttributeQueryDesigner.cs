/*
 * Builds a WinForms panel that pairs a "Start with" choice of no one or everyone with an
 * AttributeQueryBuilder grid, plus the types that describe directory attributes and query
 * operators. When the builder reports that its first row's sense changed, the handler sets
 * StartWith, which moves the combo selection. That selection change then raises StartWithChange
 * with the mapped value. Both directions of that mapping depend on the combo's item order.
 * AttributeQueryProperty resolves an attribute name against the current Active Directory schema to
 * get its common name and syntax, and AttributeQueryPropertyList builds one such property per
 * standard attribute name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.DirectoryServices.UI;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

namespace Melmeto.DirectoryServices.UI
{
    /// <summary>
    /// Hosts the start-set combo above a one-pixel separator and the builder grid, and exposes the
    /// builder through Builder and the start set through StartWith.
    /// </summary>
    public class AttributeQueryControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Label lblStartWith;
        private ComboBoxEx cbStartWith;
        /// <summary>
        /// A panel sized 519 by 1 pixels that is drawn as a horizontal rule between the combo and
        /// the grid.
        /// </summary>
        private MelmetoPanel line;
        private AttributeQueryBuilder attributeQueryBuilder;
        /// <summary>
        /// Raised only from the combo's selection-change handler, so selections made by the
        /// StartWith setter reach subscribers just as user picks do.
        /// </summary>
        public event StartWithChangeHandler StartWithChange;
        #region Constructor

        public AttributeQueryControl()
        {
            InitializeComponent();
            // Index 0 is "No one". No handler can be attached yet, so the change handler raises
            // nothing here.
            cbStartWith.SelectedIndex = 0;
            // Set after InitializeComponent, because the designer code assigns Owner = null.
            attributeQueryBuilder.Owner = this;
            // Keeps the combo in line with the grid: a first row with sense Add forces index 0,
            // and one with Remove forces index 1.
            attributeQueryBuilder.FirstRowSenseChange += new AttributeQueryBuilder.FirstRowSenseChangeEventHandler(attributeQueryBuilder_FirstRowSenseChange);
            // The builder auto-sizes as rows are added, so the panel must scroll once it outgrows
            // its size.
            this.AutoScroll = true;
        }

        /// <summary>
        /// A first row that adds people only makes sense starting from no one, and a first row that
        /// removes people only makes sense starting from everyone. Setting StartWith changes the
        /// combo selection, which raises StartWithChange if anything is subscribed.
        /// </summary>
        private void attributeQueryBuilder_FirstRowSenseChange(object sender,
            AttributeQueryBuilderRowSenseChangeEventArgs args)
        {
            // Any other sense value leaves the current selection alone.
            if (args.Sense == Sense.Add)
            {
                StartWith = StartWith.Noone;
            }
            else if (args.Sense == Sense.Remove)
            {
                StartWith = StartWith.Everyone;
            }
        }

        private void cbStartWith_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Checked first so that no mapping or event arguments are built when nobody listens.
            if (StartWithChange != null)
            {
                StartWith startWith = StartWith.Noone;
                // The mapping depends on the item order "No one", "Everyone" in
                // InitializeComponent. Any index other than 1, including -1 for no selection,
                // counts as Noone.
                if (cbStartWith.SelectedIndex == 1)
                {
                    startWith = StartWith.Everyone;
                }
                StartWithChange(this, new StartWithChangeEventArgs(startWith));
            }
        }

        /// <summary>
        /// Reads and writes the combo's selection rather than a field, so the combo is the single
        /// store of this value. For example, SelectedIndex -1 reads back as Noone, the same as
        /// index 0.
        /// </summary>
        public StartWith StartWith
        {
            get
            {
                StartWith startWith = StartWith.Noone;
                if (cbStartWith.SelectedIndex == 1)
                {
                    startWith = StartWith.Everyone;
                }
                return startWith;
            }
            set
            {
                // Any value other than these two leaves the selection unchanged.
                switch (value)
                {
                    case StartWith.Noone:
                        cbStartWith.SelectedIndex = 0;
                        break;
                    case StartWith.Everyone:
                        cbStartWith.SelectedIndex = 1;
                        break;
                }
            }
        }

        private void cbStartWith_Enter(object sender, EventArgs e)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the same builder instance that is shown in this control, so callers edit the
        /// live rows directly.
        /// </summary>
        public AttributeQueryBuilder Builder
        {
            get { return attributeQueryBuilder; }
        }

        #endregion
        #region Overrides
        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base class
        /// release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #endregion

       

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblStartWith = new System.Windows.Forms.Label();
            this.cbStartWith = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
            this.line = new Melmeto.Common.UI.MelmetoPanel();
            this.attributeQueryBuilder = new Melmeto.DirectoryServices.UI.AttributeQueryBuilder();
            this.SuspendLayout();
            // 
            // lblStartWith
            // 
            this.lblStartWith.AutoSize = true;
            this.lblStartWith.Location = new System.Drawing.Point(6, 9);
            this.lblStartWith.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblStartWith.Name = "lblStartWith";
            this.lblStartWith.Size = new System.Drawing.Size(54, 13);
            this.lblStartWith.TabIndex = 0;
            this.lblStartWith.Text = "Start with:";
            // 
            // cbStartWith
            // 
            this.cbStartWith.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStartWith.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.cbStartWith.FormattingEnabled = true;
            this.cbStartWith.DrawMode = DrawMode.OwnerDrawFixed;
            this.cbStartWith.Items.AddRange(new object[] {
            "No one",
            "Everyone"});
            this.cbStartWith.Location = new System.Drawing.Point(59, 6);
            this.cbStartWith.Name = "cbStartWith";
            this.cbStartWith.Size = new System.Drawing.Size(108, 21);
            this.cbStartWith.TabIndex = 1;
            this.cbStartWith.SelectedIndexChanged += new System.EventHandler(this.cbStartWith_SelectedIndexChanged);
            this.cbStartWith.Enter += new System.EventHandler(this.cbStartWith_Enter);
            // 
            // line
            // 
            this.line.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.line.Location = new System.Drawing.Point(9, 34);
            this.line.Name = "line";
            this.line.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.line.Size = new System.Drawing.Size(519, 1);
            this.line.TabIndex = 3;
            // 
            // attributeQueryBuilder
            // 
            this.attributeQueryBuilder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.attributeQueryBuilder.AutoSize = true;
            this.attributeQueryBuilder.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.attributeQueryBuilder.ColumnCount = 7;
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.attributeQueryBuilder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.attributeQueryBuilder.Location = new System.Drawing.Point(8, 41);
            this.attributeQueryBuilder.Name = "attributeQueryBuilder";
            this.attributeQueryBuilder.Owner = null;
            this.attributeQueryBuilder.RowCount = 1;
            this.attributeQueryBuilder.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.attributeQueryBuilder.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.attributeQueryBuilder.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.attributeQueryBuilder.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.attributeQueryBuilder.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.attributeQueryBuilder.Size = new System.Drawing.Size(520, 43);
            this.attributeQueryBuilder.TabIndex = 0;
            // 
            // AttributeQueryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.attributeQueryBuilder);
            this.Controls.Add(this.cbStartWith);
            this.Controls.Add(this.line);
            this.Controls.Add(this.lblStartWith);
            this.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.Name = "AttributeQueryControl";
            this.Size = new System.Drawing.Size(537, 373);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Nested in the control, so subscribers refer to it as
        /// AttributeQueryControl.StartWithChangeHandler.
        /// </summary>
        public delegate void StartWithChangeHandler(object sender, StartWithChangeEventArgs args);
    }

    /// <summary>
    /// Immutable after construction, and the internal constructor lets only this assembly create
    /// instances.
    /// </summary>
    public class StartWithChangeEventArgs : EventArgs
    {
        private readonly StartWith _startWith;

        internal StartWithChangeEventArgs(StartWith startWith)
        {
            _startWith = startWith;
        }

        public StartWith StartWith
        {
            get { return _startWith; }
        }
    }

    /// <summary>
    /// Pairs the text shown to the user with the LDAP specification text for one comparison
    /// operator.
    /// </summary>
    class AttributeQueryOperator
    {
        private string _label;
        private string _LDAPSpecification;

        /// <summary>
        /// The label is what list controls display for this operator.
        /// </summary>
        public override string ToString()
        {
            return Label;
        }

        /// <summary>
        /// Binary by default. AttributeQueryUnaryOperator is the only override shown.
        /// </summary>
        internal virtual bool IsUnary
        {
            get { return false; }
        }

        /// <summary>
        /// Assigns through the public setters, so both values can be replaced later.
        /// </summary>
        internal AttributeQueryOperator(string label, string ldapSpecification)
        {
            Label = label;
            LDAPSpecification = ldapSpecification;
        }

        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                _label = value;
            }
        }

        public string LDAPSpecification
        {
            get
            {
                return _LDAPSpecification;
            }
            set
            {
                _LDAPSpecification = value;
            }
        }
    }

    /// <summary>
    /// Describes one directory attribute by its LDAP name, its schema common name and its schema
    /// syntax. Both name-taking constructors lower the LDAP name.
    /// </summary>
    public class AttributeQueryProperty
    {
        private string _propertyName;
        private string _propertyCommonName;
        private ActiveDirectorySyntax _syntax;

        /// <summary>
        /// Leaves every field null until the properties are assigned.
        /// </summary>
        public AttributeQueryProperty()
        {
        }

        public AttributeQueryProperty(string propertyName)
        {
            // Lowered so the lowercase switch labels in ToString and Filter match. Each call reads
            // the current directory schema, so it needs a reachable domain.
            _propertyName = propertyName.ToLower();
            try
            {
                // Only NotImplementedException is caught, so a missing attribute or an unreachable
                // domain surfaces as an exception from this constructor.
                ActiveDirectorySchemaProperty prop = ActiveDirectorySchema
                    .GetCurrentSchema().FindProperty(_propertyName);
                _propertyCommonName = prop.CommonName;
                _syntax = prop.Syntax;
            }
            catch (NotImplementedException)
            {
                // Mono has no Active Directory schema classes: the LDAP name stands for the
                // common name (the syntax is not read by the builder).
                _propertyCommonName = _propertyName;
            }
        }

        /// <summary>
        /// Takes the values from an already-fetched schema property, so no schema query is made
        /// here. The name is lowered the same way as in the string constructor.
        /// </summary>
        public AttributeQueryProperty(ActiveDirectorySchemaProperty property)
        {
            _propertyCommonName = property.CommonName;
            _propertyName = property.Name.ToLower();
            _syntax = property.Syntax;
        }

        /// <summary>
        /// PropertyName is compared as stored. A mixed-case name assigned through the setter falls
        /// through to the default.
        /// </summary>
        public override string ToString()
        {
            // special case for some properties with "funny" ldap specs
            switch (PropertyName)
            {
                // For example, an object built from "givenName" is stored as "givenname" and
                // displays as "Given Name".
                case "sn":
                    return "Surname";
                case "givenname":
                    return "Given Name";
                case "distinguishedname":
                    return "Distinguished Name";
                case "homemdb":
                    return "Home MDB";
                case "memberof":
                    return "Member Of";
                case "mail":
                    return "Primary Mail Address";
                case "proxyaddresses":
                    return "Proxy Addresses";
                case "displayname":
                    return "Display Name";
                case "msexchhomeservername":
                    return "Home Exchange Server";
                case "department":
                    return "Department";
                case "c":
                    return "Country";
                case "manager":
                    return "Manager";
                case "directreports":
                    return "Reports";
                case "company":
                    return "Company";
                case "ou":
                    return "Organizational Unit";
                case "objectcategory":
                    return "Object Category";
                case "objectclass":
                    return "Object Class";
                case "cn":
                    return "Common Name";
                case "userprincipalname":
                    return "User Principal Name";
                // Attributes without a case show their stored name, so "title" would display as
                // "title". A null name returns null, because a null string switches to default.
                default:
                    return PropertyName;
            }
        }

        /// <summary>
        /// This is the LDAP filter for objects offered as values for this attribute. Link
        /// attributes narrow it to people or groups. Every other attribute accepts any object with
        /// a distinguished name.
        /// </summary>
        public string Filter
        {
            get
            {
                // Lowered again because the setter stores names unchanged. A null name, as left by
                // the parameterless constructor, throws here.
                string propName = PropertyName.ToLower();
                // For example, a name set to "Manager" through the setter still matches here and
                // offers only organizational persons. "ou" offers any object that has an ou value.
                switch (propName)
                {
                    case "ou":
                        return "(ou=*)";
                    case "directreports":
                        return "(objectclass=organizationalperson)";
                    case "manager":
                        return "(objectclass=organizationalperson)";
                    case "memberof":
                        return "(objectclass=group)";
                    default:
                        return "(distinguishedname=*)";
                }
            }
        }

        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
            set
            {
                _propertyName = value;
            }
        }

        public string PropertyCommonName
        {
            get
            {
                return _propertyCommonName;
            }
            set
            {
                _propertyCommonName = value;
            }
        }

        public ActiveDirectorySyntax Syntax
        {
            get
            {
                return _syntax;
            }
            set
            {
                _syntax = value;
            }
        }

        /// <summary>
        /// The .NET type of the attribute's values by its syntax: flags, numbers, times and binary
        /// values as such, everything else as text.
        /// </summary>
        public Type GetBuiltInType()
        {
            // For example, Enumeration maps to int and Sid maps to byte[]. Any syntax not listed,
            // such as distinguished names, is treated as string.
            switch (_syntax)
            {
                case ActiveDirectorySyntax.Bool:
                    return typeof(bool);
                case ActiveDirectorySyntax.Int:
                case ActiveDirectorySyntax.Enumeration:
                    return typeof(int);
                case ActiveDirectorySyntax.Int64:
                    return typeof(long);
                case ActiveDirectorySyntax.GeneralizedTime:
                case ActiveDirectorySyntax.UtcTime:
                    return typeof(DateTime);
                case ActiveDirectorySyntax.OctetString:
                case ActiveDirectorySyntax.Sid:
                case ActiveDirectorySyntax.SecurityDescriptor:
                    return typeof(byte[]);
                default:
                    return typeof(string);
            }
        }
    }

    /// <summary>
    /// Builds the fixed set of attributes offered for querying, each resolved against the schema
    /// when the list is built.
    /// </summary>
    class AttributeQueryPropertyList
    {
        /// <summary>
        /// Created with the instance, so Properties is never null even when the list is empty.
        /// </summary>
        private List<AttributeQueryProperty> _properties = new List<AttributeQueryProperty>();
        /// <summary>
        /// Performs one schema lookup per standard attribute. If any lookup throws, no list is
        /// built.
        /// </summary>
        internal AttributeQueryPropertyList()
        {
            // Entries keep the order of _standardAttributes, so "sn" is always first and
            // "userPrincipalName" last.
            foreach (string stdAttribute in _standardAttributes)
            {
                this.Properties.Add(new AttributeQueryProperty(stdAttribute));
            }
        }

        /// <summary>
        /// These are mixed case but are lowered on construction. An entry without a case in
        /// ToString shows its raw lowered name.
        /// </summary>
        private static string[] _standardAttributes = new string[]{
            "sn",
            "givenName",
            "distinguishedName",
            "homeMDB",
            "memberOf",
            "mail",
            "proxyAddresses",
            "displayName",
            "msExchHomeServerName",
            "department",
            "c",
            "manager",
            "directReports",
            "company",
            "objectCategory",
            "objectClass",
            "cn",
            "userPrincipalName"
        };

        /// <summary>
        /// Returns the live list rather than a copy, so entries added or removed by a caller are
        /// seen by every later reader.
        /// </summary>
        internal List<AttributeQueryProperty> Properties
        {
            get { return _properties; }
        }
    }

    /// <summary>
    /// Keeps the label and LDAP specification exactly as the base class does. It differs only in
    /// reporting IsUnary as true.
    /// </summary>
    class AttributeQueryUnaryOperator : AttributeQueryOperator
    {
        internal AttributeQueryUnaryOperator(string label, string ldapSpecification)
            : base(label, ldapSpecification)
        {

        }
        internal override bool IsUnary
        {
            get
            {
                return true;
            }
        }
    }
}
