using Melmeto.Common;
using Melmeto.Diagnostics;

namespace Melmeto.Messaging.Store.E2007
{
    /// <summary>
    /// The debug settings for the Exchange 2007 Message Api.
    /// </summary>
    public static class DebugSettings
    {
        /// <summary>
        /// Gets a value indicating whether or not Exchange Web Services should be traced.
        /// </summary>
        /// <value><c>true</c> if trace EWS; otherwise, <c>false</c>.</value>
        /// <remarks>This value can be toggled by editing the DWORD value traceEWS under the Diagnostics subkey of the application's local machine registry root.</remarks>
        public static bool TraceEWS
        {
            get
            {
                
                // Every read goes to the registry, so toggling the value takes effect without a
                // restart.
                using (var root = Information.ReadOnlyLocalMachineRegistryRoot)
                {
                    if (root == null)
                    {
                        return false;
                    }

                    using (var key = root.OpenSubKey("Diagnostics"))
                    {
                        if (key == null)
                        {
                            return false;
                        }

                        // A missing value defaults to 0, which reads as off.
                        var traceEws = key.GetValue("traceEWS", 0);

                        if (traceEws == null)
                        {
                            return false;
                        }

                        try
                        {
                            // The cast only succeeds for a DWORD; a string or QWORD value throws,
                            // is logged, and tracing stays off.
                            return ((int)traceEws != 0);
                        }
                        catch (System.Exception ex)
                        {
                            ex.Log("problem converting traceEWS registry value (check it's a DWORD?)");
                        }
                    }
                }

                // Any missing key or conversion failure leaves tracing disabled.
                return false;
            }
        }
    }
}
