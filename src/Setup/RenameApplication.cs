/*
 * Installer step that writes the ProductName setup parameter into the productname app setting of
 * ctds.exe's configuration file in the target directory.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;

namespace Jaltedex.CTDS.Setup {
    [RunInstaller(true)]
    public partial class RenameApplication : Installer {
        private string path;

        public RenameApplication() {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver) {
            base.Install(stateSaver);
            var productName = Context.Parameters["ProductName"];
            // Set before UpdateConfigFile, which builds the path of ctds.exe from it.
            path = Context.Parameters["TargetDir"];
            UpdateConfigFile(productName);
        }

        private void UpdateConfigFile(string productName) {
            var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(Path.Combine(path, "ctds.exe"));
            // The productname key must already exist in the config file, because the indexer
            // returns null for a missing key.
            config.AppSettings.Settings["productname"].Value = productName;
            config.Save();
        }

    }
}
