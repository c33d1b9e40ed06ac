using System.Windows;

namespace XtuCLI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Constructor for App.xaml
        /// </summary>
        public App()
        {
        }
    }
}
