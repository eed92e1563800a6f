using System.Windows;

namespace BrasaLio.Castleon.Launcher
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
	}
}
