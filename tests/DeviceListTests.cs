using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace monitor_server.Tests
{
    public class DeviceListTests
    {
        static Form7 Open()
        {
            var form7 = new Form7(b => { });
            form7.Show();
            Application.DoEvents();
            return form7;
        }

        static string Ini(string region)
        {
            return File.ReadAllText("resources/maps/" + region + ".ini", Encoding.GetEncoding("Windows-1251"));
        }

        static TreeNode Node(Form7 form7, string text)
        {
            var tree = (TreeView)RunFolder.Field(form7, "treeView1");
            Func<TreeNodeCollection, TreeNode> find = null;
            find = nodes => nodes.Cast<TreeNode>().Select(n => n.Text == text ? n : find(n.Nodes)).FirstOrDefault(n => n != null);
            return find(tree.Nodes);
        }

        static void DoubleClick(Form7 form7, TreeNode node)
        {
            RunFolder.Call(form7, "treeView1_NodeMouseDoubleClick", null, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
            Application.DoEvents();
        }

        /// <summary>Fills the open Form8 and presses one of its buttons.</summary>
        static void Device(string button, int region = 0, int type = 0, string name = null, string ip = null, string blr = null, bool take = false)
        {
            var form8 = Application.OpenForms.OfType<Form8>().Last();
            ((ComboBox)RunFolder.Field(form8, "comboBox1")).SelectedIndex = region;
            ((ComboBox)RunFolder.Field(form8, "comboBox2")).SelectedIndex = type;
            if (name != null) ((TextBox)RunFolder.Field(form8, "textBox1")).Text = name;
            if (ip != null) ((TextBox)RunFolder.Field(form8, "textBox2")).Text = ip;
            if (blr != null) ((TextBox)RunFolder.Field(form8, "textBox3")).Text = blr;
            ((CheckBox)RunFolder.Field(form8, "checkBox1")).Checked = take;
            RunFolder.Click(form8, button);
        }

        static Form7 AddTwo()
        {
            var form7 = Open();
            RunFolder.Click(form7, "добавитьУстройствоToolStripMenuItem_Click");
            Device("button1_Click", 3, 0, "РТПС Минск", "127.0.0.2", "BLR05", true);
            RunFolder.Click(form7, "добавитьУстройствоToolStripMenuItem_Click");
            Device("button1_Click", 1, 1, "РТПС Гомель", "127.0.0.3");
            return form7;
        }

        [Fact]
        public void AddedMeasurerAndAnalyzerShowInTreeAndLists()
        {
            using (var run = new RunFolder())
            {
                var form7 = AddTwo();
                Assert.Contains("РТПС Минск=127.0.0.2,BLR05,1", Ini("Minsk"));
                Assert.Contains("РТПС Гомель=127.0.0.3", Ini("Gomel"));
                Assert.Equal("127.0.0.2", Node(form7, "РТПС Минск").Tag);
                Assert.Equal("Минская", Node(form7, "РТПС Минск").Parent.Parent.Parent.Text);
                Assert.Equal("Гомельская", Node(form7, "РТПС Гомель").Parent.Parent.Text);

                RunFolder.Click(form7, "добавитьУстройствоToolStripMenuItem_Click");
                Device("button1_Click", 3, 0, "РТПС Без кода", "127.0.0.4", "");
                Assert.Contains("Введите код BLR измерителя (BLRnn).", run.Messages);
                Device("button3_Click");
                Assert.DoesNotContain("РТПС Без кода", Ini("Minsk"));
            }
        }

        [Fact]
        public void EditedMeasurerMovesToAnotherRegionWithNewIp()
        {
            using (new RunFolder())
            {
                var form7 = AddTwo();
                DoubleClick(form7, Node(form7, "РТПС Минск"));
                Device("button1_Click", 0, 0, ip: "127.0.0.5", take: true);

                Assert.DoesNotContain("РТПС Минск", Ini("Minsk"));
                Assert.Contains("РТПС Минск=127.0.0.5,BLR05,1", Ini("Brest"));
                Assert.Contains("РТПС Колодищи=192.168.1.104,BLR03,1", Ini("Brest"));
                Assert.Equal("Брестская", Node(form7, "РТПС Минск").Parent.Parent.Parent.Text);
                Assert.False(File.Exists("resources/maps/Brest_t.ini"));
            }
        }

        [Fact]
        public void HandWrittenListGroupsMeasurersByDistrictAndEditShowsTheirFlag()
        {
            using (new RunFolder())
            {
                string izmers = "РТПС Минск=127.0.0.2,BLR05,1\r\nРТПС Минск-2=127.0.0.6,BLR05,0\r\nРТПС Лида=127.0.0.7,BLR7\r\nРТПС Ивье=127.0.0.8,BLR7";
                for (int i = 1; i <= 13; i++)
                    izmers += "\r\nРТПС " + i + "=127.0.1." + i + ",BLR" + i.ToString("00") + ",0";
                RunFolder.Map("Minsk", izmers, "");
                var form7 = Open();

                var districts = Node(form7, "Минская").Nodes.Cast<TreeNode>().First(n => n.Text == "Измерители").Nodes;
                Assert.Equal(14, districts.Count);
                Assert.Equal(new[] { "РТПС Лида", "РТПС Ивье" }, Node(form7, "BLR7").Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("BLR13", Node(form7, "РТПС 13").Parent.Text);
                Assert.Equal(new[] { "РТПС Минск", "РТПС Минск-2", "РТПС 5" }, Node(form7, "BLR05").Nodes.Cast<TreeNode>().Select(n => n.Text));

                DoubleClick(form7, Node(form7, "РТПС Минск"));
                Assert.True(((CheckBox)RunFolder.Field(Application.OpenForms.OfType<Form8>().Last(), "checkBox1")).Checked);
            }
        }

        [Fact]
        public void DeniedTempFileIsReportedAndTheEditorCloses()
        {
            using (var run = new RunFolder())
            {
                string tmp = Path.Combine(run.Dir, "resources", "blr_tmp");
                Directory.CreateDirectory(tmp);
                bool open = true;
                using (new System.Threading.Timer(_ => Directory.Delete(tmp), null, 10000, -1))
                {
                    var form7 = new Form7(b => open = b);
                    form7.Show();
                    Application.DoEvents();
                }
                Assert.Contains("Нет доступа к файлу resources\\blr_tmp.", run.Messages);
                Assert.False(open);
            }
        }

        [Fact]
        public void DeletedDeviceLeavesTreeAndListAndExitRestores()
        {
            using (new RunFolder())
            {
                var form7 = AddTwo();
                DoubleClick(form7, Node(form7, "РТПС Гомель"));
                Device("button2_Click", 1, 1);

                Assert.DoesNotContain("РТПС Гомель", Ini("Gomel"));
                Assert.Null(Node(form7, "РТПС Гомель"));
                Assert.NotNull(Node(form7, "РТПС Минск"));

                RunFolder.Click(form7, "выходToolStripMenuItem_Click");
                Assert.DoesNotContain("РТПС Минск", Ini("Minsk"));
            }
        }

        [Fact]
        public void HeadMeasurerChosenInForm10IsWrittenAndShownNextTime()
        {
            using (new RunFolder())
            {
                var form7 = AddTwo();
                RunFolder.Click(form7, "сохранитьToolStripMenuItem_Click");
                Assert.Equal(3, File.ReadAllLines("resources/izmers.csv").Count(l => l.Contains("BLR")));

                DoubleClick(form7, Node(form7, "Минская").Nodes.Cast<TreeNode>().First(n => n.Text == "Измерители"));
                var form10 = Application.OpenForms.OfType<Form10>().Single();
                Assert.True(form10.Enabled);
                ((ComboBox)RunFolder.Field(form10, "comboBox1")).SelectedIndex = 1;
                RunFolder.Click(form10, "button1_Click");
                RunFolder.Click(form10, "button2_Click");

                Assert.Contains("Минская=РТПС Минск", File.ReadAllText("resources/mainIzmer.ini", Encoding.GetEncoding("Windows-1251")));
                Assert.Equal("127.0.0.2", Izmers.izmersIps("Минская")[0].ToString());
                DoubleClick(form7, Node(form7, "Минская").Nodes.Cast<TreeNode>().First(n => n.Text == "Измерители"));
                form10 = Application.OpenForms.OfType<Form10>().Single();
                Assert.Equal("Головной измеритель: РТПС Минск", ((Label)RunFolder.Field(form10, "label1")).Text);
            }
        }
    }
}
