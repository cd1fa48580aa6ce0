using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using monitor_server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace monitor_server.Tests
{
    /// <summary>
    /// A fresh working folder, laid out as the program's first start leaves it,
    /// with mydb.db made from src/schema.sql; message boxes are answered with OK.
    /// </summary>
    class RunFolder : IDisposable
    {
        public static readonly string Top = FindTop();
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "monitor_server_" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Messages = new List<string>();
        readonly List<Process> stubs = new List<Process>();
        readonly Timer answerer = new Timer();

        public RunFolder()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "resources", "maps"));
            Directory.SetCurrentDirectory(Dir);
            curDir.curDirectory = Dir;
            DBOperations.CloseConnect();
            answerer.Interval = 50;
            answerer.Tick += answer;
            answerer.Start();
            Call(typeof(Program), "FirstStart");
            using (var db = Open())
                new SQLiteCommand(File.ReadAllText(Path.Combine(Top, "src", "schema.sql")), db).ExecuteNonQuery();
            File.WriteAllText("resources/DBServerName.txt", "mydb.db");
            Assert.Equal(1, DBOperations.RetreiveServerName());
        }

        static string FindTop()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "schema.sql")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        void answer(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (f.GetType().Name != "MessageBoxForm") continue;
                Messages.Add((string)Field(f, "msgbox_text"));
                Call(f, "OkClick", null, EventArgs.Empty);
            }
        }

        public static SQLiteConnection Open()
        {
            var db = new SQLiteConnection("Data Source=mydb.db");
            db.Open();
            return db;
        }

        public static long Count(string sql)
        {
            using (var db = Open())
                return Convert.ToInt64(new SQLiteCommand(sql, db).ExecuteScalar());
        }

        /// <summary>Writes a region's device list as Windows-1251, as Form7 does.</summary>
        public static void Map(string region, string izmers, string analizators)
        {
            File.WriteAllText("resources/maps/" + region + ".ini", "[Измерители]\r\n" + izmers + "\r\n[Анализаторы]\r\n" + analizators + "\r\n",
                Encoding.GetEncoding("Windows-1251"));
        }

        /// <summary>Starts stubs/measurer.py on ip with the given parameters and log lines.</summary>
        public void Measurer(string ip, string parameters, params string[] log)
        {
            string file = Path.Combine(Dir, ip + ".log");
            File.WriteAllLines(file, log);
            var p = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Top, "stubs", "measurer.py") + "\" " + ip + " " + parameters + " \"" + file + "\"")
            { UseShellExecute = false });
            stubs.Add(p);
            System.Threading.Thread.Sleep(500);
        }

        public static string Login(string login, string password)
        {
            byte[] l = login.Select(c => (byte)c).ToArray(), p = password.Select(c => (byte)c).ToArray();
            return server_work.AccessGainig(l.Length, l, p.Length, p).ToString();
        }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            Type t = o as Type ?? o.GetType();
            var m = t.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .First(x => x.Name == name && x.GetParameters().Length == args.Length);
            return m.Invoke(o is Type ? null : o, args);
        }

        public static void Click(object form, string handler)
        {
            Call(form, handler, null, EventArgs.Empty);
            Application.DoEvents();
        }

        public void Dispose()
        {
            answerer.Stop();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                f.Dispose();
            foreach (var p in stubs)
            {
                p.Kill();
                p.WaitForExit();
            }
            DBOperations.CloseConnect();
            Directory.SetCurrentDirectory(Top);
            Directory.Delete(Dir, true);
        }
    }
}
