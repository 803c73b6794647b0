/*
 * Marks a maintenance job class with the job id and name it is declared under and the capability
 * it belongs to (the JobDefinitionDeclaration in the declaration file names the class); and marks a
 * feature implementation with the configuration class it implements.
 */
using System;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class JobAttribute : Attribute
    {
        public JobAttribute(string jobId, string name, string capabilityId)
        {
            JobId = new Guid(jobId);
            Name = name;
            CapabilityId = new Guid(capabilityId);
        }

        public Guid JobId { get; private set; }
        public string Name { get; private set; }
        public Guid CapabilityId { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ImplementsAttribute : Attribute
    {
        public ImplementsAttribute(Type configurationType)
        {
            ConfigurationType = configurationType;
        }

        public Type ConfigurationType { get; private set; }
    }

    /// <summary>
    /// The image analyzer capability's id (Settings.IACapabilityId) as a constant for attributes.
    /// </summary>
    public static class CapabilityProvider
    {
        public const string CapabilityId = "570c4ac1-37a1-429d-a0cb-81e95fc0e71e";
    }
}
