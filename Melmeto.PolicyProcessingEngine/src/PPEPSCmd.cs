using Melmeto.DirectoryServices;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// This class represents the simplest resource representation: command name and 
    /// parameters.
    /// </summary>
    public class PPEPSCmd
    {
        /// <summary>
        /// Each read returns a new instance with an empty name and no parameters.
        /// </summary>
        public static PPEPSCmd DoNothing
        {
            get
            {
                return new PPEPSCmdDoNothing();
            }
        }

        #region Contructors

        /// <summary>
        /// Instantiates the PPEPSCmd class, sets the command name and the parameters
        /// </summary>
        /// <param name="name">Command name</param>
        /// <param name="parameters">Array of parameter names</param>
        public PPEPSCmd(string name, params string[] parameters)
        {
            // The array is kept as given, not copied.
            this.Name = name;
            this.Parameters = parameters;
        }

        /// <summary>
        /// Instantiates the PPEPSCmd class, sets the command name without setting the parameters
        /// </summary>
        /// <param name="name">Command name</param>
        public PPEPSCmd(string name)
        {
            this.Name = name;
            this.Parameters = null;
        }

        #endregion Constructors

        public string Name { get; private set; }
        public string[] Parameters { get; private set; }
    }

    /// <summary>
    /// Marker command with an empty name and null parameters.
    /// </summary>
    internal class PPEPSCmdDoNothing : PPEPSCmd
    {
        internal PPEPSCmdDoNothing() : base(string.Empty, null) { }
    }
}
