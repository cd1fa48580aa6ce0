using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace monitor_server
{
    public class Form8 : Form
    {
        private IContainer components = null;

        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private TextBox textBox1;
        private TextBox textBox2;
        private TextBox textBox3;
        private CheckBox checkBox1;
        private Button button1;
        private Button button2;
        private Button button3;

        form8enable d;
        dev_add dev;
        bool sent = false;
        /// <summary>
        /// Файлы списков устройств по областям, в порядке списка областей окна
        /// </summary>
        string[] oblast = { "Brest", "Gomel", "Grodno", "Minsk", "Mogilev", "Vitebsk" };

        public Form8(form8enable d, dev_add sent)
        {
            InitializeComponent();
            this.d = d;
            dev = sent;
            if (dev.mod)
            {
                comboBox1.SelectedIndex = Array.IndexOf(oblast, dev.obl);
                if (dev.type == 1) comboBox2.SelectedIndex = 0;
                else comboBox2.SelectedIndex = 1;
                textBox1.Text = dev.name;
                textBox2.Text = dev.ip;
                textBox3.Text = dev.blr;
                checkBox1.Checked = dev.take_params;
                Text = "Изменение устройства";
            }
            else
            {
                comboBox1.SelectedIndex = 0;
                comboBox2.SelectedIndex = 0;
                button2.Visible = false;
            }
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Область";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Text = "Тип";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Text = "Название";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 105);
            this.label4.Name = "label4";
            this.label4.Text = "IP-адрес";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 135);
            this.label5.Name = "label5";
            this.label5.Text = "Код BLR";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] {
            "Брестская",
            "Гомельская",
            "Гродненская",
            "Минская",
            "Могилевская",
            "Витебская"});
            this.comboBox1.Location = new System.Drawing.Point(100, 12);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(200, 21);
            this.comboBox1.TabIndex = 0;
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.Items.AddRange(new object[] {
            "Измеритель",
            "Анализатор"});
            this.comboBox2.Location = new System.Drawing.Point(100, 42);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(200, 21);
            this.comboBox2.TabIndex = 1;
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(100, 72);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(200, 20);
            this.textBox1.TabIndex = 2;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(100, 102);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(200, 20);
            this.textBox2.TabIndex = 3;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(100, 132);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(200, 20);
            this.textBox3.TabIndex = 4;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(100, 160);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.TabIndex = 5;
            this.checkBox1.Text = "Принимает параметры";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 190);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 23);
            this.button1.TabIndex = 6;
            this.button1.Text = "Сохранить";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(111, 190);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(90, 23);
            this.button2.TabIndex = 7;
            this.button2.Text = "Удалить";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(210, 190);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(90, 23);
            this.button3.TabIndex = 8;
            this.button3.Text = "Отмена";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // Form8
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(314, 225);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form8";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Добавление устройства";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form8_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            textBox3.Enabled = comboBox2.SelectedIndex == 0;
            checkBox1.Enabled = comboBox2.SelectedIndex == 0;
        }

        /// <summary>
        /// Копирует списки областей в файлы _t и убирает из них изменяемое устройство
        /// </summary>
        private void remove_device()
        {
            for (int i = 0; i < 6; i++)
                File.Copy("resources\\maps\\" + oblast[i] + ".ini", "resources\\maps\\" + oblast[i] + "_t.ini", true);

            string file = "resources\\maps\\" + dev.obl + "_t.ini";
            string[] str = File.ReadAllLines(file, Encoding.GetEncoding("Windows-1251"));
            List<string> lines = new List<string>();
            foreach (string s in str)
            {
                if (s == dev.name + "=" + dev.ip || s.StartsWith(dev.name + "=" + dev.ip + ",")) continue;
                lines.Add(s);
            }
            File.WriteAllLines(file, lines.ToArray(), Encoding.GetEncoding("Windows-1251"));
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (textBox1.Text == "" || textBox2.Text == "")
            {
                MessageBox.Show("Введите название и IP-адрес устройства.");
                return;
            }
            if (comboBox2.SelectedIndex == 0 && (textBox3.Text.Length != 5 || !textBox3.Text.StartsWith("BLR")))
            {
                MessageBox.Show("Введите код BLR измерителя (BLRnn).");
                return;
            }
            if (dev.mod) remove_device();

            dev_add result = new dev_add();
            result.mod = dev.mod;
            result.obl = oblast[comboBox1.SelectedIndex];
            result.name = textBox1.Text;
            result.ip = textBox2.Text;
            if (comboBox2.SelectedIndex == 0)
            {
                result.type = 1;
                result.blr = textBox3.Text;
                result.take_params = checkBox1.Checked;
            }
            send(result);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            remove_device();
            dev_add result = new dev_add();
            result.mod = true;
            result.del = true;
            send(result);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void send(dev_add result)
        {
            sent = true;
            d(false, result);
            Close();
        }

        private void Form8_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (sent) return;
            dev_add result = new dev_add();
            result.cancel = true;
            sent = true;
            d(false, result);
        }
    }
}
