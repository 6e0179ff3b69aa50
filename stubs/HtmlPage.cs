// Stand-in for Silverlight's browser bridge (System.Windows.Browser.HtmlPage), which the .NET
// Framework 4.8 reference assemblies lack. The library runs inside a page, so the page is enabled.
namespace System.Windows.Browser {
    /// <summary>
    /// Gives access to the HTML page that hosts the plug-in.
    /// </summary>
    public static class HtmlPage {
        /// <summary>
        /// Gets whether the HTML bridge is enabled; always true here.
        /// </summary>
        public static bool IsEnabled {
            get {
                return true;
            }
        }
    }
}
