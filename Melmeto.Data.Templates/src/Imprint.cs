using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// One rendering of a template: the class a template compiles to derives from this (through
    /// the base named in its code-behind) and writes the whole document in its Render methods.
    /// </summary>
    public abstract class Imprint : IFormatWriter, IDisposable
    {
        private DateTime _now = DateTime.Now;
        private Template _template;

        /// <summary>Raised for each local file a rendered template refers to.</summary>
        public event EventHandler<ValidateFileArgs> ValidateFile;

        /// <summary>Raised for each local folder a rendered template refers to.</summary>
        public event EventHandler<ValidateFolderArgs> ValidateFolder;

        protected Imprint()
        {
            InitializeMembers();
        }

        /// <summary>The time stamp the template writes; set by the caller for one run.</summary>
        [FragmentType(typeof(FormatableDateFragment))]
        public virtual DateTime Now
        {
            get { return _now; }
            set { _now = value; }
        }

        /// <summary>A random number, fixed for this imprint (rotating content picks by it).</summary>
        public int Random { get; set; } = new Random().Next();

        /// <summary>True when local files written into the output are to be reported (OnValidateFile).</summary>
        public bool ShouldValidateFile
        {
            get { return ValidateFile != null; }
        }

        protected virtual void OnValidateFile(string path)
        {
            ValidateFile?.Invoke(this, new ValidateFileArgs(path));
        }

        /// <summary>
        /// A picture a shipped template shows: the product ships it in "Template Library\LocalFiles" beside its
        /// assemblies, as it ships the templates' packages.
        /// </summary>
        protected static string LocalFile(string name)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(Imprint).Assembly.Location), "Template Library", "LocalFiles", name);
        }

        protected virtual void OnValidateFolder(string folder)
        {
            ValidateFolder?.Invoke(this, new ValidateFolderArgs(folder));
        }

        /// <summary>The properties the template reads; each compiled template adds its own.</summary>
        public virtual List<PropertyInfo> UsedProperties
        {
            get { return new List<PropertyInfo>(); }
        }

        /// <summary>Lets the compiled template set its members after creation.</summary>
        protected virtual void InitializeMembers()
        {
        }

        public virtual Template Template
        {
            get { return _template; }
            set { _template = value; }
        }

        public virtual bool PreviewMode
        {
            set { }
        }

        public virtual string PreviewMimeType
        {
            set { }
        }

        // The template's compiled class overrides these; the base writes nothing.
        public virtual void Render(HtmlTextWriter output)
        {
        }

        public virtual void Render(RtfTextWriter output)
        {
        }

        public virtual void Render(PlainTextWriter output)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public class ValidateFileArgs : EventArgs
    {
        public ValidateFileArgs(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; private set; }
    }

    public class ValidateFolderArgs : EventArgs
    {
        public ValidateFolderArgs(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; private set; }
    }
}
