/*
 * Installer step that puts a shortcut to ctds.exe, with the product's icon, in a Start menu
 * Programs folder named after the product and on the desktop, and removes both on uninstall.
 * Install must run CreateStartMenuFolder first, because it sets programsFolder, which the first
 * CreateShortcutIn call uses. Shortcuts are built through the Windows Script Host COM objects, and
 * those objects are released as soon as each file is saved.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Runtime.InteropServices;
using IWshRuntimeLibrary;

namespace Jaltedex.CTDS.Setup {
    [RunInstaller(true)]
    public partial class CreateShortcuts : Installer {
        /// <summary>
        /// Set only by CreateStartMenuFolder during Install.
        /// </summary>
        string programsFolder;

        public CreateShortcuts() {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver) {
            base.Install(stateSaver);
            CreateStartMenuFolder();
            CreateShortcutIn(programsFolder);
            CreateShortcutIn(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        }

        void CreateStartMenuFolder() {
            programsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), Context.Parameters["ProductName"]);
            if (!Directory.Exists(programsFolder)) {
                Directory.CreateDirectory(programsFolder);
            }
        }

        public override void Uninstall(IDictionary savedState) {
            base.Uninstall(savedState);
            var filename = Context.Parameters["ProductName"] + ".lnk";
            // Computed again from the ProductName parameter, because the field is only set by
            // Install.
            var programsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), Context.Parameters["ProductName"]);
            // File.Delete does not throw when the desktop shortcut is already gone.
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), filename));
            // Deletes the folder along with the shortcut inside it, unless it is already gone.
            if (Directory.Exists(programsFolder)) {
                Directory.Delete(programsFolder, recursive: true);
            }
        }

        void CreateShortcutIn(string folder) {
            var targetDir = Context.Parameters["TargetDir"];
            var name = Context.Parameters["ProductName"];

            // For example, the desktop folder and product Panel give <Desktop>\Panel.lnk.
            var filename = Path.Combine(folder, name) + ".lnk";
            var shell = new WshShellClass();
            IWshShortcut link = (IWshShortcut)shell.CreateShortcut(filename);
            link.WorkingDirectory = targetDir;
            link.TargetPath = Path.Combine(targetDir, "ctds.exe");
            link.Description = name;
            link.IconLocation = Path.Combine(targetDir, @"resources\icon.ico");
            link.Save();
            // Releases the COM references right away instead of leaving them to garbage
            // collection.
            Marshal.ReleaseComObject(link);
            Marshal.ReleaseComObject(shell);
        }
    }
}
