/*
 * Starts the Windows Forms app with Form1, but only when Functions.IsAlreadyRunning returns false;
 * otherwise Main returns at once.
 */
using System;
using System.Windows.Forms;

namespace VelraVio
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            if (!Functions.IsAlreadyRunning())
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1());
            }
        }
    }
}
