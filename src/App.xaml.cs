/*
 * Starts the WinUI app; on launch it builds the main window, stores it in Main and activates it.
 */
using Microsoft.UI.Xaml;

namespace Ellezo.Desktop;

public partial class App : Application
{
    public static MainWindow Main { get; private set; } = null!;

    public App()
    {
        InitializeComponent();
    }

    protected override void OnLaunched(LaunchActivatedEventArgs args)
    {
        Main = new MainWindow();
        Main.Activate();
    }
}
