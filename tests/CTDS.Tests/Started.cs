/*
 * The program's container as CTDSApplication configures it, on files in a temporary folder: the
 * sample config.xml of src/ (or another text), a cookie.xml and a clicker folder. The main window
 * is shown without a message loop of its own: WaitFor pumps the test thread's messages, so the
 * presenters' calls from the thread pool reach the window as they do in the program.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Jaltedex.CTDS;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Forms.Transmit;
using Jaltedex.CTDS.Support;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jaltedex.CTDS.Tests
{
    internal sealed class Started : IDisposable
    {
        public readonly string Folder;
        public readonly IoC IoC;

        public Started(string config = null, string cookie = null, string folder = null)
        {
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "ctds-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "clicker"));
            if (folder == null)
            {
                File.WriteAllText(Path.Combine(Folder, "config.xml"), config ?? File.ReadAllText("config.xml"));
                File.WriteAllLines(Path.Combine(Folder, "clicker", "barcodes.txt"), new[] {"5000112637922", "4006381333931"});
                File.WriteAllLines(Path.Combine(Folder, "clicker", "parameters.txt"), new[] {"1=42"});
            }
            if (cookie != null)
            {
                File.WriteAllText(Path.Combine(Folder, "cookie.xml"), cookie);
            }
            AppConfig.DefaultPath = Path.Combine(Folder, "config.xml");
            Cookie.DefaultPath = Path.Combine(Folder, "cookie.xml");
            Environment.SetEnvironmentVariable("CLICKER_DIR", Path.Combine(Folder, "clicker"));
            typeof(CTDSApplication).GetMethod("ConfigureIoC", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            IoC = (IoC) typeof(CTDSApplication).GetField("ioc", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        public TransmitForm Window => IoC.Get<TransmitForm>();

        /// <summary>
        /// Shows the main window, as the program does, and waits for its presenter's Init.
        /// </summary>
        public TransmitForm Show()
        {
            Window.Show();
            WaitFor(() => Control(Window, "transmit").Visible);
            return Window;
        }

        public static Control Control(object form, string name)
        {
            return (Control) form.GetType().GetFieldRecursive(name).GetValue(form);
        }

        public string Log => Control(Window, "log").Text;

        public static void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
        }
    }
}
