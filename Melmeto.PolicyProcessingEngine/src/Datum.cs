using System;

using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.PolicyProcessingEngine.PSElements;
using Melmeto.Diagnostics;
using Melmeto.Common;
using Melmeto.Compression.FileSystem;
using Convert = System.Convert;

namespace Melmeto.PolicyProcessingEngine
{
}
