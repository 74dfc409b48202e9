/*
 * Presenter for the main transmit window. It lays out panel-member fields from the config, refills
 * the saved ones from the cookie, shows links, and validates input to decide whether Transmit is
 * enabled. Transmit locks the form, opens the clicker, reads barcodes and sends them with the
 * current field values, and it always closes the device and unlocks the form afterwards. The
 * transmitting flag is shared with ValidateFields so that validation cannot re-enable Transmit
 * during a transfer. The class also acts as panel-member provider and links holder, so
 * config-update actions refresh its fields and links through it.
 */
using System.Linq;
using Jaltedex.Clicker;
using Jaltedex.CTDS.Actions;
using Jaltedex.CTDS.Communication;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Exceptions;
using Jaltedex.CTDS.Interceptors;
using Jaltedex.CTDS.MVP;
using Jaltedex.CTDS.Support;
using Jaltedex.Communication;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Forms.Transmit
{
    [HandleError(Order = 3)]
    public class TransmitFormPresenter : ITransmitFormPresenter, IPanelMemberProvider, ILinksAware
    {
        #region Dependencies

        /// <summary>
        /// This is true only while Transmit is running; ValidateFields returns at once while it is
        /// set.
        /// </summary>
        private bool transmitting;

        [Dependency]
        public IWebBrowser WebBrowser { private get; set; }

        [Dependency]
        public Jaltedex.CTDS.Communication.Transmitter Transmitter { private get; set; }

        [Dependency]
        public Jaltedex.CTDS.Configuration.Cookie Cookie { private get; set; }

        [Dependency]
        public Jaltedex.CTDS.Configuration.AppConfig Config { private get; set; }

        [Dependency]
        public Jaltedex.Clicker.IClicker Clicker { private get; set; }

        [Dependency]
        public IViewLocalizator ViewLocalizator { private get; set; }

        [Dependency]
        public PanelMemberValidator PanelMemberValidator { private get; set; }

        [Dependency]
        public ApplicationTexts ApplicationTexts { private get; set; }
        
        #endregion

        private ITransmitFormView view;
        
        #region IPanelMemberProvider

        public void UpdateFields()
        {
            // The validator is reconfigured before the fields are rebuilt, so later checks use the
            // updated field definitions.
            PanelMemberValidator.Configure();
            ShowFields();
        }

        public void SetValue(string panelMemeberItemId, object value)
        {
            view.SetValue(panelMemeberItemId, value);
        }

        public object GetValue(string panelMemeberItemId)
        {
            return view.GetValue(panelMemeberItemId);
        }

        #endregion

        #region ITransmitFormPresenter

        public virtual void Init()
        {
            ViewLocalizator.Localize(view, "transmitform");

            view.InvalidFieldText = ApplicationTexts.Get("panelmemberdetails", "invalid");

            ShowFields();

            // Only fields marked Save are refilled, and only when the cookie holds a non-null
            // value for them.
            var cookie = Config
                .PanelMember
                .Where(x => x.Save)
                .Select(x => new {Id = x.Id, Value = Cookie.GetItemValueFor(x)})
                .Where(x => x.Value != null);

            foreach (var cookieItem in cookie)
            {
                view.SetValue(cookieItem.Id, cookieItem.Value);
            }

            ShowLinks();

            // Validation runs after the cookie values are set, so restored values count toward
            // enabling Transmit.
            ValidateFields();

            view.InitializationComplete();

            this.HideDetails();
        }

        public virtual void LinkSelected()
        {
            WebBrowser.OpenPage(view.SelectedLinkUrl);
        }

        [Log(Order = 2)]
        [LogEnd]        
        public virtual void Transmit()
        {
            transmitting = true;

            try
            {
                view.EnableClose(false);
                view.EnableFields(false);
                view.EnableTransmit(false);

                view.ResetProgressBar();

                // A false result from Open becomes a CTDSException with the key clickernotfound;
                // the finally block still closes the clicker and unlocks the form.
                if (!this.Clicker.Open())
                {
                    throw new CTDSException("clickernotfound");
                }

                var barcodes = Clicker.ReadBarcodes();
                // Every configured field is sent, saved or not. The query is lazy, so the view is
                // read only when Transmitter enumerates it.
                var panelMember = Config.PanelMember.Select(x => new Jaltedex.Communication.PanelMemberItem { Id = x.Id, Value = view.GetValue(x.Id) });

                Transmitter.Transmit(barcodes, panelMember);
            }
            finally
            {
                this.Clicker.Close();
                view.EnableClose(true);
                view.EnableFields(true);

                // The flag must be cleared before ValidateFields; otherwise the call returns early
                // and Transmit stays disabled.
                transmitting = false;

                ValidateFields();
            }
        }

        public virtual void ValidateFields()
        {
            // note: to prevent Transmit button pop-up before transmitting process is done
            if (transmitting) return;

            // For example, one invalid field out of three disables Transmit but still marks the
            // other two as valid.
            var enable = true;
            foreach (var field in Config.PanelMember)
            {
                var id = field.Id;
                if (!PanelMemberValidator.IsValid(field, view.GetValue(field.Id)))
                {
                    view.ShowInvalidField(id);
                    enable = false;
                }
                else
                {
                    view.ShowValidField(id);
                }
            }
            view.EnableTransmit(enable);
        }

        /// <summary>
        /// The button text names the opposite action, so hidden details show the showdetails text
        /// and shown details show hidedetails.
        /// </summary>
        public void HideDetails()
        {
            view.ShowHideDetailsButtonText(ApplicationTexts.Get("transmitform", "showdetails"));
            view.HideDetails();
        }

        public void ShowDetails()
        {
            view.ShowHideDetailsButtonText(ApplicationTexts.Get("transmitform", "hidedetails"));
            view.ShowDetails();
        }

        #endregion
         
        #region IPresenter

        public virtual IView View { get { return view; } set { this.view = (ITransmitFormView)value; } }

        #endregion

        private void ShowFields()
        {
            view.InitializeFields(Config.PanelMember);
        }

        #region ILinksAware

        public void UpdateLinks()
        {
            ShowLinks();
        }
        
        private void ShowLinks()
        {
            view.ShowLinks(Config.Links);
        } 
        #endregion
    }
}
