using System.Windows;

namespace Designer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        // The window is built in code (MainWindow.InitializeComponent), there is no MainWindow.xaml
        // to name as StartupUri.
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            new MainWindow().Show();
        }
    }
}
