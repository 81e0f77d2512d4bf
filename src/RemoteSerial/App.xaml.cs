/*
 * Sets the startup window from a resource string and saves the command-line arguments in the
 * application properties at startup.
 */
using System;
using System.Windows;

namespace RemoteSerial
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            StartupUri = new Uri(Resources2.Strings.ad(), UriKind.Relative);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Current.Properties[Resources2.Strings.aD()] = e.Args;
        }
    }
}
