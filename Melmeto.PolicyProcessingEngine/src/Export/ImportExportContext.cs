using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Common;
using System.Xml.Serialization;
using Melmeto.Compression.FileSystem;

namespace Melmeto.PolicyProcessingEngine.Export
{
    /// <summary>
    /// the direction that the exporter will operate in when exporting 
    /// the policies. These values indicate the context from which the exporter 
    /// has been instigated.
    /// </summary>
    public enum ImportExportContext
    {
        /// <summary>
        /// User is the first member, with value zero, so an unassigned field of this type reads as
        /// User.
        /// </summary>
        User,
        RemoteDeployment
    };
}
