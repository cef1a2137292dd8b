using System.Windows;

namespace TextHelp
{
    /// <summary>
    /// The main window that the tray menu shows and hides.
    /// </summary>
    public class MainWindow : Window
    {
        public MainWindow()
        {
            Title = "TextHelp";
            Width = 400;
            Height = 300;
        }
    }
}
