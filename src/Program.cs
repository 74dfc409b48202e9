using System;
using System.Windows.Forms;

namespace Jaltedex.CTDS
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            CTDSApplication.Instance.Run(new string[0]);
        }
    }
}
