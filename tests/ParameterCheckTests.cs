using System.Windows.Forms;
using Xunit;

namespace monitor_server.Tests
{
    public class ParameterCheckTests
    {
        static TextBox Check(Form1 form1)
        {
            RunFolder.Click(form1, "проверкаПараметровToolStripMenuItem_Click");
            return (TextBox)RunFolder.Field(form1, "textBox1");
        }

        [Fact]
        public void MeasurerWithOtherParametersIsSetToTheHeadsAndThenPasses()
        {
            using (var run = new RunFolder())
            {
                RunFolder.Map("Minsk", "Головной=127.0.0.2,BLR05,1\r\nРавный=127.0.0.3,BLR06,1\r\nДругой=127.0.0.5,BLR07,1\r\nБез параметров=127.0.0.6,BLR08,0", "");
                Izmers.createIzmersList();
                Izmers.setMainIzmer("Минская", "Головной");
                run.Measurer("127.0.0.2", "123456781");
                run.Measurer("127.0.0.3", "123456781");
                run.Measurer("127.0.0.5", "999999990");

                var form1 = new Form1();
                string first = Check(form1).Text;
                Assert.Contains("Минская, 127.0.0.3: параметры совпадают", first);
                Assert.Contains("Минская, 127.0.0.5: параметры установлены по головному измерителю", first);
                Assert.DoesNotContain("127.0.0.6", first);
                Assert.Contains("Брестская: головной измеритель не назначен.", first);

                Check(form1).Clear();
                string second = Check(form1).Text;
                Assert.Contains("Минская, 127.0.0.5: параметры совпадают", second);
                Assert.DoesNotContain("установлены", second);
            }
        }

        [Fact]
        public void SilentMeasurerIsReportedAsEmptyAnswer()
        {
            using (var run = new RunFolder())
            {
                RunFolder.Map("Minsk", "Головной=127.0.0.2,BLR05,1\r\nМолчащий=127.0.0.7,BLR06,1", "");
                Izmers.createIzmersList();
                Izmers.setMainIzmer("Минская", "Головной");
                run.Measurer("127.0.0.2", "000000000");

                Assert.Contains("Минская, 127.0.0.7: ответ измерителя пуст", Check(new Form1()).Text);
            }
        }
    }
}
