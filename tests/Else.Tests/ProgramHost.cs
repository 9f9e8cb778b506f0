using System;
using System.Reflection;

namespace Else.Tests
{
    /// <summary>
    /// Runs a piece of a test in an application domain whose entry assembly is this signed test
    /// program, as Else.Main.exe is the program's (the test host has no entry assembly).
    /// </summary>
    public static class ProgramHost
    {
        /// <summary>
        /// Statics are not shared across domains, so a new ProgramFixture sets up IoC here. args[0]
        /// is an assembly-qualified type name and args[1] a static parameterless method.
        /// </summary>
        public static int Main(string[] args)
        {
            new ProgramFixture();
            Type.GetType(args[0], true).GetMethod(args[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            return 0;
        }

        public static void Run(Action scenario)
        {
            // Uses the same base directory, so the new domain finds the same assemblies and data
            // files.
            var domain = AppDomain.CreateDomain("Else", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                // Only the declaring type and method name cross into the domain; state captured by
                // a lambda is lost.
                domain.ExecuteAssembly(Assembly.GetExecutingAssembly().Location, new[] { scenario.Method.DeclaringType.AssemblyQualifiedName, scenario.Method.Name });
            }
            finally
            {
                // In finally, so the domain is unloaded even when the scenario throws.
                AppDomain.Unload(domain);
            }
        }
    }
}
