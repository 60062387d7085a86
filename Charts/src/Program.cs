/*
 * Starts the Charts window, but only if this process creates the named system mutex. A second
 * launch finds the mutex already existing and returns before any window is made.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

namespace WellaRio
{
    static class Program
    {
        static System.Threading.Mutex singleProgramInstance;

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [STAThread]
        static void Main()
        {
            bool mutexWasCreated;
            // Passing true asks for initial ownership; mutexWasCreated is false when an existing
            // mutex with this name was opened instead of a new one being created.
            singleProgramInstance = new Mutex(true, "GarsaNixChartsMutex##1", out mutexWasCreated);
            
            if (!mutexWasCreated)
            {
                // Process is already running, exit now
                return;
            }


            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Charts());
        }
    }
}
