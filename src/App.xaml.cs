/*
 * Starts the tray application. When launched with the "--startup" argument, it exits if auto-start
 * is disabled in settings and otherwise builds the main window hidden; any other launch shows the
 * window. Building the window initialises the updater, adds the tray icon and runs sign discovery
 * on a background thread.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.IO.Ports;
using System.Threading;
using NLog;

namespace Wired_In
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                String[] args = e.Args;
                if (args != null && args.Length > 0 && args[0] == "--startup")
                {
                    if (!global::Wired_In.Properties.Settings.Default.autoStart)
                    {
                        Application.Current.Shutdown();
                        return;
                    }
                    createMainWindow(false);
                }
                else
                {
                    createMainWindow(true);
                }

            }
            catch(Exception ex)
            {
                // The exception is logged and not rethrown.
                logger.Error(ex, "Failed to initialize main window");
            }
        }

        private void createMainWindow(bool show)
        {
            services.WinSparkle.Instance.init();
            MainWindow window = new MainWindow();
            this.MainWindow = window;

            if (show)
            {
                MainWindow.Visibility = Visibility.Visible;
            }

            TrayIconUtils.addTrayIcon(); // create tray icon

            // As a background thread, it does not keep the process alive once the application
            // shuts down.
            Thread workerThread = new Thread(this.initController) { IsBackground = true }; // create thread that finds the sign
            workerThread.Start();
        }


        private void initController()
        {
            AppController.Instance.init();
        }
    }
}
