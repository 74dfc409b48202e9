/*
 * Rebuilds the cookie's panel-member list from the current on-screen values of the fields
 * configured with Save, then writes the cookie file. Fields whose provider value is null are
 * dropped.
 */
using System.Linq;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Support;
using Jaltedex.Communication;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Actions
{
    public class UpdatePanelMember : ClientAction
    {
        #region Dependencies
        [Dependency]
        public IPanelMemberProvider PanelMemberProvider { private get; set; }
        
        [Dependency]
        public Jaltedex.CTDS.Configuration.Cookie Cookie { private get; set; }
        
        [Dependency]
        public AppConfig Config { private get; set; }

        #endregion

        public override void Perform(ResponseDataBlob response, PostDataBlob post)
        {
            // For example, field A with Save and field B without it yield at most one item, for A,
            // and none if A's value is null.
            Cookie.PanelMember = Config.PanelMember
                .Where(x => x.Save)
                .Select(x => new Jaltedex.CTDS.Configuration.PanelMemberItem {Id = x.Id, Value = PanelMemberProvider.GetValue(x.Id)})
                .Where(x => x.Value != null)
                .ToList();

            Cookie.ToXmlFile(Jaltedex.CTDS.Configuration.Cookie.DefaultPath);
        }
    }
}
