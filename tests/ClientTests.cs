using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace monitor_server.Tests
{
    public class ClientTests
    {
        static void Rows()
        {
            using (var db = RunFolder.Open())
                new SQLiteCommand(
                    "insert into log_izmer values (1, '12', '2026-11-05 10:30', '2026-11-05 12:00', 1);" +
                    "insert into log_izmer values (2, '07', '2026-11-20 08:15', '1111-11-11 11:11:11', 2);" +
                    "insert into log_analyze values (1, 'on', '2026-11-05 10:30:00', '2', 'Потеря', 'TS1', '1', 'РТ1', 3, 'RF');" +
                    "insert into log_analyze values (2, 'on', '2026-12-01 09:00:00', '2', 'Потеря', 'TS2', '1', 'РТ2', 3, 'ASI');", db).ExecuteNonQuery();
        }

        /// <summary>Sends one request line to Form1's server from the given address while the UI thread runs.</summary>
        static string[] Ask(Form1 form1, string source, string request)
        {
            var task = Task.Run(() =>
            {
                using (var client = new TcpClient(new IPEndPoint(IPAddress.Parse(source), 0)))
                {
                    client.Connect(IPAddress.Loopback, 25002);
                    var stream = client.GetStream();
                    byte[] line = Encoding.GetEncoding("Windows-1251").GetBytes(request + "\r\n");
                    stream.Write(line, 0, line.Length);
                    return new StreamReader(stream, Encoding.GetEncoding("Windows-1251")).ReadToEnd();
                }
            });
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!task.IsCompleted && DateTime.Now < end)
                Application.DoEvents();
            return task.Result.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        static void Serve(Action<Form1> test)
        {
            var form1 = new Form1();
            var handle = form1.Handle;
            RunFolder.Call(form1, "startServer");
            try
            {
                test(form1);
            }
            finally
            {
                ((TcpListener)RunFolder.Field(form1, "listener")).Stop();
            }
        }

        [Fact]
        public void ClientGetsFilteredRowsAndTheRequestIsJournaled()
        {
            using (new RunFolder())
            {
                Rows();
                Serve(form1 =>
                {
                    string[] rows = Ask(form1, "127.0.0.1", "izmer;;BLR03;;;;");
                    Assert.Equal(new[] { "Брестская;BLR03;РТПС Колодищи;12;2026-11-05 10:30;2026-11-05 12:00" }, rows);

                    rows = Ask(form1, "127.0.0.1", "analiz;;;;2026-11-01,2026-11-30;;");
                    Assert.Single(rows);
                    Assert.StartsWith("Брестская;РТПС Новоселье;RF;on;2026-11-05 10:30:00", rows[0]);
                });

                DBOperations.DBConnect();
                string[] journal = DBOperations.EventJournalSelect();
                Assert.Equal(2, journal.Length);
                string[] first = journal[0].Split(';');
                Assert.Equal("Минск", first[0]);
                Assert.Equal("127.0.0.1 izmer", first[1]);
                Assert.NotEqual("", first[first.Length - 1]);
            }
        }

        [Fact]
        public void ClientNotInClientsCsvGetsNothing()
        {
            using (new RunFolder())
            {
                Rows();
                Serve(form1 => Assert.Empty(Ask(form1, "127.0.0.9", "izmer;;;;;;")));
                DBOperations.DBConnect();
                Assert.Empty(DBOperations.EventJournalSelect());
            }
        }

        [Fact]
        public void FilterTakesAlternativesDateRangesAndEmptyFields()
        {
            using (new RunFolder())
            {
                Rows();
                Assert.Equal(2, DBOperations.IzmerSelect(";BLR03,BLR04;;;;").Length);
                Assert.Equal(2, DBOperations.IzmerSelect("Брест;;;;;").Length);
                Assert.Empty(DBOperations.IzmerSelect("Минск;;;;;"));
                Assert.Equal("07", DBOperations.IzmerSelect(";;;;2026-11-10,2026-11-30;").Single().Split(';')[3]);
                Assert.Equal("12", DBOperations.IzmerSelect(";;;12,33;;").Single().Split(';')[3]);
                Assert.Equal("ASI", DBOperations.AnalyzeSelect(";;ASI;;;").Single().Split(';')[2]);
                Assert.Equal(2, DBOperations.AnalyzeSelect(";;;2026-11-01,2026-12-31;2;Потеря").Length);
            }
        }
    }
}
