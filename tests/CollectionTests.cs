using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace monitor_server.Tests
{
    public class CollectionTests
    {
        /// <summary>
        /// Brest: two measurers of the default stations and one analyzer whose share holds one RF file.
        /// </summary>
        static void Devices(RunFolder run)
        {
            RunFolder.Map("Brest", "РТПС Колодищи=127.0.0.2,BLR03,1\r\nРТПС Радошковичи=127.0.0.3,BLR04,1", "РТПС Новоселье=127.0.0.4");
            Izmers.createIzmersList();
            Directory.CreateDirectory("127.0.0.4/logs");
            File.WriteAllLines("127.0.0.4/logs/ARF_01.csv", new[] {
                "No;state;date_time;class;event;detail;pid;service",
                "1;on;2026-11-05 10:30:00;2;Потеря сигнала;TS1;101;РТ1",
                "2;off;2026-11-05 11:00:00;2;Восстановление сигнала;TS1;101;РТ1" }, System.Text.Encoding.GetEncoding("Windows-1251"));
            run.Measurer("127.0.0.2", "123456781", "12;05.11 10:30;05.11 12:00", "07;06.11 08:15");
        }

        static string Collect()
        {
            var form1 = new Form1();
            RunFolder.Click(form1, "сборЛоговToolStripMenuItem_Click");
            return ((TextBox)RunFolder.Field(form1, "textBox1")).Text;
        }

        [Fact]
        public void MeasurerAndAnalyzerLogsReachTheDatabaseUnderTheirStation()
        {
            using (var run = new RunFolder())
            {
                Devices(run);
                run.Measurer("127.0.0.3", "123456781", "33;01.12 23:59");
                File.WriteAllLines("127.0.0.4/logs/AAS_01.csv", new[] { "No;state;date_time;class;event;detail;pid;service;",
                    "1;on;2026-11-06 09:00:00;2;Потеря ASI;TS1;101;РТ1;" }, System.Text.Encoding.GetEncoding("Windows-1251"));
                File.WriteAllText("127.0.0.4/logs/ATS_01.csv", "");
                string report = Collect();

                Assert.Contains("Загружено файлов: 5", report);
                Assert.True(File.Exists("resources/logs/РТПС Новоселье;analiz;RF.csv"));
                Assert.False(File.Exists("127.0.0.4/logs/ARF_01.csv"));
                string year = DateTime.Now.Year.ToString();
                Assert.Equal(1, RunFolder.Count("select count(*) from log_izmer where idrtps = 1 and avariya = '12' and errdate = '" + year + "-11-05 10:30' and repdate = '" + year + "-11-05 12:00'"));
                Assert.Equal(1, RunFolder.Count("select count(*) from log_izmer where idrtps = 1 and avariya = '07' and repdate = '1111-11-11 11:11:11'"));
                Assert.Equal(1, RunFolder.Count("select count(*) from log_izmer where idrtps = 2 and avariya = '33'"));
                Assert.Equal(1, RunFolder.Count("select count(*) from log_analyze where idrtps = 3 and state = 'on' and date_time = '2026-11-05 10:30:00' and vhod_vihod = 'RF' and event = 'Потеря сигнала'"));
                Assert.Equal(1, RunFolder.Count("select count(*) from log_analyze where idrtps = 3 and vhod_vihod = 'ASI' and event = 'Потеря ASI'"));
                Assert.Equal(3, RunFolder.Count("select count(*) from log_analyze"));
            }
        }

        [Fact]
        public void MissingMapsFolderIsMadeWithItsLists()
        {
            using (new RunFolder())
            {
                Directory.Delete("resources/maps", true);
                var analizators = new System.Collections.Generic.List<Analiz>();
                Assert.Equal("", server_work.Analizators(ref analizators));
                Assert.Single(analizators);
                Assert.True(File.Exists("resources/maps/Vitebsk.ini"));
            }
        }

        [Fact]
        public void CollectingTwiceAddsNoDuplicateRow()
        {
            using (var run = new RunFolder())
            {
                Devices(run);
                Collect();
                Collect();
                Assert.Equal(2, RunFolder.Count("select count(*) from log_izmer"));
                Assert.Equal(2, RunFolder.Count("select count(*) from log_analyze"));
                Assert.Equal(3, RunFolder.Count("select curmaxid from curmaxids where id = 1"));
            }
        }

        [Fact]
        public void SilentMeasurerIsSkippedAndTheOthersLoad()
        {
            using (var run = new RunFolder())
            {
                Devices(run);
                string report = Collect();
                Assert.Contains("Загружено файлов: 2", report);
                Assert.False(File.Exists("resources/logs/РТПС Радошковичи;izmer.csv"));
                Assert.Equal(2, RunFolder.Count("select count(*) from log_izmer where idrtps = 1"));
                Assert.Equal(0, RunFolder.Count("select count(*) from log_izmer where idrtps = 2"));
            }
        }
    }
}
