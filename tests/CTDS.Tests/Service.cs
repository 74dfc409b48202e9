/*
 * The service stand-in, stubs/ctws.py, on 127.0.0.1 at a free port, answering the posts with the
 * given replies in turn, and the main window's dialogs answered as they open: a Windows Forms
 * timer on the test thread keeps ticking inside their modal loops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Jaltedex.CTDS.Tests
{
    internal sealed class Service : IDisposable
    {
        private readonly Process process;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ctws-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;

        public Service(params string[] replies)
        {
            Directory.CreateDirectory(folder);
            for (var i = 0; i < replies.Length; i++)
            {
                File.WriteAllText(Path.Combine(folder, (i + 1) + ".xml"), replies[i]);
            }
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "stubs", "ctws.py")))
            {
                root = root.Parent;
            }
            process = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(root.FullName, "stubs", "ctws.py")}\" \"{folder}\" {port}") {UseShellExecute = false});
            Url = $"http://127.0.0.1:{port}/ctws";
            Started.WaitFor(() =>
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            });
        }

        public string Config => File.ReadAllText("config.xml").Replace("http://127.0.0.1:8765/ctws", Url);

        public string Post(int number) => File.ReadAllText(Path.Combine(folder, "posts", number + ".xml"));

        public bool Posted(int number) => File.Exists(Path.Combine(folder, "posts", number + ".xml"));

        public void Dispose()
        {
            process.Kill();
        }
    }

    internal sealed class Dialogs : IDisposable
    {
        private readonly Timer timer = new Timer {Interval = 50};
        private readonly HashSet<IntPtr> answered = new HashSet<IntPtr>();
        public readonly List<string> Titles = new List<string>();

        /// <summary>
        /// Message boxes are answered Yes; other dialogs go to answer once their buttons show. A
        /// dialog shown again has a new window handle.
        /// </summary>
        public Dialogs(Action<Form> answer = null)
        {
            timer.Tick += (sender, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(x => x.Modal && x.Visible && !answered.Contains(x.Handle)).ToList())
                {
                    if (form.GetType().Name.Contains("MessageBox"))
                    {
                        answered.Add(form.Handle);
                        Titles.Add(form.Text);
                        form.DialogResult = DialogResult.Yes;
                    }
                    else if (Started.Control(form, "accept").Visible)
                    {
                        answered.Add(form.Handle);
                        // Answered after this tick, so the timer goes on ticking in the dialogs
                        // that the answer opens.
                        form.BeginInvoke(answer, form);
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
