/*
 * Holds a file name relative to a Windows special folder and resolves it to a full path whenever
 * FileName is read.
 */
using System;
using System.IO;

namespace Melmeto.PolicyProcessingEngine
{
    public class PPESpecialFileHolder : PPEFileHolder
    {
        #region Private properties

        /// <summary>
        /// Chosen at construction; the parameterless constructor leaves it at the enum's default
        /// value.
        /// </summary>
        Environment.SpecialFolder SpecialFolder
        {
            get;
            set;
        }

        #endregion //Private properties

        #region Lifecycle

        public PPESpecialFileHolder()
        {
        }

        /// <summary>
        /// With an empty file name, Path.Combine returns the special folder path itself.
        /// </summary>
        public PPESpecialFileHolder(string name, Environment.SpecialFolder specialFolder)
            : this(name, string.Empty, specialFolder)
        {
        }

        public PPESpecialFileHolder(string name, string fileName, Environment.SpecialFolder specialFolder)
            : base(name, fileName)
        {
            SpecialFolder = specialFolder;
        }

        #endregion //Lifecycle

        #region PPEFileHolder members

        public override string FileName
        {
            get
            {
                // The stored value stays relative; only the getter prefixes the folder path, so
                // reading FileName and then assigning it back stores the full path.
                string fileName = base.FileName;
                return Path.Combine(Environment.GetFolderPath(SpecialFolder), fileName);
            }
            set
            {
                base.FileName = value;
            }
        }

        public override object Clone()
        {
            // Passes the stored relative name rather than FileName, so the clone keeps the
            // relative name instead of a resolved full path.
            return new PPESpecialFileHolder(Name, base.FileName, SpecialFolder);
        }

        public override bool Universal
        {
            get { return true; }
        }

        #endregion //PPEFileHolder members
    }
}
