using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.Compression.FileSystem;
using Melmeto.DirectoryServices;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
}
