// Test helpers: device stand-ins on loopback, and Form1 run on a UI thread of its own, as
// Program starts it, with the saved device list put back as the tests found it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VCUtility.Tests
{
    /// <summary>
    /// Runs node device.js from stubs/device with the given IP, password and extra options, and
    /// collects its standard output lines. The constructor blocks until a line containing
    /// "Listening" appears, or throws TimeoutException after 10 s.
    /// </summary>
    public class Device : IDisposable
    {
        public readonly string IP;
        private readonly Process process;
        private readonly List<string> output = new List<string>();

        public Device(string ip, string password, params string[] options)
        {
            IP = ip;
            process = Process.Start(new ProcessStartInfo("node", "device.js --ip " + ip + " --password " + password + " " + string.Join(" ", options))
            {
                WorkingDirectory = Path.Combine(App.RepoRoot, "stubs", "device"),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // The handler runs on a pool thread while Saw reads on the test thread, so both lock
            // the list. A null Data marks the end of the stream and is skipped.
            process.OutputDataReceived += (s, e) => { lock (output) { if (e.Data != null) output.Add(e.Data); } };
            process.BeginOutputReadLine();
            App.WaitFor(() => Saw("Listening"), 10);
        }

        public bool Saw(string text)
        {
            lock (output) { return output.Any(l => l.Contains(text)); }
        }

        /// <summary>
        /// Kill only if the process is still running, then wait for it to exit so it is gone before
        /// the next test starts.
        /// </summary>
        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// Runs one Form1 per test on its own UI thread, from a VC.bin the test writes. On Dispose it
    /// closes the form and puts the data folder back as it found it.
    /// </summary>
    public class App : IDisposable
    {
        public static readonly string RepoRoot = FindRepoRoot();
        public static readonly string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Contoso VCUtility");
        private static readonly string ListFile = Path.Combine(DataPath, "VC.bin");

        public Form1 Form;
        private readonly Thread uiThread;
        private readonly string savedList;
        private readonly string[] filesBefore;

        // Starts Form1 with these lines ("name ip password") as the saved device list.
        public App(params string[] list)
        {
            Directory.CreateDirectory(DataPath);
            savedList = File.Exists(ListFile) ? File.ReadAllText(ListFile) : null;
            // Taken before VC.bin is written, so a VC.bin that did not exist yet counts as new and
            // is deleted on Dispose.
            filesBefore = Directory.GetFiles(DataPath);
            File.WriteAllLines(ListFile, list);
            var created = new ManualResetEvent(false);
            uiThread = new Thread(() =>
            {
                Form = new Form1();
                // Form is assigned before its handle can exist, so it is set once the wait below
                // succeeds. The wait returns once the handle exists or after 20 s, whichever comes
                // first.
                Form.HandleCreated += (s, e) => created.Set();
                Application.Run(Form);
            });
            // Windows Forms needs a single-threaded apartment, as Program's [STAThread] Main gives
            // the application.
            uiThread.SetApartmentState(ApartmentState.STA);
            uiThread.Start();
            created.WaitOne(20000);
        }

        /// <summary>
        /// Walks up from the test binaries' folder until stubs/device/device.js lies below it. Past
        /// the root, GetDirectoryName gives null and Path.Combine throws ArgumentNullException.
        /// </summary>
        private static string FindRepoRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "device", "device.js")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// Checks the condition on the calling thread every 50 ms. Throws TimeoutException once
        /// more than the given seconds have passed with it still false.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException("condition not met in " + seconds + " s");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Ui runs the delegate on the form's thread and waits for its result. Later posts it with
        /// BeginInvoke and returns at once, so clicks that open a modal box don't block the test
        /// thread.
        /// </summary>
        public T Ui<T>(Func<T> f) { return (T)Form.Invoke(f); }
        public void Ui(Action a) { Form.Invoke(a); }
        public void Later(Action a) { Form.BeginInvoke(a); }

        /// <summary>
        /// Reads a private Form1 field by name. With a wrong name GetField gives null, and the call
        /// then throws NullReferenceException.
        /// </summary>
        public T Get<T>(string field)
        {
            return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>
        /// Exceptions thrown by the invoked method arrive wrapped in TargetInvocationException.
        /// </summary>
        public object Call(string method, params object[] args)
        {
            return typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
        }

        /// <summary>
        /// Calls a protected On… method of Control, such as OnMouseDown, to raise the event without
        /// real mouse or keyboard input.
        /// </summary>
        public static void Raise(Control control, string onEvent, EventArgs args)
        {
            typeof(Control).GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
        }

        public ListView List { get { return Get<ListView>("listViewVCList"); } }

        public string Cell(int row, int column)
        {
            return Ui(() => List.Items[row].SubItems[column].Text);
        }

        public string[] Rows()
        {
            // Each row becomes its first eight cells joined by "|", e.g.
            // "1|RoomB|Connected|VC-2000|…".
            return Ui(() => List.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(8).Select(s => s.Text))).ToArray());
        }

        public void WaitStatus(int row, string status, int seconds = 15)
        {
            try
            {
                // Column 2 holds the status. The Count check lets the wait begin before the row
                // exists.
                WaitFor(() => Ui(() => List.Items.Count > row && List.Items[row].SubItems[2].Text == status), seconds);
            }
            catch (TimeoutException)
            {
                // The exception is raised again with every row's text, so a failure shows what the
                // list held.
                throw new TimeoutException("row " + row + " not " + status + ": " + string.Join(" / ", Rows()));
            }
        }

        // Fills the Login fields and clicks "Add into the list".
        public void Add(string name, string ip, string password)
        {
            Later(() =>
            {
                Get<TextBox>("textBoxSpecificName").Text = name;
                Get<TextBox>("textBoxIP").Text = ip;
                Get<TextBox>("textBoxPassword").Text = password;
                Get<Button>("buttonAdd").PerformClick();
            });
        }

        public void Click(string button)
        {
            Later(() => Get<Button>(button).PerformClick());
        }

        // Closes the message box or dialog that is open beside Form1 and gives its caption.
        public string CloseBox(int seconds = 10)
        {
            Form box = null;
            // Only a visible open form other than Form1 counts. OpenForms is read on the UI
            // thread, and the box is closed on its own thread.
            WaitFor(() => (box = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f.Visible))) != null, seconds);
            string caption = box.Text;
            box.Invoke(new Action(box.Close));
            return caption;
        }

        // The saved device list, each line without its password.
        public static string[] SavedList()
        {
            return File.ReadAllLines(ListFile).Select(l => l.Substring(0, l.LastIndexOf(' '))).ToArray();
        }

        public bool Running { get { return uiThread.IsAlive; } }

        /// <summary>
        /// Close is posted to the UI thread, and Join waits up to 30 s for Application.Run to
        /// return. A second call skips the close and repeats only the file restore, as in
        /// Close_LogsOutOfEveryDevice.
        /// </summary>
        public void Dispose()
        {
            if (uiThread.IsAlive)
            {
                Later(() => Form.Close());
                uiThread.Join(30000);
            }
            foreach (string file in Directory.GetFiles(DataPath).Except(filesBefore))
                File.Delete(file);
            if (savedList != null)
                File.WriteAllText(ListFile, savedList);
        }
    }
}
