/*
 * Runs the main form on a single-threaded apartment thread, loads the TALRENOR.Lang resources from
 * this assembly, and gives the per-user registry key for the program's settings.
 */
using Microsoft.Win32;
using System;
using System.Resources;
using System.Windows.Forms;

namespace TALRENOR
{
    /// Starts the form and serves the language resources.
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new main());
        }

        /// 界面文字资源
        public static ResourceManager LangRM()
        {
            return new ResourceManager("TALRENOR.Lang", typeof(Program).Assembly);
        }
    }

    /// The program's registry key.
    public static class Custom
    {
        public static RegistryKey BaseKey
        {
            // CreateSubKey opens the key, or creates it if it is missing, and returns a new handle
            // on every read.
            get { return Registry.CurrentUser.CreateSubKey(@"Software\TALRENOR\StmCan-Host"); }
        }
    }
}
