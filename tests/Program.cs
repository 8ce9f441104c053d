using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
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

        /// <summary>A main form on a new, empty map file.</summary>
        public static BCNavMain Start()
        {
            string mapFile = NewFileName(".db3");
            DBConnect.CreateDatabase(mapFile);
            Remember(mapFile);
            return new BCNavMain();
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
    }
}
