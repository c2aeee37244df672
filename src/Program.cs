/*
 * Starts the Windows Forms app on the size calculator form; if startup or the form throws, writes
 * the exception text to a log beside the executable and shows its path.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace PipeSizeLookupDesktop
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new PipeSizeForm());
            }
            catch (Exception ex)
            {
                string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PipeSizeLookup-error.txt");
                // Overwrites any earlier log, so only the latest failure is kept.
                File.WriteAllText(log, ex.ToString());
                MessageBox.Show("API Casing & Tubing Size Calculator could not start.\r\n\r\nA crash log was written to:\r\n" + log, "API Casing & Tubing Size Calculator", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
