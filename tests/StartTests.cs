/*
 * Checks a fresh App: the main window title is the trial product name, the source list numbers its
 * providers by row, and choosing the Yahoo Mail row shows its app-password hint in Tab1Help1.
 */
using AppKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsAsTrialWithTheProviderList()
        {
            using var app = new App();
            Assert.Equal(Constants.PRODUCTNAMEDEMO, NSApplication.SharedApplication.MainWindow.Title);

            app.Type("show SourceList", "row SourceList 77", "click SourceListViewClick", "show Tab1Help1");
            string output = app.WaitFor("Tab1Help1:");
            Assert.Contains("1:   IMAP Server", output);
            Assert.Contains("29:   Gmail", output);
            Assert.Contains("77:   Yahoo Mail", output);
            Assert.Contains("Tab1Help1: \"[ You need to create third party app password to backup Yahoo emails ]\"", output);
        }
    }
}
