/*
 * Shows and edits an access list stored in resources\access. Each record holds login, password,
 * group, full name and note as length-prefixed fields. Every length character is XORed with one
 * key, and each field's characters with that field's key. Records end with the four characters
 * ;.;; and each one fills a row of listView1. Form3_Shown decodes the file into rows and sets
 * count. add_user, the double-click handler and column sorting then change the rows, and the save
 * handler encodes them back in the same field order. Adding goes through a Form4 window, which
 * reports back via add_user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace monitor_server
{
    public class Form3 : Form
    {
        private IContainer components = null;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem менюToolStripMenuItem;
        private ToolStripMenuItem сохранитьToolStripMenuItem;
        private ToolStripMenuItem выйтиToolStripMenuItem;
        private ListView listView1;
        private ToolStripMenuItem редактированиеToolStripMenuItem;
        private ToolStripMenuItem добавитьЗаписьToolStripMenuItem;
        private ToolStripMenuItem удалитьЗаписьToolStripMenuItem;
        
        /// <summary>
        /// item keeps the rows built while loading. offset[i] is the index in the file text where
        /// record i starts; each entry is derived from the one before it.
        /// </summary>
        ListViewItem[] item;
        int[] offset;
        /// <summary>
        /// count must match the number of rows in listView1, because saving and renumbering loop
        /// over the first count items. preColumn is the column clicked last and starts at 0.
        /// </summary>
        private int count, preColumn = 0;
        /// <summary>
        /// xor_len is applied to every length character, xor_login to login characters and xor_pass
        /// to password characters. xor_other covers group, full name and note. Loading and saving
        /// must pair fields and keys the same way or the file will not read back.
        /// </summary>
        private int xor_len = 0b01000111, xor_login = 0b00100110, xor_pass = 0b00110011, xor_other = 0b01001001;
        formenable d;

        public Form3(formenable sender)
        {
            InitializeComponent();
            d = sender;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.менюToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сохранитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.выйтиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.редактированиеToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.добавитьЗаписьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.удалитьЗаписьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listView1 = new System.Windows.Forms.ListView();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.менюToolStripMenuItem,
            this.редактированиеToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(579, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // менюToolStripMenuItem
            // 
            this.менюToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.сохранитьToolStripMenuItem,
            this.выйтиToolStripMenuItem});
            this.менюToolStripMenuItem.Name = "менюToolStripMenuItem";
            this.менюToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.менюToolStripMenuItem.Text = "Меню";
            // 
            // сохранитьToolStripMenuItem
            // 
            this.сохранитьToolStripMenuItem.Name = "сохранитьToolStripMenuItem";
            this.сохранитьToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.сохранитьToolStripMenuItem.Text = "Сохранить";
            this.сохранитьToolStripMenuItem.Click += new System.EventHandler(this.сохранитьToolStripMenuItem_Click);
            // 
            // выйтиToolStripMenuItem
            // 
            this.выйтиToolStripMenuItem.Name = "выйтиToolStripMenuItem";
            this.выйтиToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.выйтиToolStripMenuItem.Text = "Выйти";
            this.выйтиToolStripMenuItem.Click += new System.EventHandler(this.выйтиToolStripMenuItem_Click);
            // 
            // редактированиеToolStripMenuItem
            // 
            this.редактированиеToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.добавитьЗаписьToolStripMenuItem,
            this.удалитьЗаписьToolStripMenuItem});
            this.редактированиеToolStripMenuItem.Name = "редактированиеToolStripMenuItem";
            this.редактированиеToolStripMenuItem.Size = new System.Drawing.Size(108, 20);
            this.редактированиеToolStripMenuItem.Text = "Редактирование";
            // 
            // добавитьЗаписьToolStripMenuItem
            // 
            this.добавитьЗаписьToolStripMenuItem.Name = "добавитьЗаписьToolStripMenuItem";
            this.добавитьЗаписьToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.добавитьЗаписьToolStripMenuItem.Text = "Добавить запись";
            this.добавитьЗаписьToolStripMenuItem.Click += new System.EventHandler(this.добавитьЗаписьToolStripMenuItem_Click);
            // 
            // удалитьЗаписьToolStripMenuItem
            // 
            this.удалитьЗаписьToolStripMenuItem.Name = "удалитьЗаписьToolStripMenuItem";
            this.удалитьЗаписьToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.удалитьЗаписьToolStripMenuItem.Text = "Удалить запись";
            this.удалитьЗаписьToolStripMenuItem.Click += new System.EventHandler(this.удалитьЗаписьToolStripMenuItem_Click);
            // 
            // listView1
            // 
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.Location = new System.Drawing.Point(0, 24);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(579, 222);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
            // 
            // Form3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(579, 246);
            this.ControlBox = false;
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form3";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Список доступа";
            this.Shown += new System.EventHandler(this.Form3_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        Form4 form4 = null;
        /// <summary>
        /// Set when a Form4 is opened; add_user receives its new value back from that window, so
        /// only one add window is open at a time.
        /// </summary>
        bool form4_open = false;

        /// <summary>
        /// Callback handed to Form4. A row whose Text is "empty" only resets form4_open; any other
        /// row is numbered count+1 and appended, which keeps count equal to the row total.
        /// </summary>
        private void add_user(bool param, ListViewItem LVi)
        {
            form4_open = param;
            if (LVi.Text != "empty")
            {
                LVi.Text = (++count).ToString();
                listView1.Items.Add(LVi);
            }
        }

        private void выйтиToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The delegate from the constructor is called with false before closing, as on the
            // failed-load path in Form3_Shown.
            d(false);
            this.Close();
        }

        private void Form3_Shown(object sender, EventArgs e)
        {
            string s = "";
            DialogResult result;
            string login, pass, privilege, note, fio;
            int len_login, len_other1, len_other2, len_other3;
            int i;

            listView1.View = View.Details;
            listView1.FullRowSelect = true;

            // Column order fixes the subitem indices that saving and the comparer rely on: 1 full
            // name, 2 login, 3 password, 4 group, 5 note.
            listView1.Columns.Add("№");
            listView1.Columns[listView1.Columns.Count - 1].Width = 25;
            listView1.Columns.Add("Фамилия Имя Отчество");
            listView1.Columns[listView1.Columns.Count - 1].Width = 150;
            listView1.Columns.Add("Логин");
            listView1.Columns[listView1.Columns.Count - 1].Width = 100;
            listView1.Columns.Add("Пароль");
            listView1.Columns[listView1.Columns.Count - 1].Width = 100;
            listView1.Columns.Add("Группа");
            listView1.Columns[listView1.Columns.Count - 1].Width = 100;
            listView1.Columns.Add("Примечание");
            listView1.Columns[listView1.Columns.Count - 1].Width = 100;

            Enabled = true;

            string encr = "";

            // Retries the read as long as the user picks Retry; Cancel disposes the form and
            // returns without loading.
            while (true)
            {
                try
                {
                    encr = File.ReadAllText("resources\\access");
                }
                catch (Exception)
                {
                    result = MessageBox.Show("Файл используется другим процессом",
                          "Ошибка доступа", MessageBoxButtons.RetryCancel);
                    if (result == DialogResult.Retry)
                        continue;
                    else
                    {
                        Dispose();
                        d(false);
                        return;
                    }
                }
                break;
            }

            int str_count = 0;

            // Each ;.;; found counts one record. The bound Length-3 keeps encr[i+3] inside the
            // string; text under four characters gives zero records.
            for (i = 0; i < encr.Length - 3; i++)
            {
                if (encr[i] == ';' && encr[i + 1] == '.' && encr[i + 2] == ';' && encr[i + 3] == ';')
                    str_count++;
            }

            offset = new int[str_count];
            if (str_count > 0)
                offset[0] = 0;

            int len_pass = 0;

            item = new ListViewItem[str_count];
            for (i = 0; i < str_count; i++)
            {
                // A record's first character, XORed with xor_len, gives the login length; the
                // login characters follow it directly.
                len_login = Convert.ToInt32(encr[offset[i]]) ^ xor_len;

                int j = 0;
                for (; j < len_login; j++)
                {
                    int a = encr[offset[i] + 1 + j] ^ xor_login;
                    s += ((char)a).ToString();
                }
                login = s;
                s = "";
                // The password length character sits just after the login characters. With offset
                // 0 and a login of 5, it is at index 6 and the password starts at 7.
                len_pass = Convert.ToInt32(encr[len_login + 1 + offset[i]]) ^ xor_len;
                j = 0;
                for (; j < len_pass; j++)
                {
                    int a = encr[len_login + 1 + offset[i] + 1 + j] ^ xor_pass;
                    s += ((char)a).ToString();
                }
                pass = s;
                s = "";
                len_other1 = Convert.ToInt32(encr[len_login + len_pass + 2 + offset[i]]) ^ xor_len;
                j = 0;
                for (; j < len_other1; j++)
                {
                    int a = encr[len_login + len_pass + 2 + offset[i] + 1 + j] ^ xor_other;
                    s += ((char)a).ToString();
                }
                // Only the group text "admi" maps to the administrator label; any other decoded
                // group is shown as a regular user.
                if (s == "admi")
                    privilege = "Администратор";
                else
                    privilege = "Пользователь";
                s = "";

                len_other2 = Convert.ToInt32(encr[len_login + len_pass + len_other1 + 3 + offset[i]]) ^ xor_len;
                j = 0;
                for (; j < len_other2; j++)
                {
                    int a = encr[len_login + len_pass + len_other1 + 3 + offset[i] + 1 + j] ^ xor_other;
                    s += ((char)a).ToString();
                }
                fio = s;
                s = "";

                len_other3 = Convert.ToInt32(encr[len_login + len_pass + len_other1 + len_other2 + 4 + offset[i]]) ^ xor_len;
                j = 0;
                for (; j < len_other3; j++)
                {
                    int a = encr[len_login + len_pass + len_other1 + len_other2 + 4 + offset[i] + 1 + j] ^ xor_other;
                    s += ((char)a).ToString();
                }
                note = s;
                s = "";
                if (i != str_count - 1)
                {
                    // The next record starts after the five fields, five length characters and
                    // four separator characters. For lengths 5, 6, 4, 10 and 3 at offset 0, that
                    // is 28+9 = 37.
                    offset[i + 1] = len_login + len_pass + len_other1 + len_other2 + len_other3 + 9 + offset[i];
                }
                item[i] = new ListViewItem((i+1).ToString());
                item[i].SubItems.Add(fio);
                item[i].SubItems.Add(login);
                item[i].SubItems.Add(pass);
                item[i].SubItems.Add(privilege);
                item[i].SubItems.Add(note);
                listView1.Items.Add(item[i]);
            }
            // After the loop i equals str_count, so count starts as the number of loaded rows.
            count = i;
        }
        
        /// <summary>
        /// Static, so the sort direction is shared by every Form3 instance. The comparer reads it
        /// on each comparison instead of copying it.
        /// </summary>
        static bool ascending = true;

        class ListViewItemComparer : System.Collections.IComparer
        {
            private int col;
            public ListViewItemComparer(int column)
            {
                // The row-number column has no sortable value of its own, so clicking it sorts by
                // full name (subitem 1).
                if (column == 0)
                    col = 1;
                else
                    col = column;
            }
            public int Compare(object x, object y)
            {
                // Compares as text with String.Compare, so numbers in a column sort as strings:
                // "10" comes before "9".
                int result = String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
                if (!ascending)
                    result *= -1;
                return result;
            }
        }

        private void добавитьЗаписьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //добавление записи на этой форме
            if (!form4_open)
            {
                // add_user is passed as the callback; Owner keeps the add window tied to this
                // form.
                form4 = new Form4(new form4enable(add_user));
                form4_open = true;
                form4.Owner = this;
                form4.Show();
            }
            else MessageBox.Show("Окно редактирования уже открыто.");
        }

        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Direction flips when the same column is clicked again. Columns 0 and 1 count as the
            // same column, since both sort by full name. From the start (preColumn 0), a first
            // click on column 1 flips the direction.
            if ((preColumn == e.Column) || ((e.Column==0||e.Column==1) && (preColumn == 0 || preColumn == 1)))
                ascending = !ascending;
            preColumn = e.Column;
            // Assigning a new sorter sorts the list at once, so the renumbering below sees the new
            // order.
            listView1.ListViewItemSorter = new ListViewItemComparer(e.Column);
            // Rewrites the number column as display position plus one after sorting.
            for (int i = 0; i < count; i++)
                listView1.Items[i].Text = (listView1.Items[i].Index + 1).ToString();
        }

        private void сохранитьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Makes a backup before deleting the file; the write failure path below restores the
            // file from it.
            System.IO.File.Copy("resources\\access", "resources\\access_backup", true);
            try
            {
                System.IO.File.Delete("resources\\access");
            }
            catch (Exception)
            {
                MessageBox.Show("Невозможно получить доступ к файлу.");
                // Deleting the original failed, so the backup is no longer needed and is removed.
                System.IO.File.Delete("resources\\access_backup");
                return;
            }

            string group = "";
            string encr = "";
            int len_temp, temp, i, j;

            for (i = 0; i < count; i++)
            {
                // Fields are written in reading order: login, password, group, full name, note.
                // Each is a length character XORed with xor_len, followed by its XORed characters.
                len_temp = listView1.Items[i].SubItems[2].Text.Length ^ xor_len;
                encr += Convert.ToChar(len_temp);
                for (j = 0; j < listView1.Items[i].SubItems[2].Text.Length; j++)
                {
                    temp = listView1.Items[i].SubItems[2].Text[j];
                    temp ^= xor_login;
                    //добавление уже зашифрованных символов в строку encr
                    encr += Convert.ToChar(temp);
                }

                len_temp = listView1.Items[i].SubItems[3].Text.Length ^ xor_len;
                encr += Convert.ToChar(len_temp);
                for (j = 0; j < listView1.Items[i].SubItems[3].Text.Length; j++)
                {
                    temp = listView1.Items[i].SubItems[3].Text[j];
                    temp ^= xor_pass;
                    encr += Convert.ToChar(temp);
                }

                // The group field always gets length 4, matching the four characters of "admi" or
                // "user" written below.
                len_temp = 4 ^ xor_len;
                encr += Convert.ToChar(len_temp);
                switch(listView1.Items[i].SubItems[4].Text)
                {
                    case "Администратор":
                        group = "admi";
                        break;
                    case "Пользователь":
                        group = "user";
                        break;
                }
                for (j = 0; j < 4; j++)
                {
                    temp = group[j];
                    temp ^= xor_other;
                    encr += Convert.ToChar(temp);
                }

                len_temp = listView1.Items[i].SubItems[1].Text.Length ^ xor_len;
                encr += Convert.ToChar(len_temp);
                for (j = 0; j < listView1.Items[i].SubItems[1].Text.Length; j++)
                {
                    temp = listView1.Items[i].SubItems[1].Text[j];
                    temp ^= xor_other;
                    encr += Convert.ToChar(temp);
                }

                len_temp = listView1.Items[i].SubItems[5].Text.Length ^ xor_len;
                encr += Convert.ToChar(len_temp);
                for (j = 0; j < listView1.Items[i].SubItems[5].Text.Length; j++)
                {
                    temp = listView1.Items[i].SubItems[5].Text[j];
                    temp ^= xor_other;
                    encr += Convert.ToChar(temp);
                }
                // Record terminator, which Form3_Shown counts to find how many records there are.
                encr += ";.;;";
            }

            try
            {
                File.WriteAllText("resources\\access", encr);
            }
            catch (Exception)
            {
                // Writing failed after the original was deleted, so the backup is copied back into
                // place.
                File.Copy("resources\\access_backup", "resources\\access", true);
                MessageBox.Show("Невозможно получить доступ к файлу.");
                return;
            }
            File.Delete("resources\\access_backup");

            MessageBox.Show("Сохранение успешно завершено.");
        }

        private void удалитьЗаписьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Чтобы удалить запись, дважды щелкните по строке с необходимой записью.");
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a left double-click offers deletion; the row affected is listView1.FocusedItem.
            if (e.Button != MouseButtons.Left)
                return;
            DialogResult result = MessageBox.Show("Вы действительно хотите удалить запись о пользователе " + 
                listView1.FocusedItem.SubItems[1].Text + "?", "", MessageBoxButtons.OKCancel);
            if (result == DialogResult.Cancel)
                return;
            // count is decremented so it matches the rows again. Row numbers of the remaining
            // items stay as they are until the next column click renumbers them.
            listView1.FocusedItem.Remove();
            count--;
        }
    }
}
