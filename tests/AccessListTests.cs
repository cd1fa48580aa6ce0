using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace monitor_server.Tests
{
    public class AccessListTests
    {
        static void Add(Form3 form3, string fio, string login, string password, int group)
        {
            RunFolder.Click(form3, "добавитьЗаписьToolStripMenuItem_Click");
            var form4 = (Form4)RunFolder.Field(form3, "form4");
            ((TextBox)RunFolder.Field(form4, "textBox1")).Text = fio;
            ((TextBox)RunFolder.Field(form4, "textBox2")).Text = login;
            ((TextBox)RunFolder.Field(form4, "textBox3")).Text = password;
            ((ComboBox)RunFolder.Field(form4, "comboBox1")).SelectedIndex = group;
            RunFolder.Click(form4, "button1_Click");
        }

        [Fact]
        public void UsersAddedThroughForm4AndSavedByForm3LogInWithTheirGroup()
        {
            using (var run = new RunFolder())
            {
                var form3 = new Form3(b => { });
                form3.Show();
                Application.DoEvents();
                var first = ((ListView)RunFolder.Field(form3, "listView1")).Items[0];
                Assert.Equal(new[] { "Тест", "test1", "Администратор" }, new[] { first.SubItems[1].Text, first.SubItems[2].Text, first.SubItems[4].Text });
                Add(form3, "Иванов", "admin2", "pass1", 0);
                Add(form3, "Петров", "user2", "pass2", 1);
                RunFolder.Click(form3, "сохранитьToolStripMenuItem_Click");

                Assert.Contains("Сохранение успешно завершено.", run.Messages);
                Assert.Equal("1", RunFolder.Login("admin2", "pass1"));
                Assert.Equal("2", RunFolder.Login("user2", "pass2"));
                Assert.Equal("1", RunFolder.Login("test1", "test2"));
                Assert.Equal("3", RunFolder.Login("user2", "pass1"));
            }
        }

        [Fact]
        public void Form4RefusesAnEmptyPasswordAndCancelLetsTheNextOneOpen()
        {
            using (var run = new RunFolder())
            {
                var form3 = new Form3(b => { });
                form3.Show();
                Application.DoEvents();
                RunFolder.Click(form3, "добавитьЗаписьToolStripMenuItem_Click");
                var form4 = (Form4)RunFolder.Field(form3, "form4");
                ((TextBox)RunFolder.Field(form4, "textBox2")).Text = "user3";
                RunFolder.Click(form4, "button1_Click");
                Assert.Contains("Введите логин и пароль.", run.Messages);
                Assert.True(form4.Visible);

                RunFolder.Click(form4, "button2_Click");
                Add(form3, "", "user3", "pass3", 1);
                Assert.Equal(2, ((ListView)RunFolder.Field(form3, "listView1")).Items.Count);
            }
        }
    }
}
