/*
 * Gives the window tests their shared tools: paths to the repository and its test data, a local
 * upload server run as a child process, an STA thread runner with message-pumping waits and
 * reflection lookups, a timer that answers modal dialogs and records their texts, and reset of the
 * saved configuration. Every wait here pumps messages, so it must run on the thread that owns the
 * windows. Tests that share the saved configuration belong to the Windows collection, which runs
 * them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace OmrScanner.Tests
{
    /// <summary>
    /// Paths of the repository and of its test data.
    /// </summary>
    static class Repo
    {
        public static readonly string Root = FindRoot();

        public static string Data(string name)
        {
            return Path.Combine(Root, "tests", "data", name);
        }

        /// <summary>
        /// Each call makes a new folder with a unique name under the temp path and copies each
        /// named data file into it under the same name; with no names, the folder stays empty.
        /// </summary>
        public static string TempFolder(params string[] copiedData)
        {
            string folder = Path.Combine(Path.GetTempPath(), "omr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string name in copiedData)
                File.Copy(Data(name), Path.Combine(folder, name));
            return folder;
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' folder until it reaches the folder that holds the
            // solution file, so the tests must run from inside the repository.
            while (!File.Exists(Path.Combine(dir, "PlainPaperScanner.slnx")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    /// <summary>
    /// The Contoso Aware stand-in of stubs/aware-server, started on a free port of this machine.
    /// </summary>
    sealed class AwareServer : IDisposable
    {
        private readonly Process m_process;

        public AwareServer(string required = "1.0.0", string recommended = "2.0.0", string latest = "2.0.0")
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped so the
            // server can bind that port.
            TcpListener probe = new TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            Port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Output = Repo.TempFolder();

            // Runs the server's start script through bash, passing the port, the upload output
            // folder and the three version strings.
            m_process = Process.Start(new ProcessStartInfo("bash",
                string.Format("\"{0}\" --port {1} --output \"{2}\" --required {3} --recommended {4} --latest {5}",
                    Path.Combine(Repo.Root, "stubs", "aware-server", "start.sh"), Port, Output, required, recommended, latest))
            { UseShellExecute = false });

            // The constructor returns only once a TCP connection to the port succeeds, or throws
            // TimeoutException after the default 60 seconds.
            Ui.WaitFor(() =>
            {
                try { using (new TcpClient("127.0.0.1", Port)) return true; }
                catch (SocketException) { return false; }
            });
        }

        public int Port { get; }
        public string Output { get; }
        public string Url { get { return "https://localhost:" + Port; } }

        /// <summary>
        /// Ordinal sorting gives the same file order on every platform.
        /// </summary>
        public string[] Uploaded(string pattern)
        {
            return Directory.GetFiles(Output, pattern).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        public void Dispose()
        {
            // Only the process is stopped; the output folder is left in place.
            if (!m_process.HasExited)
                m_process.Kill();
        }
    }

    /// <summary>
    /// Runs window tests on a thread of their own and answers the dialogs they open.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Windows Forms and its dialogs need an STA thread, so the test runs on its own thread.
        /// Its exception is rethrown, wrapped, on the caller's thread so the test framework sees
        /// it. A test still running after three minutes gives a TimeoutException, and because the
        /// thread is a background thread it does not keep the process alive.
        /// </summary>
        public static void Run(Action test)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try { test(); }
                catch (Exception e) { failure = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            if (!thread.Join(TimeSpan.FromMinutes(3)))
                throw new TimeoutException("The window test did not end.");
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        /// <summary>
        /// Lets the window handle its messages until the condition holds.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The condition did not hold in time.");
                // Pumping messages lets the window under test keep working while the condition is
                // polled every 20 ms.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static T Field<T>(object owner, string name)
        {
            // GetField does not return private fields declared in base classes, so each type up
            // the chain is searched in turn. The first match wins, and MissingFieldException is
            // thrown if no type declares the field.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// Searches depth first, including the children of a match; the parent itself is never
        /// returned.
        /// </summary>
        public static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found)
                    yield return found;
                foreach (T inner in Find<T>(child))
                    yield return inner;
            }
        }
    }

    /// <summary>
    /// Answers every modal window (message boxes, dialogs) as the user would, and keeps their
    /// texts.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks through the message loop of the thread that creates it, so
        /// it keeps running while a modal dialog pumps messages on that thread.
        /// </summary>
        private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer { Interval = 100 };

        public Dialogs(Func<Form, DialogResult> answer = null)
        {
            Answer = answer ?? (f => DialogResult.OK);
            m_timer.Tick += (s, e) =>
            {
                // Working on a copied list keeps the loop off the live collection while the
                // answered forms close.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // A form that has already been answered is skipped, so each dialog is recorded
                    // only once even if it is still open on the next tick.
                    if (!form.Modal || form.DialogResult != DialogResult.None)
                        continue;
                    // A form with a private msgbox_text field records that text; any other form
                    // records its title.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    Messages.Add(text != null ? (string)text.GetValue(form) : form.Text);
                    form.DialogResult = Answer(form);
                }
            };
            m_timer.Start();
        }

        public Func<Form, DialogResult> Answer { get; set; }
        public List<string> Messages { get; } = new List<string>();

        public void Dispose()
        {
            m_timer.Dispose();
        }
    }

    /// <summary>
    /// Removes the wizard's saved configuration (file and registry), as on a machine where the
    /// program never ran.
    /// </summary>
    static class SavedConfiguration
    {
        public static string File
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Eduphoria", "PlainPaperScanner.config");
            }
        }

        /// <summary>
        /// Both the machine hive and the user hive are cleared; passing false means a missing key
        /// does not throw. Forget then drops the copy held in memory so it matches the cleared
        /// state.
        /// </summary>
        public static void Clear()
        {
            System.IO.File.Delete(File);
            foreach (RegistryKey root in new[] { Registry.LocalMachine, Registry.CurrentUser })
                root.DeleteSubKeyTree(@"Software\evrotra!, Inc.\PlainPaperScanner", false);
            Forget();
        }

        /// <summary>
        /// Saves a configuration as the settings page does, then forgets it in memory, as a new
        /// start of the program would.
        /// </summary>
        public static void Save(string serverUrl, string username = "", string password = "")
        {
            // Clearing first leaves only the values written here in the saved configuration.
            Clear();
            Configuration.CurrentConfiguration.ServerUrl = serverUrl;
            Configuration.CurrentConfiguration.Username = username;
            Configuration.CurrentConfiguration.Password = password;
            Configuration.CurrentConfiguration.Save();
            Forget();
        }

        /// <summary>
        /// Drops the configuration held in memory, so the next read comes from what was saved.
        /// </summary>
        public static void Forget()
        {
            // Relies on the private static field m_currentconfiguration; if it were renamed,
            // GetField would return null and this line would throw NullReferenceException.
            typeof(Configuration).GetField("m_currentconfiguration", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }

    /// <summary>
    /// Tests in this collection run one after another because they share the saved configuration,
    /// the registry and the process's open forms.
    /// </summary>
    [CollectionDefinition("Windows", DisableParallelization = true)]
    public class WindowsCollection
    {
    }
}
