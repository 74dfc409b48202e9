/*
 * Installer step that gives the local Users group read and write access to the product's default
 * config path. It first removes any deny rules for those rights and then adds matching allow
 * rules, and writes the changed access control list back in one call.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Jaltedex.CTDS.Configuration;

namespace Jaltedex.CTDS.Setup {
    [RunInstaller(true)]
    public partial class GrantAccessToConfigFile : Installer {
        public GrantAccessToConfigFile() {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver) {
            base.Install(stateSaver);
            var config = AppConfig.GetDefaultPathFor(Context.Parameters["ProductName"]);
            var group = UsersGroup;
            var security = Directory.GetAccessControl(config);
            // Deny entries take precedence over allow entries, so the deny rules for read and
            // write are removed before the allow rules are added.
            security.RemoveAccessRule(new FileSystemAccessRule(group, FileSystemRights.Write, AccessControlType.Deny));
            security.RemoveAccessRule(new FileSystemAccessRule(group, FileSystemRights.Read, AccessControlType.Deny));
            security.AddAccessRule(new FileSystemAccessRule(group, FileSystemRights.Write, AccessControlType.Allow));
            security.AddAccessRule(new FileSystemAccessRule(group, FileSystemRights.Read, AccessControlType.Allow));
            Directory.SetAccessControl(config, security);
        }

        public static string UsersGroup {
            get {
                // The well-known SID of the built-in Users group. Translating it gives the group
                // name in the local language, so the lookup works on any Windows language.
                var sid = new SecurityIdentifier("S-1-5-32-545");
                var reference = sid.Translate(typeof(NTAccount));
                return reference.Value;
            }
        }
    }

}
