namespace Melmeto.Common.UI.RichTextEditor
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// <para>
    /// This class creates two folder paths which contain both x86 and x64 <see cref="TXTextControl.TextControl"/>
    /// and <see cref="TXTextControl.DocumentServer"/> DLLs, and then, upon attempting 
    /// to load an assembly into an <see cref="AppDomain"/>, redirects the
    /// loading of the correct dll based on the pointer size.
    /// </para>
    /// <para>This class allows the use of the <see cref="TXTextControl"/> library, from an AnyCPU Assembly,
    /// depending on whether the Assembly was loaded from an X86 Process or X64 Process, this will load
    /// the relevant x86/x64 TXTextControl assemblies.
    /// </para>
    /// <para>This is a workaround due to the library supplied by the vendors of <see cref="TXTextControl"/>
    /// not being supplied for Any CPU.</para>
    /// </summary>
    public static class TxTextControlLibraryAnyCpu
    {
        static TxTextControlLibraryAnyCpu()
        {
            var currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);

            // GetDirectoryName returns null for a root path, in which case both folders stay null
            // until set by the caller.
            if (currentDirectory != null)
            {
                FolderNameX86 = Path.Combine(currentDirectory, "x86");
                FolderNameX64 = Path.Combine(currentDirectory, "x64");
            }
        }

        /// <summary>
        /// <para>The location of the x86 TXTextControl DLLs.</para>
        /// <para>This defaults to: ExecutionAssemblyFolder + "\\x86"</para>
        /// </summary>
        public static string FolderNameX86 { get; set; }

        /// <summary>
        /// <para>The location of the x64 TXTextControl DLLs.</para>
        /// <para>This defaults to: ExecutionAssemblyFolder + "\\x64"</para>
        /// </summary>
        public static string FolderNameX64 { get; set; }

        /// <summary>
        /// This method should be called before any code in your assembly runs.
        /// This is to ensure all calls succeed in resolving the assemblies, from EventHandlers, Classes etc..
        /// </summary>
        public static void HookOnCurrentAppDomain()
        {
            HookOnAppDomain(AppDomain.CurrentDomain);
        }

        /// <summary>
        /// This method hooks onto a <see cref="AppDomain"/>, which will resolve the TXTextControl libraries, 
        /// based on the pointer size the application/library, that has been compiled with AnyCpu functionality,
        /// from within a x86/x64 process.
        /// </summary>
        /// <param name="appDomainToHookOn"></param>
        public static void HookOnAppDomain(AppDomain appDomainToHookOn)
        {
            // Hooking the same domain twice adds the handlers twice.
            appDomainToHookOn.DomainUnload += AppDomainDomainUnload;

            appDomainToHookOn.AssemblyResolve += AppDomainAssemblyResolve;
        }

        private static Assembly AppDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Ordinal, case-sensitive prefix match; any other assembly is left to default probing
            // by returning null.
            if (args.Name.StartsWith("TXTextControl", StringComparison.Ordinal) ||
                 args.Name.StartsWith("TXDocumentServer", StringComparison.Ordinal))
            {
                // Satellite resource assemblies also match the prefixes but are not in the side
                // folders; returning null lets the runtime fall back to neutral resources instead
                // of failing on a missing file.
                if (args.Name.Contains(".resources"))
                {
                    return null;
                }

                return LoadAssembly(args);
            }

            return null;
        }

        private static Assembly LoadAssembly(ResolveEventArgs args)
        {
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so this picks the folder
            // matching the running process. Only the simple name before the first comma is kept,
            // so a request like "TXTextControl, Version=..., Culture=..." maps to
            // "TXTextControl.dll"; version and key are ignored.
            return Assembly.LoadFrom(Path.Combine(IntPtr.Size == 8 ? FolderNameX64 : FolderNameX86, args.Name.Split(',')[0] + ".dll"));
        }

        private static void AppDomainDomainUnload(object sender, EventArgs e)
        {
            var appDomain = (AppDomain)sender;
            // Detaches both handlers so the static class keeps no reference to the unloading
            // domain.
            appDomain.DomainUnload -= AppDomainDomainUnload;
            appDomain.AssemblyResolve -= AppDomainAssemblyResolve;
        }
    }
}
