// Wraps the phone's web browser control in WindowsWebBrowser, navigates to the URL given on the
// command line and prints what the Navigated event reports.
using System;
using Microsoft.Phone.Controls;
using Pridavex.CoreSocial.API.WebBrowserExtensions;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: Example <url>");
            return 2;
        }
        var browser = new WindowsWebBrowser(new WebBrowser());
        browser.Navigated += (sender, e) => Console.WriteLine("navigated to " + e.Uri + " (requested " + e.RequestUrl + ")");
        browser.NavigateTo(args[0]);
        return 0;
    }
}
