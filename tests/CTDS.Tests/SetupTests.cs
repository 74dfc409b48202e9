/*
 * Runs two installer steps on throwaway folders with hand-built InstallContexts. One rewrites the
 * product name in the installed program's config, and the other must uninstall without error when
 * there is nothing to remove.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Jaltedex.CTDS.Setup;
using Xunit;

namespace Jaltedex.CTDS.Tests
{
    public class SetupTests
    {
        [Fact]
        public void RenameApplicationWritesTheProductNameIntoTheProgramsConfig()
        {
            var target = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(target);
            // The program's assembly is copied in as ctds.exe, so its .config file sits beside an
            // executable as it would in an installed folder.
            File.Copy(typeof(CTDSApplication).Assembly.Location, Path.Combine(target, "ctds.exe"));
            File.WriteAllText(Path.Combine(target, "ctds.exe.config"),
                "<configuration><appSettings><add key=\"productname\" value=\"CTDS\" /></appSettings></configuration>");
            // As the setup host does: Mono's InstallContext parses no command line into Parameters.
            var context = new InstallContext();
            context.Parameters["ProductName"] = "Panel";
            context.Parameters["TargetDir"] = target;
            new RenameApplication {Context = context}.Install(new Hashtable());
            Assert.Contains("value=\"Panel\"", File.ReadAllText(Path.Combine(target, "ctds.exe.config")));
        }

        [Fact]
        public void UninstallRunsWhenTheProgramsFolderIsAlreadyGone()
        {
            var context = new InstallContext();
            context.Parameters["ProductName"] = Path.GetRandomFileName();
            // A random product name matches no programs folder, and the test passes as long as
            // Uninstall throws nothing.
            new CreateShortcuts {Context = context}.Uninstall(new Hashtable());
        }
    }
}
