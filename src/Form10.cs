using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace monitor_server
{
    public class Form10 : Form
    {
        private IContainer components = null;

        private Label label1;
        private ComboBox comboBox1;
        private Button button1;
        private Button button2;

        form10enable d;
        string region;
        TreeNode izmers;
        List<string> names = new List<string>();

        public Form10(form10enable d, string region, TreeNode izmers)
        {
            InitializeComponent();
            this.d = d;
            this.region = region;
            this.izmers = izmers;
            Text = "Головной измеритель: " + region;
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
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Location = new System.Drawing.Point(12, 42);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(300, 21);
            this.comboBox1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 75);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(145, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Назначить головным";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(167, 75);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(145, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "Закрыть";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // Form10
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 110);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form10";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Shown += new System.EventHandler(this.Form10_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form10_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void Form10_Shown(object sender, EventArgs e)
        {
            IPAddress main = Izmers.izmersIps(region)[0];
            string main_name = "не назначен";
            comboBox1.Items.Add("Нет");
            comboBox1.SelectedIndex = 0;
            foreach (TreeNode blr in izmers.Nodes)
            {
                foreach (TreeNode izmer in blr.Nodes)
                {
                    names.Add(izmer.Text);
                    comboBox1.Items.Add(izmer.Text + " (" + izmer.Tag + ")");
                    if (izmer.Tag.ToString() == main.ToString())
                    {
                        main_name = izmer.Text;
                        comboBox1.SelectedIndex = names.Count;
                    }
                }
            }
            label1.Text = "Головной измеритель: " + main_name;
            Enabled = true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            string name = "";
            if (comboBox1.SelectedIndex > 0) name = names[comboBox1.SelectedIndex - 1];
            if (!Izmers.setMainIzmer(region, name))
            {
                MessageBox.Show("Не удалось записать файл mainIzmer.ini.");
                return;
            }
            if (name == "") label1.Text = "Головной измеритель: не назначен";
            else label1.Text = "Головной измеритель: " + name;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Form10_FormClosed(object sender, FormClosedEventArgs e)
        {
            d(false);
        }
    }
}
