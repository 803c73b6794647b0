/*
 * Reads two diagnostics switches from DWORD values under the Diagnostics subkey of
 * Information.ReadOnlyLocalMachineRegistryRoot. Both properties open the keys again on every
 * access. A missing root, subkey or value counts as off, and any non-zero value counts as on.
 */
using Microsoft.Win32;

namespace Melmeto.PolicyProcessingEngine
{
    using System;
    using Melmeto.Common;
    using Melmeto.Diagnostics;

    public static class DebugSettings
    {
        public static bool IsNonVerboseOperand
        {
            get
            {
                // The root and the subkey are disposed after each read, so nothing is cached and a
                // registry change shows on the next access.
                using (var root = Information.ReadOnlyLocalMachineRegistryRoot)
                {
                    if (root == null)
                    {
                        return false;
                    }

                    using (var diagnostics = root.OpenSubKey("Diagnostics"))
                    {
                        if (diagnostics == null)
                        {
                            return false;
                        }

                        // A missing value yields the default 0 and so reads as false.
                        var nonVerboseOperandValue = diagnostics.GetValue("nonVerboseOperand", 0);
                        if (nonVerboseOperandValue == null)
                        {
                            return false;
                        }

                        try
                        {
                            // Unboxing to int throws if the stored value is not a DWORD, such as a
                            // string or a QWORD; that case is logged and read as false. For
                            // example, a stored 2 returns true and 0 returns false.
                            return (int)nonVerboseOperandValue != 0;
                        }
                        catch (Exception dataError)
                        {
                            dataError.Log("problem converting nonVerboseOperand registry value (check it's a DWORD?)");
                            return false;
                        }
                    }
                }
            }
        }

        public static bool TraceAudit
        {
            get
            {
                using (var root = Information.ReadOnlyLocalMachineRegistryRoot)
                {
                    if (root == null)
                    {
                        return false;
                    }

                    using (var diagnostics = root.OpenSubKey("Diagnostics"))
                    {
                        if (diagnostics == null)
                        {
                            return false;
                        }

                        // Same lookup as IsNonVerboseOperand, but for the traceAudit value.
                        var nonVerboseOperandValue = diagnostics.GetValue("traceAudit", 0);
                        if (nonVerboseOperandValue == null)
                        {
                            return false;
                        }

                        try
                        {
                            return (int)nonVerboseOperandValue != 0;
                        }
                        catch (Exception dataError)
                        {
                            dataError.Log("problem converting nonVerboseOperand traceAudit value (check it's a DWORD?)");
                            return false;
                        }
                    }
                }
            }
        }

    }
}
