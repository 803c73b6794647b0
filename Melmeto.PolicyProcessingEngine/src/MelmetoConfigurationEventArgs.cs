using System;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Contains details of the configuration that was changed.
    /// </summary>
    public class MelmetoConfigurationEventArgs: EventArgs
    {
    	/// <summary>
    	/// Carries the configuration object itself, unlike the id-only changed-event args.
    	/// </summary>
    	private readonly MelmetoConfiguration _configuration;
    	
    	public MelmetoConfigurationEventArgs(MelmetoConfiguration configuration)
        {
        	_configuration = configuration;
        }

        public MelmetoConfiguration Configuration
        {
            get { return _configuration; }
        }
     }
}
