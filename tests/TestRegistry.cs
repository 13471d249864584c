using System;
using System.Diagnostics;
using System.IO;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Tests
{
    /// <summary>
    /// Mono's registry of the whole test process in a temporary folder, set when Tests.dll starts, before any test
    /// (or the intercom code it runs) opens the registry: Mono reads MONO_REGISTRY_PATH once, at first use.
    /// </summary>
    static class TestRegistry
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Use()
        {
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") != null)
                return;
            string reg = Path.Combine(Path.GetTempPath(), "hp-registry-" + Process.GetCurrentProcess().Id);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", reg);
            EventHandler clean = (s, e) => { if (Directory.Exists(reg)) Directory.Delete(reg, true); };
            AppDomain.CurrentDomain.DomainUnload += clean;
            AppDomain.CurrentDomain.ProcessExit += clean;
        }
    }
}
