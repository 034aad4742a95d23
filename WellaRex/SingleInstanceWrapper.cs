/*
 * Keeps the program to one running instance. The first launch raises Startup, whose handler runs
 * the whole WPF application; later launches hand their command line to the first one, which
 * raises StartupNextInstance, and then exit. There is no Windows Forms main form to run.
 */
using Microsoft.VisualBasic.ApplicationServices;

namespace WellaRex
{
    internal class SingleInstanceWrapper : WindowsFormsApplicationBase
    {
        public SingleInstanceWrapper()
        {
            IsSingleInstance = true;
        }

        /// <summary>
        /// The WPF App has already run and closed inside the Startup handler.
        /// </summary>
        protected override void OnRun()
        {
        }
    }
}
