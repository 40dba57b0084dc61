using System;
using System.Windows.Forms;

namespace CnCStructElementFinder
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
            // Must run before any window is created; Clipboard and OpenFileDialog rely on the STA
            // thread.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ElementFinderInterface());
        }
    }
}
