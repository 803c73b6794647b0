// region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using IconResources = Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons;

// endregion

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI
{
    public class IPBlockListExceptionAddressesEditorPanel : PagePanel<ClassificationProvider>
    {
        #region Constructor

        public IPBlockListExceptionAddressesEditorPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Fields

        private IContainer components;
        private IconLabel headerLabel;
        private IPBlockListExceptionAddressesEditorControl exceptionAddressesEditorControl;

        #endregion

        #region Properties

        /// <summary>
        /// Reads the exception list from the owner, which must be an IPBlockListProviderFilter. Any
        /// other ClassificationProvider makes this cast throw InvalidCastException.
        /// </summary>
        private PPEObjectCollection<IPBlockListExceptionAddress> Exceptions
        {
            get
            {
                return ((IPBlockListProviderFilter)(object)Owner).Exceptions;
            }
        }

        public override string TabCaption
        {
            get
            {
                return "Exceptions";
            }
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                // The tab icon is looked up by the name ExceptionAddress in the icon resources
                // type and wrapped in a second IconHolder.
                return (System.Drawing.Icon)(new IconHolder( new IconHolder( typeof( IconResources ), "ExceptionAddress" ) ));
            }
        }

        #endregion

        /// <summary>
        /// The page's owner is the exceptions collection itself, not the provider that holds it.
        /// </summary>
        public override PPEObject PanelOwner
        {
            get
            {
                return Exceptions;
            }
        }

        /// <summary>
        /// Sets the header icon and the captions the list editor shows when adding or editing an
        /// address.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            headerLabel.Image = IconLibrary.ToSmallBitmap(IconResources.ExceptionAddress);
            exceptionAddressesEditorControl.AddNewCaption = "Add new address";
            exceptionAddressesEditorControl.EditCaption = "Edit address";
            exceptionAddressesEditorControl.ValueEditorLabel = "Do not block messages to the addresses:";
        }

        /// <summary>
        /// Hands the current exceptions collection to the list editor on every load, so a reload
        /// shows the owner's list as it stands. No ConfigurationFromUI override writes anything
        /// back here.
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            exceptionAddressesEditorControl.Collection = Exceptions;
        }

        #region Methods

        /// <summary>
        /// Disposes the components container if present, then lets the base dispose the rest.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            headerLabel = new IconLabel();
            exceptionAddressesEditorControl = new IPBlockListExceptionAddressesEditorControl();
            SuspendLayout();
            // 
            // headerLabel
            // 
            headerLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            headerLabel.Location = new Point( 3, 3 );
            headerLabel.Name = "headerLabel";
            headerLabel.Padding = new Padding( 20, 0, 0, 0 );
            headerLabel.Size = new Size( 482, 18 );
            headerLabel.TabIndex = 7;
            headerLabel.Text = "Exception recipients";
            // 
            // exceptionAddressesEditorControl
            // 
            exceptionAddressesEditorControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            exceptionAddressesEditorControl.Location = new Point( 32, 27 );
            exceptionAddressesEditorControl.Name = "exceptionAddressesEditorControl";
            exceptionAddressesEditorControl.Size = new Size( 432, 415 );
            exceptionAddressesEditorControl.TabIndex = 8;
            // 
            // IPBlockListExceptionAddressesEditorPanel
            // 
            AutoScaleDimensions = new SizeF( 6F, 13F );
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add( exceptionAddressesEditorControl );
            Controls.Add( headerLabel );
            Name = "IPBlockListExceptionAddressesEditorPanel";
            Size = new Size( 488, 464 );
            ResumeLayout( false );
        }

        #endregion
    }
}
