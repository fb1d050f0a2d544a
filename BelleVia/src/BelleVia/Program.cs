/*
 * Entry point that runs the application only when no other instance holds its named event. It
 * builds the kernel from DefaultModule and runs the resolved ApplicationRuntime, and any exception
 * is shown in a message box and then logged.
 */
using log4net;
using Ninject;
using BelleVia.Modules;
using BelleVia.Runtime;
using System;
using System.Windows.Forms;

namespace BelleVia
{
    static class Program
    {
        static readonly string appName = "BelleVia";
        static readonly log4net.ILog logger = LogManager.GetLogger(typeof(Program));
        /// <summary>
        /// Punto de entrada principal para la aplicación.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            try
            {
                // The manager stays in scope for the whole run, so the named event lives until Run
                // returns.
                using (AppExecutionManager appExecutionManager = new AppExecutionManager(appName))
                {
                    // A second instance exits without any message.
                    if (appExecutionManager.IsSingleInstance)
                    {
                        using (var kernel = new StandardKernel(new DefaultModule()))
                        {
                            kernel.Get<ApplicationRuntime>().Run();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box blocks until dismissed, so logging happens afterwards.
                MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace, "Error BelleVia");
                logger.Error("* BelleVia error", ex);
            }
        }
    }
}
