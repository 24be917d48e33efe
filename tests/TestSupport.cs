using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Model, Log, Dbg and txt keep static state, and the forms share one UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelviVio.Tests
{
    /// <summary>
    /// The BELMEVAN-R1 stand-in from stubs/, on a pty linked at a /dev/tty* path of its own.
    /// </summary>
    sealed class SensorStub : IDisposable
    {
        static int count;
        public readonly string Path = "/dev/ttyUSB" + (200 + Interlocked.Increment(ref count));
        readonly Process process;

        public SensorStub(params string[] sensors)
        {
            string script = System.IO.Path.Combine(Repo.Root, "stubs", "belmevan_r1.py");
            process = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" " + Path + " " + string.Join(" ", sensors))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Assert.Contains("stand-in at", process.StandardOutput.ReadLine());
        }

        public COM_PORT_SETTINGS Port
        {
            get { return new COM_PORT_SETTINGS(Path, 9600, System.IO.Ports.Parity.None, System.IO.Ports.StopBits.One, System.IO.Ports.Handshake.None); }
        }

        /// <summary>Stops the stand-in's process, so no sensor answers until Resume.</summary>
        public void Pause() { Signal("STOP"); }
        public void Resume() { Signal("CONT"); }

        void Signal(string name)
        {
            Process.Start("kill", "-" + name + " " + process.Id).WaitForExit();
        }

        public void Dispose()
        {
            Signal("CONT");
            Signal("TERM");
            process.WaitForExit();
        }
    }

    static class Repo
    {
        public static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "stubs", "belmevan_r1.py")))
                {
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                }
                return dir;
            }
        }

        /// <summary>A new empty working folder for the program's files.</summary>
        public static string NewWorkDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pelvivio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            return dir;
        }
    }

    /// <summary>
    /// Acts on the program's windows from timers on the test's own thread, so an action runs inside
    /// the message loop of whatever dialog is open, as a person's click would.
    /// </summary>
    static class Ui
    {
        static Exception failure;

        /// <summary>Runs act once on the first visible form that match accepts; dispose the timer to drop it.</summary>
        public static System.Windows.Forms.Timer Answer(Func<Form, bool> match, Action<Form> act)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                try
                {
                    act(form);
                }
                catch (Exception ex)
                {
                    if (failure == null) failure = ex;
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
                }
            };
            timer.Start();
            return timer;
        }

        public static void Answer<T>(Action<T> act) where T : Form
        {
            Answer(f => f is T, f => act((T)f));
        }

        /// <summary>Answers the next message box and hands its text to seen.</summary>
        public static System.Windows.Forms.Timer AnswerMessageBox(DialogResult result, Action<string> seen)
        {
            return Answer(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                seen((string)Field(f, "msgbox_text"));
                f.DialogResult = result;
            });
        }

        /// <summary>Rethrows what went wrong inside an answer.</summary>
        public static void Check()
        {
            Exception e = failure;
            failure = null;
            if (e != null) throw new Exception("failed on the UI thread", e);
        }

        public static void WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > timeoutMs) throw new TimeoutException("condition not met in " + timeoutMs + " ms");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)Field(o, name);
        }

        public static void Click(object o, string button)
        {
            object control = Field(o, button);
            if (control is ToolStripItem item) item.PerformClick();
            else ((Button)control).PerformClick();
        }
    }
}
