using System.Windows;

namespace JalvaRex
{
    /// <summary>
    /// Interaction logic for App.xaml. There is no StartupUri: the main window takes the parsed
    /// command line, so it is created here.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var window = new MainWindow(new CommandLineArguments(e.Args));
            window.Show();
        }
    }
}
