/*
 * Hosts the web app in a WebView2 control with back, forward, reload, home and retry buttons. The
 * constructor sizes the window and starts InitWebAsync without awaiting it. InitWebAsync creates
 * the browser core, wires the navigation handlers and loads HomeUrl. IsOwnSite decides which
 * addresses stay in the view; the rest go to LaunchExternal. OfflinePanel appears when startup or
 * a navigation fails.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.Web.WebView2.Core;
using Windows.Graphics;
using Windows.System;

namespace Ellezo.Desktop;

public sealed partial class MainWindow : Window
{
    private const string HomeUrl = "https://ellezo.example/app/";
    private const string SiteHost = "ellezo.example";

    public MainWindow()
    {
        InitializeComponent();
        Title = "Ellezo";
        // Icon or resize failures are ignored so that a missing icon file cannot stop the window
        // from opening.
        try
        {
            AppWindow.SetIcon(Path.Combine(AppContext.BaseDirectory, "Assets", "app.ico"));
            AppWindow.Resize(new SizeInt32(1280, 860));
        }
        catch
        {
        }
        // A constructor cannot await, so startup runs in the background and handles its own
        // failures.
        _ = InitWebAsync();
    }

    private async Task InitWebAsync()
    {
        try
        {
            // On failure no handlers are attached and CoreWebView2 stays null, so the nav buttons
            // do nothing until Retry runs this method again.
            await Web.EnsureCoreWebView2Async();
        }
        catch
        {
            OfflinePanel.Visibility = Visibility.Visible;
            return;
        }

        var core = Web.CoreWebView2;
        core.Settings.UserAgent = core.Settings.UserAgent + " EllezoWindows/1.0";

        core.NavigationStarting += (sender, e) =>
        {
            // Only user-started navigations are diverted; script or redirect navigations to other
            // hosts still load in the view.
            if (e.IsUserInitiated && !IsOwnSite(e.Uri))
            {
                e.Cancel = true;
                _ = LaunchExternal(e.Uri);
            }
        };
        core.NewWindowRequested += (sender, e) =>
        {
            // Marking the request handled stops a separate popup window; own-site targets load in
            // this view instead.
            e.Handled = true;
            if (IsOwnSite(e.Uri)) core.Navigate(e.Uri);
            else _ = LaunchExternal(e.Uri);
        };
        core.NavigationCompleted += (_, e) =>
        {
            // The cancel on an external link also ends with OperationCanceled, which would
            // otherwise show the offline panel.
            var failed = !e.IsSuccess && e.WebErrorStatus != CoreWebView2WebErrorStatus.OperationCanceled;
            OfflinePanel.Visibility = failed ? Visibility.Visible : Visibility.Collapsed;
            UpdateNavButtons();
        };
        core.HistoryChanged += (_, _) => UpdateNavButtons();
        core.Navigate(HomeUrl);
    }

    internal static bool IsOwnSite(string uri)
    {
        // An unparsable address counts as own, so it is neither cancelled nor handed to the
        // system.
        if (!Uri.TryCreate(uri, UriKind.Absolute, out var url)) return true;
        if (url.Scheme is "about" or "data" or "blob") return true;
        var host = url.Host.ToLowerInvariant();
        if (host is "checkout.stripe.com" or "billing.stripe.com") return true;
        // Matches the bare host and any subdomain; a host like "evilellezo.example" fails both
        // tests.
        return host == SiteHost || host.EndsWith("." + SiteHost);
    }

    private static async Task LaunchExternal(string uri)
    {
        try
        {
            // Only http, https and mailto reach the system launcher; other schemes and launch
            // errors are dropped silently.
            if (Uri.TryCreate(uri, UriKind.Absolute, out var url) && url.Scheme is "http" or "https" or "mailto")
                await Launcher.LaunchUriAsync(url);
        }
        catch
        {
        }
    }

    private void UpdateNavButtons()
    {
        var core = Web.CoreWebView2;
        if (core == null) return;
        BackButton.IsEnabled = core.CanGoBack;
        ForwardButton.IsEnabled = core.CanGoForward;
    }

    private void BackButton_Click(object sender, RoutedEventArgs e)
    {
        if (Web.CoreWebView2 != null && Web.CoreWebView2.CanGoBack) Web.CoreWebView2.GoBack();
    }

    private void ForwardButton_Click(object sender, RoutedEventArgs e)
    {
        if (Web.CoreWebView2 != null && Web.CoreWebView2.CanGoForward) Web.CoreWebView2.GoForward();
    }

    private void ReloadButton_Click(object sender, RoutedEventArgs e)
    {
        Web.CoreWebView2?.Reload();
    }

    private void HomeButton_Click(object sender, RoutedEventArgs e)
    {
        Web.CoreWebView2?.Navigate(HomeUrl);
    }

    private void RetryButton_Click(object sender, RoutedEventArgs e)
    {
        OfflinePanel.Visibility = Visibility.Collapsed;
        // A null core means startup failed, so it is rebuilt; otherwise only the home page
        // reloads.
        if (Web.CoreWebView2 == null)
        {
            _ = InitWebAsync();
            return;
        }
        Web.CoreWebView2.Navigate(HomeUrl);
    }
}
