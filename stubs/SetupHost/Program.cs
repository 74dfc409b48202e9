/*
 * Stand-in for the setup program that runs the installer custom actions of ctds.exe with
 * /ProductName= and /TargetDir=, which Mono's installutil can't pass on.
 * Usage: mono SetupHost.exe [/u] /ProductName=<name> /TargetDir=<folder holding ctds.exe>
 * Each [RunInstaller(true)] installer in that ctds.exe gets an InstallContext made from those
 * arguments; Install (or Uninstall with /u) is called and each one's outcome printed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class Program
{
    private static int Main(string[] args)
    {
        var context = new InstallContext();
        foreach (var pair in args.Where(x => x.Contains("=")).Select(x => x.TrimStart('/').Split(new[] {'='}, 2)))
        {
            context.Parameters[pair[0]] = pair[1];
        }
        var failures = 0;
        var program = Assembly.LoadFrom(Path.Combine(context.Parameters["TargetDir"], "ctds.exe"));
        foreach (var type in program.GetTypes().Where(x => x.GetCustomAttributes(typeof(RunInstallerAttribute), false)
                     .Cast<RunInstallerAttribute>().Any(attribute => attribute.RunInstaller)))
        {
            var installer = (Installer) Activator.CreateInstance(type);
            installer.Context = context;
            try
            {
                if (args.Contains("/u"))
                {
                    installer.Uninstall(new Hashtable());
                }
                else
                {
                    installer.Install(new Hashtable());
                }
                Console.WriteLine(type.Name + ": done");
            }
            catch (Exception e)
            {
                failures++;
                Console.WriteLine(type.Name + ": " + e.GetType().Name + ": " + e.Message);
            }
        }
        return failures == 0 ? 0 : 1;
    }
}
