// Stand-in for the WinUI XAML compiler's output, used only by builds off Windows, where that
// compiler cannot run. On Windows the compiler generates these members from App.xaml and
// MainWindow.xaml and this file is not compiled. It holds InitializeComponent for App and
// MainWindow and the x:Name fields that MainWindow.xaml.cs uses; nothing here loads the XAML.
using Microsoft.UI.Xaml.Controls;

namespace Ellezo.Desktop;

public partial class App
{
    public void InitializeComponent()
    {
    }
}

public sealed partial class MainWindow
{
    private WebView2 Web = null!;
    private Grid OfflinePanel = null!;
    private Button BackButton = null!;
    private Button ForwardButton = null!;

    public void InitializeComponent()
    {
    }
}
