/*
 * Presenter for the panel-member details dialog. Init localizes the view, builds its fields from
 * the config, copies in the current values from the panel-member provider, validates them and then
 * signals that initialization is complete. ValidateFields marks each field and enables Accept only
 * when all of them pass, and Accept sets Accepted and closes the view. Init resets Accepted to
 * false, so a dialog closed any other way reports that it was not accepted.
 */
using Jaltedex.CTDS.Actions;
using Jaltedex.CTDS.Communication;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Forms.Transmit;
using Jaltedex.CTDS.MVP;
using Jaltedex.CTDS.Support;
using Jaltedex.Communication;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Forms.PanelMemberDetails
{
    public class PanelMemberDetailsPresenter : IPanelMemberDetailsPresenter
    {
        #region Dependencies

        [Dependency]
        public PanelMemberValidator PanelMemberValidator { private get; set; }

        [Dependency]
        public AppConfig Config { private get; set; }

        [Dependency]
        public IPanelMemberProvider PanelMemberProvider { private get; set; }

        [Dependency]
        public ApplicationTexts ApplicationTexts { private get; set; }

        [Dependency]
        public IViewLocalizator ViewLocalizator { private get; set; }
        
        #endregion
        
        private IPanelMemberDetailsView view;

        #region IPanelMemberDetailsPresenter

        public virtual void Init()
        {
            view.Accepted = false;

            ViewLocalizator.Localize(view, "panelmemberdetailsform");

            view.InvalidFieldText = ApplicationTexts.Get("panelmemberdetails", "invalid");

            view.InitializeFields(Config.PanelMember);

            foreach(var item in Config.PanelMember)
            {
                // The provider is registered as the transmit presenter, so the dialog opens with
                // the values the main form currently shows.
                view.SetValue(item.Id, GetCurrentValueFor(item));
            }

            ValidateFields();

            view.InitializationComplete();
        }

        public virtual void ValidateFields()
        {
            var enableAccept = true;
            // Every field is checked even after one fails, so each gets its marker. With an empty
            // field list, Accept stays enabled.
            foreach (var field in Config.PanelMember)
            {
                var id = field.Id;
                if(!PanelMemberValidator.IsValid(field, view.GetValue(id)))
                {
                    view.ShowInvalidField(id);
                    enableAccept = false;
                }
                else
                {
                    view.ShowValidField(id);
                }
            }
            view.EnableAccept(enableAccept);
        }

        public void Accept()
        {
            view.Accepted = true;
            view.CloseForm();
        }
        #endregion

        #region IPresenter

        public virtual IView View
        {
            get { return view; }
            // Assigning a view that does not implement IPanelMemberDetailsView throws
            // InvalidCastException.
            set { view = (IPanelMemberDetailsView) value; }
        }

        #endregion

        /// <summary>
        /// Password fields get null and start empty; every other field type reads its value from
        /// the provider.
        /// </summary>
        private object GetCurrentValueFor(PanelMemberField configField)
        {
            // note: do not provide value for field which were not initialized (password mode for example)
            return configField.Type != FieldType.password ? PanelMemberProvider.GetValue(configField.Id) : null;
        }
    }
}
