/*
 * Checks two things about MainWindow: its static IsOwnSite check sorts a table of URIs into inside
 * or outside, and every Click handler named in MainWindow.xaml exists on it. The XAML is located
 * relative to this source file's compile-time path.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Microsoft.UI.Xaml;
using Xunit;

namespace Ellezo.Desktop.Tests;

public class MainWindowTests
{
    /// <summary>
    /// A subdomain of the site counts as inside, but a prefixed host or the site name under another
    /// domain is outside; non-http schemes and an unparsable string count as inside.
    /// </summary>
    [Theory]
    [InlineData("https://ellezo.example/app/", true)]
    [InlineData("https://shop.ellezo.example/cart", true)]
    [InlineData("https://evilellezo.example/", false)]
    [InlineData("https://ellezo.example.attacker.test/", false)]
    [InlineData("https://checkout.stripe.com/c/pay/1", true)]
    [InlineData("https://billing.stripe.com/p/session/1", true)]
    [InlineData("about:blank", true)]
    [InlineData("data:text/html,hello", true)]
    [InlineData("blob:https://ellezo.example/0b1c", true)]
    [InlineData("not a uri", true)]
    [InlineData("https://example.com/", false)]
    public void NavigationPolicyKeepsOwnSiteAndPaymentsInside(string uri, bool inside)
    {
        Assert.Equal(inside, MainWindow.IsOwnSite(uri));
    }

    [Fact]
    public void EveryClickHandlerInTheXamlExistsOnMainWindow()
    {
        // The path comes from compile time, so the source tree must still be on disk there when
        // tests run.
        var xaml = File.ReadAllText(Path.Combine(Path.GetDirectoryName(ThisFile())!, "..", "src", "MainWindow.xaml"));
        var handlers = Regex.Matches(xaml, "Click=\"(\\w+)\"").Select(m => m.Groups[1].Value).ToList();
        // Adding or removing a Click attribute in the XAML means updating this count.
        Assert.Equal(5, handlers.Count);
        foreach (var name in handlers)
        {
            // Non-public methods are searched too, and the parameter types must match exactly.
            var method = typeof(MainWindow).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                new[] { typeof(object), typeof(RoutedEventArgs) });
            Assert.True(method != null, $"MainWindow has no {name}(object, RoutedEventArgs)");
        }
    }

    /// <summary>
    /// Called without an argument, CallerFilePath supplies this file's path.
    /// </summary>
    private static string ThisFile([CallerFilePath] string path = "") => path;
}
