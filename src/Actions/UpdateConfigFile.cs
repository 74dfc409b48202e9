/*
 * Merges a configuration received in a server response into the shared application configuration
 * and saves the result to the default config path. Copy runs twice, once on the top-level config
 * and once on its Service section, and copies only values whose companion Specified flag is set
 * and whose type passes IsSystem. After saving, the panel-member provider rebuilds its fields if
 * the response carried panel-member data, and the links holder refreshes if it carried links.
 */
using System.Linq;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Support;
using Jaltedex.Communication;
using Microsoft.Practices.Unity;
using System.Reflection;

namespace Jaltedex.CTDS.Actions
{
    public class UpdateConfigFile : ClientAction
    {
        [Dependency]
        public AppConfig Config { get; set; }

        [Dependency]
        public IPanelMemberProvider PanelMemberProvider { get; set; }

        [Dependency]
        public ILinksAware LinksAware { get; set; }

        public override void Perform(ResponseDataBlob response, Jaltedex.Communication.PostDataBlob post)
        {
            // Required fields are not validated, so a response that holds only part of the
            // configuration is still accepted.
            var newConfig = AppConfig.FromXml(response.Config, validateRequiredFields: false);

            Copy(newConfig, Config);

            // Service is created here when missing so the nested copy has a target to write into.
            if (Config.Service == null)
            {
                Config.Service = new ServiceConfig();
            }

            Copy(newConfig.Service, Config.Service);

            Config.ToXmlFile(AppConfig.DefaultPath);

            if (newConfig.PanelMemberSpecified)
            {
                PanelMemberProvider.UpdateFields();
            }
            if (newConfig.LinksSpecified)
            {
                LinksAware.UpdateLinks();
            }
        }

        private static void Copy<T>(T from, T to) where T : class
        {
            if (from == null) return;

            var type = typeof (T);
            var allProperties = type.GetPropertiesRecursive();

            foreach (var property in allProperties.NotXmlIgnored())
            {
                // Every copied property needs a bool companion named with the suffix Specified on
                // T; a false flag leaves the target's current value in place.
                var propertySpecified = type.GetProperty(property.Name + "Specified");

                var specified = (bool) propertySpecified.GetValue(from, null);
                if (!specified) continue;

                var newValue = property.GetValue(from, null);
                if (newValue.GetType().IsSystem())
                {
                    property.SetValue(to, newValue, null);
                }
            }
        }
    }
}
