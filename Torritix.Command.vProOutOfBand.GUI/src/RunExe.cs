/*
 * Starts the GUI through the Visual Basic application framework with single-instance mode on: Main
 * calls Run, OnStartup creates the App, sets up logging and runs it, and a second launch arrives
 * at OnStartupNextInstance, which activates the App stored in _application.
 */
using System;
using Microsoft.VisualBasic.ApplicationServices;

namespace Torritix.Command.vProOutOfBand.GUI
{
    public sealed class RunExe : WindowsFormsApplicationBase
    {
        private App _application;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            RunExe application = new RunExe();
            application.Run(args);
        }

        public RunExe()
        {
            // Application supports only single instance
            IsSingleInstance = true;
        }

        protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            _application = new App();

            // Always set up logging first to capture all operational messages
            Torritix.Command.vProOutOfBand.Utils.Logging.Setup(true);
            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.Informational, "Application instance created", "GUI-RE1");

            // Start Application
            try
            {
                _application.Run();
            }
            catch (Exception ex)
            {
                // A failure in Run is logged, not rethrown, so startup still logs its exit and
                // returns.
                Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.Error, ex, "GUI-RE2");
            }
            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.Informational, "Exit startup", "GUI-RE3");
            // Returning false tells the framework not to go on into its own run loop, so the
            // process ends once _application.Run has returned.
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);

            // Request to activate existing instance from running instance
            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.Informational, "Activate existing application instance", "GUI-RE4");
            _application.Activate();
        }
    }
}
