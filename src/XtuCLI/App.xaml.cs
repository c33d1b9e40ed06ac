/*
 * With command-line arguments, runs one CommandLineHelper command on the parent console and then
 * exits; with no arguments, it shows MainWindow instead.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace XtuCLI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        [DllImport("kernel32.dll")]
        public static extern bool AttachConsole(int processId);
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (e.Args.Any())
            {
                // Passing -1 attaches to the parent process's console, so Console output reaches
                // the shell that started this GUI app.
                AttachConsole(-1);
                new CommandLineHelper(e.Args);
                this.Shutdown(0);
            }
            else
            {
                new MainWindow().Show();
            }
        }
    }
}
