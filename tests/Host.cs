using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Act.Framework.Contacts;
using Act.UI;
using ADXAddIn8x8;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Does the host's part as example/Program.cs does, on a UI thread of its own: opens the
    /// database, loads the plug-in, logs on and runs the window. The test drives it as a user would.
    /// </summary>
    internal sealed class Host : IDisposable
    {
        public const string ConfigUrn = "act-ui://com.act/application/menu/tools/fenvevio";
        public const string CallUrn = "act-ui://com.act/application/menu/contact/fenvevio";
        public const string ConfigTitle = "zaltatro Virtual Office Configuration";

        public ActApplication App;
        private readonly Thread thread;

        // As in example/Program.cs: under Mono a pool thread that once made a form keeps a Windows
        // Forms synchronization context, and a later sign-in request on that thread never completes.
        static Host()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        /// <summary>Clears the plug-in's settings and log, then applies the given registry values.</summary>
        public static void Settings(params object[] nameValues)
        {
            if (EventLog.Exists("Application")) new EventLog("Application").Clear();
            Registry.CurrentUser.DeleteSubKeyTree(UtilityClass.FenvevioRegistryPath, false);
            RegistryKey key = Registry.CurrentUser.CreateSubKey(UtilityClass.FenvevioRegistryPath);
            for (int i = 0; i < nameValues.Length; i += 2) key.SetValue((string)nameValues[i], nameValues[i + 1]);
            key.Close();
        }

        public Host()
        {
            ServerHandler.callType = "Inbound";
            var ready = new ManualResetEvent(false);
            thread = new Thread(() =>
            {
                App = new ActApplication(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "contacts.txt"));
                IPlugin plugin = new AddinModule();
                plugin.OnLoad(App);
                App.Logon();
                App.Shown += (s, e) => ready.Set();
                Application.Run(App);
                plugin.OnUnLoad();
            });
            thread.Start();
            Assert.True(ready.WaitOne(30000), "host window did not open");
        }

        public static ServerHandler Client => AddinModule.Client;
        public bool Closed => !thread.IsAlive;

        public T Ui<T>(Func<T> f) => (T)App.Invoke(f);
        public void Ui(Action a) => App.Invoke(a);

        /// <summary>Clicks the menu item of the URN; whatever it opens runs on the UI thread meanwhile.</summary>
        public void Click(string urn)
        {
            ToolStripItem item = Until(() => App.MainMenuStrip.Items.Cast<ToolStripMenuItem>()
                .SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).FirstOrDefault(i => (string)i.Tag == urn));
            App.BeginInvoke((Action)item.PerformClick);
        }

        /// <summary>Polls on the UI thread until the probe gives something.</summary>
        public T Until<T>(Func<T> probe, int seconds = 20) where T : class
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                T found = Closed ? null : Ui(probe);
                if (found != null) return found;
                Thread.Sleep(100);
            }
            throw new TimeoutException("gave up waiting");
        }

        public static void Wait(Func<bool> condition, int seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds) throw new TimeoutException("gave up waiting");
                Thread.Sleep(100);
            }
        }

        /// <summary>The open dialog of the type (titled so, if given), on whatever thread shows it.</summary>
        public static F Dialog<F>(string title = null, int seconds = 20) where F : Form
        {
            F form = null;
            Wait(() => (form = Application.OpenForms.OfType<F>().LastOrDefault(f => f.Visible && (title == null || f.Text == title))) != null, seconds);
            return form;
        }

        /// <summary>Does the action on the thread of the dialog.</summary>
        public static void On<F>(F form, Action<F> action) where F : Form => form.Invoke(action, form);

        /// <summary>The open message box with the caption; answers it and returns its text.</summary>
        public static string Answer(string caption, string button)
        {
            Form box = null;
            Wait(() => (box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Text == caption && f.GetType().Name == "MessageBoxForm")) != null);
            string text = null;
            On(box, b =>
            {
                text = Get<string>(b, "msgbox_text");
                Get<Button[]>(b, "buttons").First(c => c != null && c.Text.Replace("&", "") == button).PerformClick();
            });
            return text;
        }

        /// <summary>The contact with the full name, or null.</summary>
        public Contact Named(string name) =>
            App.ActFramework.Contacts.GetContacts(null).Cast<Contact>().FirstOrDefault(c => c.FullName == name);

        /// <summary>Switches to the view (tab index), makes the contact current if given, and opens
        /// the dialer from the Contacts menu; returns it once it lists contacts.</summary>
        public DialOutForm OpenDialer(int view, Contact current = null)
        {
            Ui(() =>
            {
                App.Controls.OfType<TabControl>().Single().SelectedIndex = view;
                if (current != null) App.ApplicationState.CurrentContact = current;
            });
            Click(CallUrn);
            var dialer = Dialog<DialOutForm>();
            Wait(() => (bool)dialer.Invoke((Func<bool>)(() => Get<ComboBox>(dialer, "cbContactName").Items.Count > 0)));
            return dialer;
        }

        /// <summary>Presses the button of the dialog; whatever it opens runs meanwhile.</summary>
        public static void Press(Form form, string button) =>
            form.BeginInvoke((Action)(() => Get<Button>(form, button).PerformClick()));

        /// <summary>Types the path into the open file dialog and presses its Save button.</summary>
        public static void SaveAs(SaveFileDialog dialog, string path)
        {
            Form form = null;
            Wait(() => (form = Get<Form>(dialog, "form", typeof(CommonDialog))) != null && form.Visible);
            On(form, f =>
            {
                Get<ComboBox>(dialog, "fileNameComboBox", typeof(FileDialog)).Text = path;
                Get<Button>(dialog, "openSaveButton", typeof(FileDialog)).PerformClick();
            });
        }

        public static T Get<T>(object o, string field, Type type) =>
            (T)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        public static T Get<T>(object o, string field) =>
            (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        public static string Status(Form configuration) =>
            (string)configuration.Invoke((Func<string>)(() => Get<ToolStripStatusLabel>(configuration, "txtShowStatus").Text));

        /// <summary>Waits for the configuration's status; on time-out says what it was and what was open.</summary>
        public static void WaitStatus(Configure5Dialogs config, string status)
        {
            try { Wait(() => Status(config) == status); }
            catch (TimeoutException)
            {
                throw new TimeoutException("status stayed \"" + Status(config) + "\", open: "
                    + string.Join(", ", Application.OpenForms.Cast<Form>().Where(f => f.Visible).Select(f => f.Text)));
            }
        }

        /// <summary>How many entries of the plug-in's log have the text.</summary>
        public static int Logged(string text)
        {
            try { return Logger.EventList.Cast<EventLogEntry>().Count(e => e.Message.Contains(text)); }
            catch (InvalidOperationException) { return 0; }
        }

        /// <summary>Sends a command to the phone stand-in's control port.</summary>
        public static string Phone(string command)
        {
            using (var socket = new TcpClient("127.0.0.1", 2100))
            {
                byte[] bytes = Encoding.ASCII.GetBytes(command + "\n");
                socket.GetStream().Write(bytes, 0, bytes.Length);
                return new StreamReader(socket.GetStream()).ReadLine();
            }
        }

        /// <summary>Opens the configuration dialog from the Tools menu.</summary>
        public Configure5Dialogs OpenConfiguration()
        {
            Click(ConfigUrn);
            return Dialog<Configure5Dialogs>();
        }

        /// <summary>Signs in with the user and password in the configuration (opened if not given), and leaves it open.</summary>
        public Configure5Dialogs SignIn(string user, string password, Configure5Dialogs config = null)
        {
            if (config == null) config = OpenConfiguration();
            On(config, c =>
            {
                Get<TextBox>(c, "txtCRMUsername").Text = user;
                Get<TextBox>(c, "txtCRMPassword").Text = password;
            });
            Press(config, "btnLoginLogout");
            return config;
        }

        public void Dispose()
        {
            // Dialogs left open are closed first, newest first, so that the host's window can close.
            for (int i = 0; i < 10 && !Closed; i++)
            {
                Form open = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                try { open.BeginInvoke((Action)open.Close); } catch { }
                Thread.Sleep(300);
            }
            Assert.True(thread.Join(15000), "host did not close");
        }
    }
}
