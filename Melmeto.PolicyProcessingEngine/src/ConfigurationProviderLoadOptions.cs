using System;
using System.IO;

using Melmeto.Common;
using Melmeto.PolicyProcessingEngine.ConfigurationService;
using Melmeto.PolicyProcessingEngine.Services;
using Melmeto.PolicyProcessingEngine.Rules.Env;
using Melmeto.PolicyProcessingEngine.Rules.Declaration;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// use this enumeration when loading to determine the options when loading the Stream given a DeclarationSet
    /// </summary>
    [Flags]
    public enum ConfigurationProviderLoadOptions { None = 0, Validate = 1, Default = Validate }
}
