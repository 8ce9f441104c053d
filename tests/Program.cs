using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GeoFramework.Gps.Nmea;
using System.Runtime.CompilerServices;
using CaldaTec.BackCountryNavigator.DB;
using Xunit;

// The program keeps one database connection (DBConnect.Instance) and its settings in the registry:
// the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSPocketTerra.Tests
{
    /// <summary>Starts the program's main form on a map file of the test's own, as a user would
    /// after choosing it, and reaches the form's parts by name.</summary>
    static class Program
    {
        public static string NewFileName(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "bcnav-" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>A file of tests/data (example GPX and LOC files).</summary>
        public static string Data(string name, [CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), "data", name);
        }

        /// <summary>The map file that the program reopens at start (MapDatabase.FindInitDatabase).</summary>
        public static void Remember(string mapFile)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\CaldaTec\BackCountryNavigator\Settings2X"))
                key.SetValue("DataBase", mapFile);
        }

        /// <summary>
        /// A main form on a new, empty map file, on a thread with the Windows Forms context (as under
        /// Application.Run) and with its window handle, which the GPS handlers' Invoke needs.
        /// </summary>
        public static BCNavMain Start()
        {
            string mapFile = NewFileName(".db3");
            DBConnect.CreateDatabase(mapFile);
            Remember(mapFile);
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            BCNavMain main = new BCNavMain();
            IntPtr handle = main.Handle;
            return main;
        }

        /// <summary>Runs the message loop until the condition holds or ten seconds pass; gives the condition.</summary>
        public static bool Pump(Func<bool> until)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return until();
        }

        /// <summary>
        /// A fix at lat, lon (northern, western hemisphere) with that horizontal dilution, read by the
        /// form's GPS receiver from a stream as from a device; returns once the form has the position.
        /// </summary>
        public static void Fix(BCNavMain main, double lat, double lon, double hdop = 1.2)
        {
            string body = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "GPGGA,120000.00,{0:00}{1:00.0000},N,{2:000}{3:00.0000},W,1,06,{4:0.0},1200.0,M,-19.6,M,,",
                (int)lat, (lat % 1) * 60, (int)-lon, (-lon % 1) * 60, hdop);
            int sum = 0;
            foreach (char c in body)
                sum ^= c;
            NmeaInterpreter receiver = Get<NmeaInterpreter>(main, "GpsReceiver");
            receiver.Stop();
            receiver.BaseStream = new MemoryStream(Encoding.ASCII.GetBytes("$" + body + "*" + sum.ToString("X2") + "\r\n"));
            receiver.Start();
            Assert.True(Pump(() => Math.Abs(Get<GeoFramework.Position>(main, "curPosition").Latitude.DecimalDegrees - lat) < 1e-5
                && Math.Abs(Get<GeoFramework.Position>(main, "curPosition").Longitude.DecimalDegrees - lon) < 1e-5));
        }

        /// <summary>The rows of a query on the open map file, each as its values joined by '|'.</summary>
        public static string[] Rows(string sql)
        {
            DataTable table = new DataTable();
            using (var da = DBConnect.Instance.CreateDataAdapter(sql))
            using (da.SelectCommand.Connection)
                da.Fill(table);
            return table.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        public static T Get<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public static object Call(object o, string name, params object[] args)
        {
            MethodInfo m = o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { return m.Invoke(o, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>Runs a handler of the form as a click on it does.</summary>
        public static void Click(object form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }

        /// <summary>Runs a handler of the form whose path asks through message boxes, answering each box
        /// as it shows; gives the boxes' captions in order.</summary>
        public static List<string> Answer(object form, string handler, DialogResult answer)
        {
            var captions = new List<string>();
            Answering(box => box.GetType().Name == "MessageBoxForm",
                box => { captions.Add(box.Text); box.DialogResult = answer; }, () => Click(form, handler));
            return captions;
        }

        /// <summary>Runs the action with the program's web requests sent to a server of the test's own, which
        /// answers the first with the body and no Content-Length (the body ends where the server closes);
        /// gives the URL asked for.</summary>
        public static string Serve(string body, Action run)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            string url = null;
            Task server = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var request = new StreamReader(stream);
                    url = request.ReadLine().Split(' ')[1];
                    while (request.ReadLine() != "") { }
                    byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.0 200 OK\r\n\r\n" + body);
                    stream.Write(reply, 0, reply.Length);
                }
            });
            try { run(); }
            finally { WebRequest.DefaultWebProxy = proxy; listener.Stop(); }
            server.Wait();
            return url;
        }

        /// <summary>Runs the action with the thread's culture set to the named one (e.g. "de-DE", a comma
        /// as decimal separator), then puts the culture back.</summary>
        public static void InCulture(string name, Action run)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
            try { run(); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        /// <summary>Runs the action while a timer hands each modal form it shows, when it matches, to the answer.</summary>
        public static void Answering(Func<Form, bool> matches, Action<Form> answer, Action run)
        {
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms)
                        if (box.Modal && box.DialogResult == DialogResult.None && matches(box))
                        {
                            answer(box);
                            break;
                        }
                };
                timer.Start();
                run();
            }
        }
    }
}
