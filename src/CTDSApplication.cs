/*
 * Single-instance WinForms application host that fills the dependency container before the main
 * form exists and then resolves the transmit form from it. Setup runs in a fixed order: service
 * registrations and interceptions, texts, the config directory, the app config, the cookie, then
 * the MVP bindings and the details form instance. Each concrete ClientAction type is intercepted
 * and given a logging aspect. A failure to load the texts or the app config shows an error dialog
 * and ends the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Jaltedex.CTDS.Actions;
using Jaltedex.CTDS.Communication;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Forms.PanelMemberDetails;
using Jaltedex.CTDS.Forms.Transmit;
using Jaltedex.CTDS.Interceptors;
using Jaltedex.CTDS.Support;
using Jaltedex.CTDS.Exceptions;
using Jaltedex.Clicker;
using Microsoft.Practices.Unity.InterceptionExtension;
using Microsoft.VisualBasic.ApplicationServices;
using System.Configuration;

namespace Jaltedex.CTDS
{
    public class CTDSApplication : WindowsFormsApplicationBase
    {
        private static string productName;
        public static string ProductName
        {
            get
            {
                // A null or empty cached name is read again from the appSettings key productname
                // on each access, until a non-empty value is cached or the setter assigns one.
                if (string.IsNullOrEmpty(productName))
                {
                    return productName = ConfigurationManager.AppSettings["productname"];
                }
                return productName;
            }
            set { productName = value; }
        }

        private static CTDSApplication instance;

        private CTDSApplication()
        {
            IsSingleInstance = true;
        }

        public static CTDSApplication Instance
        {
            get
            {
                // Created lazily on first access; the private constructor leaves this property as
                // the only way to obtain the application object.
                return instance ?? (instance = new CTDSApplication());
            }
        }

        public Form LastOpenedForm
        {
            get
            {
                // Returns null when no form is open; otherwise it returns the last entry in
                // OpenForms.
                return OpenForms.Cast<Form>().LastOrDefault();
            }
        }

        protected override void OnCreateMainForm()
        {
            // The container has to be filled first, because the main form is resolved from it.
            ConfigureIoC();
            MainForm = ioc.Get<TransmitForm>();
        }

        private static IoC ioc;

        private static void ConfigureIoC()
        {
            ioc = new IoC();
            ioc.Initialize();

            // TransmitFormPresenter is also registered as the panel-member provider and the links
            // holder used by the actions, and TransmitForm as the logger and the progress bar.
            ioc.
                Register<ITransmitFormPresenter, TransmitFormPresenter>().
                Register<IPanelMemberDetailsPresenter, PanelMemberDetailsPresenter>().
                Register<IClicker, ClickerDevice>().
                Register<ICTWS, CTWS>().
                Register<ILogger, TransmitForm>().
                Register<IProgressBar, TransmitForm>().
                Register<IViewLocalizator, FormLocalizator>().
                Register<IPanelMemberProvider, TransmitFormPresenter>().
                Register<IWebBrowser, Support.WebBrowser>().
                Register<ILinksAware, TransmitFormPresenter>().
                Register<PanelMemberValidator>();

            ioc.
                Intercept<ICTWS>().
                Intercept<IWebBrowser>();

            // Texts must load before RegisterAppConfig, whose failure dialog takes its message
            // from them.
            RegisterApplicationTexts();
            PrepareConfigSupport();
            RegisterAppConfig();
            RegisterCookie();

            ioc.
                BindMVP<TransmitForm, TransmitFormPresenter>().
                BindMVP<PanelMemberDetailsForm, PanelMemberDetailsPresenter>();
            // The details form is resolved once and registered as the instance handed out for
            // IPanelMemberDetailsForm.
            ioc.RegisterInstance<IPanelMemberDetailsForm>(ioc.Get<PanelMemberDetailsForm>());

            // Reflection finds every non-abstract ClientAction subtype in ClientAction's assembly,
            // so a new action is intercepted without editing this method.
            var clientActions = typeof(ClientAction).Assembly.GetTypes().
                Where(x => typeof(ClientAction).IsAssignableFrom(x) && !x.IsAbstract);
            foreach (var clientAction in clientActions)
            {
                ioc.Intercept(clientAction);
            }

            // The rule matches any method whose declaring type is a ClientAction, so the members
            // of every action pass through the LogAttribute handler.
            ioc.AddAspect<LogAttribute>("actions log",
                new MemberMatchingRule(x => typeof (ClientAction).IsAssignableFrom(x.DeclaringType)));
        }

        private static void PrepareConfigSupport()
        {
            var configDirectory = Path.GetDirectoryName(Jaltedex.CTDS.Configuration.Cookie.DefaultPath);
            if (!Directory.Exists(configDirectory))
            {
                Directory.CreateDirectory(configDirectory);
            }
        }

        private static void RegisterCookie()
        {
            // A null result falls back to a new empty cookie and startup continues, unlike a null
            // app config, which ends the process.
            var cookie = ConfigModel<Jaltedex.CTDS.Configuration.Cookie>.
                    FromXmlFile(Jaltedex.CTDS.Configuration.Cookie.DefaultPath, true) ?? new Jaltedex.CTDS.Configuration.Cookie();

            ioc.RegisterInstance(cookie);
        }

        private static void RegisterAppConfig()
        {
            var config = ConfigModel<AppConfig>.FromXmlFile(AppConfig.DefaultPath, true);
            // Error exits the process, so the registration below is never reached with a null
            // config.
            if (config == null)
            {
                Error(applicationTexts.Get("dialog", "InvalidConfiguration"),
                      applicationTexts.Get("dialog", "InvalidConfiguration.title"));
            }
            ioc.RegisterInstance(config);
        }

        private static ApplicationTexts applicationTexts;
        private static void RegisterApplicationTexts()
        {
            applicationTexts = ApplicationTexts.FromFile("resources\\texts.cfg");
            if (applicationTexts == null)
            {
                // This message is hardcoded because the texts that would localize it failed to
                // load.
                Error("A fatal error has occurred while loading resources. Please contact Help Desk.", "Fatal error");
            }
            ioc.RegisterInstance(applicationTexts);
        }

        private static void Error(string message, string title)
        {
            KryptonMessageBox.Show(
                       message, title,
                       MessageBoxButtons.OK, MessageBoxIcon.Error);
            // The process exits with code -1 only after the user dismisses the dialog.
            Environment.Exit(-1);
        }
    }
}
