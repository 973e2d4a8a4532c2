using System;
using System.IO;
using System.Windows.Forms;
using Act.UI;
using ADXAddIn8x8;

namespace Example
{
    /// <summary>
    /// Does the host's part: opens the database, loads the plug-in, logs on, shows the window;
    /// closing the window logs off, then the plug-in is unloaded.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var application = new ActApplication(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "contacts.txt"));
            IPlugin plugin = new AddinModule();
            plugin.OnLoad(application);
            application.Logon();
            Application.Run(application);
            plugin.OnUnLoad();
        }
    }
}
