using System;
using System.Xml.Serialization;
using Melmeto.Connectors.OutlookSettings.Signatures;

namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// Signature options exist so that multiple versions of the Signature data (different operations
    /// performed on the same data due to different policy  options) can be applied to the same user's 
    /// settings.
    /// </summary>
    [Serializable]
    public class SignatureOptions : ICloneable
    {
        private bool _readonly;
        private bool _defaultCompose;
        private bool _defaultReply;
        private bool _defaultOWA;
        private bool _includeUrlImages;
        private bool _includeFilenameImages ;
        private bool _deployToOutlook;
        private bool _deployToOWA;
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Mark signature as Read-only
        /// </summary>
        public bool ReadOnly
        {
            get { return _readonly; }
            set { _readonly = value; }
        }

        /// <summary>
        /// Compose
        /// </summary>
        public bool DefaultCompose
        {
            get { return _defaultCompose; }
            set { _defaultCompose = value; }
        }

        /// <summary>
        /// Outlook
        /// </summary>
        public bool DeployToOutlook
        {
            get { return _deployToOutlook; }
            set { _deployToOutlook = value; }
        }

        /// <summary>
        /// Outlook Web Access
        /// </summary>
        public bool DeployToOWA
        {
            get { return _deployToOWA; }
            set { _deployToOWA = value; }
        }

        /// <summary>
        /// Replies and Forwards
        /// </summary>
        public bool DefaultReply
        {
            get { return _defaultReply; }
            set { _defaultReply = value; }
        }

        /// <summary>
        /// OWA
        /// </summary>
        public bool DefaultOWA
        {
            get { return _defaultOWA; }
            set { _defaultOWA = value; }
        }

        /// <summary>
        /// Include images specified by an arbitrary URL.
        /// </summary>
        public bool IncludeUrlImages
        {
            get { return _includeUrlImages; }
            set { _includeUrlImages = value; }
        }

        /// <summary>
        /// Include local images stored on the server or SAN.
        /// </summary>
        public bool IncludeFilenameImages
        {
            get { return _includeFilenameImages;  }
            set { _includeFilenameImages = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureOptions"/> class.
        /// </summary>
        public SignatureOptions()
        {
            // The parameterless constructor takes the defaults of a fresh Options: local images
            // attached, remote images unchanged, Outlook deployment only, default for both new
            // messages and replies, and not read-only.
            LoadOptions(new Signatures.Options());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureOptions"/> class.
        /// </summary>
        /// <param name="options">The options.</param>
        public SignatureOptions(Signatures.Options options)
        {
            // A null options argument falls back to the same defaults as the parameterless
            // constructor, so every flag is always set.
            if (options != null)
                LoadOptions(options);
            else
                LoadOptions(new Signatures.Options());
        }

        /// <summary>
        /// Loads the options.
        /// </summary>
        /// <param name="options">The options.</param>
        private void LoadOptions(Signatures.Options options)
        {
            // Each image flag is true only for ImageActionMode.Attach; any other mode, DoNotChange
            // included, leaves it false.
            this.IncludeFilenameImages = (options.LocalImageAction == ImageActionMode.Attach);
            this.IncludeUrlImages = (options.RemoteImageAction == ImageActionMode.Attach);
            // The signature and deployment modes are flag sets, so one Options value can set
            // several booleans at once. For example, NewMessages | RepliesAndForwards sets both
            // DefaultCompose and DefaultReply.
            this.DefaultCompose = ((options.DefaultSignatureMode & DefaultSignatureMode.NewMessages) == DefaultSignatureMode.NewMessages);
            this.DefaultOWA = ((options.DefaultSignatureMode & DefaultSignatureMode.OWA) == DefaultSignatureMode.OWA);
            this.DefaultReply = ((options.DefaultSignatureMode & DefaultSignatureMode.RepliesAndForwards) == DefaultSignatureMode.RepliesAndForwards);
            // A DeploymentMode that carries both the Outlook and OWA bits sets both
            // DeployToOutlook and DeployToOWA.
            this.DeployToOutlook = ((options.DeploymentMode & Signatures.DeploymentMode.Outlook) == Signatures.DeploymentMode.Outlook);
            this.DeployToOWA = ((options.DeploymentMode & Signatures.DeploymentMode.OWA) == Signatures.DeploymentMode.OWA);
            this.ReadOnly = options.MarkSignatureReadOnly;
        }




        #region ICloneable Members

        /// <summary>
        /// Deep copy object
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // This starts from a default instance, so every field must be copied over explicitly.
            // A field added to the class but left out here falls back to its default in the copy.
            SignatureOptions clonedOptions = new SignatureOptions();
            clonedOptions.DefaultCompose = this.DefaultCompose;
            clonedOptions.DefaultOWA = this.DefaultOWA;
            clonedOptions.DefaultReply = this.DefaultReply;
            clonedOptions.DeployToOutlook = this.DeployToOutlook;
            clonedOptions.DeployToOWA = this.DeployToOWA;
            clonedOptions.IncludeFilenameImages = this.IncludeFilenameImages;
            clonedOptions.IncludeUrlImages = this.IncludeUrlImages;
            // Name is not set by LoadOptions, so this copy is the only way the clone gets it.
            clonedOptions.Name = this.Name;
            clonedOptions.ReadOnly = this.ReadOnly;

            return clonedOptions;
        }

        #endregion
    }
}
