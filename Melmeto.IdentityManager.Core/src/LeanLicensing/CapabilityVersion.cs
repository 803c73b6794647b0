namespace Melmeto.LeanLicensing
{
    /// <summary>
    /// The version of a licensed capability (major.minor), as the send-as agent names it when it asks for its capability.
    /// </summary>
    public sealed class CapabilityVersion
    {
        public CapabilityVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public int Major { get; private set; }

        public int Minor { get; private set; }
    }
}
