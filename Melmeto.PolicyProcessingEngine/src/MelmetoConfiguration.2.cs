using System.Windows.Forms;
using Melmeto.DirectoryServices;
using Melmeto.Compression.FileSystem;
using Melmeto.PolicyProcessingEngine.Export;
using Iconic.Zlib;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine.UI;
using Melmeto.PolicyProcessingEngine.Logging;
using Melmeto.PolicyProcessingEngine.Reporting;
using ComLightLib;
using log4net;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
}
