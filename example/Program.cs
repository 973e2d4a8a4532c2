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
            // Under Mono a Windows Forms synchronization context stays on any pool thread that made a
            // form (the extension chooser, the new-contact prompt), and a later sign-in request on
            // that thread waits for it forever; so none is installed.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            var application = new ActApplication(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "contacts.txt"));
            IPlugin plugin = new AddinModule();
            plugin.OnLoad(application);
            application.Logon();
            Application.Run(application);
            plugin.OnUnLoad();
        }
    }
}
