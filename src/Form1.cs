using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace monitor_server
{
    public class Form1 : Form
    {
        private IContainer components = null;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem списокДоступаToolStripMenuItem;
        private ToolStripMenuItem списокУстройствToolStripMenuItem;
        private ToolStripMenuItem сборЛоговToolStripMenuItem;
        private ToolStripMenuItem проверкаПараметровToolStripMenuItem;
        private ToolStripMenuItem журналСобытийToolStripMenuItem;
        private ToolStripMenuItem выходToolStripMenuItem;
        private TextBox textBox1;

        /// <summary>
        /// TCP порт, на котором сервер принимает запросы областных центров мониторинга
        /// </summary>
        private const int clientPort = 25002;
        private TcpListener listener;
        /// <summary>
        /// Права вошедшего пользователя: 1 - администратор, 2 - пользователь
        /// </summary>
        int access = 0;
        bool form3_open = false;
        bool form7_open = false;

        public Form1()
        {
            InitializeComponent();
            server_work.createTables();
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
            this.списокДоступаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.списокУстройствToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сборЛоговToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.проверкаПараметровToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.журналСобытийToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.выходToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.списокДоступаToolStripMenuItem,
            this.списокУстройствToolStripMenuItem,
            this.сборЛоговToolStripMenuItem,
            this.проверкаПараметровToolStripMenuItem,
            this.журналСобытийToolStripMenuItem,
            this.выходToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(834, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // списокДоступаToolStripMenuItem
            // 
            this.списокДоступаToolStripMenuItem.Name = "списокДоступаToolStripMenuItem";
            this.списокДоступаToolStripMenuItem.Text = "Список доступа";
            this.списокДоступаToolStripMenuItem.Click += new System.EventHandler(this.списокДоступаToolStripMenuItem_Click);
            // 
            // списокУстройствToolStripMenuItem
            // 
            this.списокУстройствToolStripMenuItem.Name = "списокУстройствToolStripMenuItem";
            this.списокУстройствToolStripMenuItem.Text = "Список устройств";
            this.списокУстройствToolStripMenuItem.Click += new System.EventHandler(this.списокУстройствToolStripMenuItem_Click);
            // 
            // сборЛоговToolStripMenuItem
            // 
            this.сборЛоговToolStripMenuItem.Name = "сборЛоговToolStripMenuItem";
            this.сборЛоговToolStripMenuItem.Text = "Сбор логов";
            this.сборЛоговToolStripMenuItem.Click += new System.EventHandler(this.сборЛоговToolStripMenuItem_Click);
            // 
            // проверкаПараметровToolStripMenuItem
            // 
            this.проверкаПараметровToolStripMenuItem.Name = "проверкаПараметровToolStripMenuItem";
            this.проверкаПараметровToolStripMenuItem.Text = "Проверка параметров";
            this.проверкаПараметровToolStripMenuItem.Click += new System.EventHandler(this.проверкаПараметровToolStripMenuItem_Click);
            // 
            // журналСобытийToolStripMenuItem
            // 
            this.журналСобытийToolStripMenuItem.Name = "журналСобытийToolStripMenuItem";
            this.журналСобытийToolStripMenuItem.Text = "Журнал событий";
            this.журналСобытийToolStripMenuItem.Click += new System.EventHandler(this.журналСобытийToolStripMenuItem_Click);
            // 
            // выходToolStripMenuItem
            // 
            this.выходToolStripMenuItem.Name = "выходToolStripMenuItem";
            this.выходToolStripMenuItem.Text = "Выход";
            this.выходToolStripMenuItem.Click += new System.EventHandler(this.выходToolStripMenuItem_Click);
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(0, 24);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(834, 337);
            this.textBox1.TabIndex = 1;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 361);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Сервер мониторинга";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private int check_access(int l, byte[] Log, int p, byte[] pass)
        {
            access = server_work.AccessGainig(l, Log, p, pass);
            return access;
        }

        void form3_closed(bool param)
        {
            form3_open = param;
        }

        void form7_closed(bool param)
        {
            form7_open = param;
        }

        /// <summary>
        /// Выводит строку в окно сервера
        /// </summary>
        void text(String a)
        {
            if (textBox1.InvokeRequired)
            {
                textBox1.Invoke(new text_b(text), a);
                return;
            }
            textBox1.AppendText(a + "\r\n");
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Form5 form5 = new Form5(new form5enable(check_access));
            if (form5.ShowDialog() != DialogResult.OK)
            {
                Close();
                return;
            }
            if (access != 1)
            {
                списокДоступаToolStripMenuItem.Visible = false;
                списокУстройствToolStripMenuItem.Visible = false;
            }

            switch (DBOperations.RetreiveServerName())
            {
                case 1:
                    break;
                case 2:
                    MessageBox.Show("Файл resources\\DBServerName.txt не найден.\nРабота с базой данных невозможна.");
                    break;
                default:
                    MessageBox.Show("Нет подключения к базе данных.");
                    break;
            }
            startServer();
        }

        /// <summary>
        /// Запускает прием запросов клиентов на порту clientPort
        /// </summary>
        private void startServer()
        {
            try
            {
                listener = new TcpListener(IPAddress.Any, clientPort);
                listener.Start();
            }
            catch (SocketException)
            {
                text("Порт " + clientPort + " занят: запросы клиентов не принимаются.");
                return;
            }
            Thread thread = new Thread(acceptClients);
            thread.IsBackground = true;
            thread.Start();
            text("Сервер запущен, порт " + clientPort + ".");
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (listener != null) listener.Stop();
        }

        private void выходToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void списокДоступаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!form3_open)
            {
                form3_open = true;
                Form3 form3 = new Form3(new formenable(form3_closed));
                form3.Owner = this;
                form3.Show();
            }
            else MessageBox.Show("Окно списка доступа уже открыто.");
        }

        private void списокУстройствToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!form7_open)
            {
                form7_open = true;
                Form7 form7 = new Form7(new formenable(form7_closed));
                form7.Owner = this;
                form7.Show();
            }
            else MessageBox.Show("Окно списка устройств уже открыто.");
        }

        private void сборЛоговToolStripMenuItem_Click(object sender, EventArgs e)
        {
            text("Сбор логов " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            if (!Izmers.makeCSV())
                text("Файл resources\\izmers.csv не найден: логи измерителей не собраны.");

            List<Analiz> analizators = new List<Analiz>();
            string file = server_work.Analizators(ref analizators);
            if (file != "")
                text("Ошибка чтения файла resources\\" + file);
            int failed = 0;
            foreach (Analiz a in analizators)
            {
                try
                {
                    if (!a.makeCSV()) failed++;
                }
                catch (Exception ex)
                {
                    text("Ошибка сбора логов анализатора: " + ex.Message);
                }
            }
            if (failed > 0)
                text("Папка логов недоступна у анализаторов: " + failed);

            int loaded = 0;
            foreach (FileInfo f in new DirectoryInfo("resources\\logs").GetFiles("*.csv"))
            {
                int result;
                try
                {
                    result = DBOperations.UpdateBD_FromCSV("resources\\logs\\" + f.Name);
                }
                catch (Exception ex)
                {
                    text("Ошибка загрузки " + f.Name + ": " + ex.Message);
                    continue;
                }
                if (result == 1) loaded++;
                else text("Ошибка загрузки " + f.Name + ", код " + result);
            }
            text("Загружено файлов: " + loaded);
        }

        private void проверкаПараметровToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string[] obls;
            switch (Izmers.activeObls(out obls))
            {
                case 2:
                    text("Файл resources\\izmers.csv не найден.");
                    return;
                case 3:
                    text("В списке измерителей нет областей.");
                    return;
            }
            foreach (string obl in obls)
            {
                IPAddress[] ips = Izmers.izmersIps(obl);
                if (ips[0].Equals(IPAddress.Parse("0.0.0.0")))
                {
                    text(obl + ": головной измеритель не назначен.");
                    continue;
                }
                if (ips[0].Equals(IPAddress.Parse("1.1.1.1")) || ips[0].Equals(IPAddress.Parse("2.2.2.2")))
                {
                    text(obl + ": ошибка чтения файла resources\\izmers.csv.");
                    continue;
                }
                byte[] etalon = Izmers.getEtalon(ips[0]);
                for (int i = 1; i < ips.Length; i++)
                {
                    string result;
                    switch (Izmers.checkParams(ips[i], etalon))
                    {
                        case 2:
                            result = "параметры установлены по головному измерителю";
                            break;
                        case 3:
                            result = "длина ответа не совпадает с параметрами головного измерителя";
                            break;
                        case 4:
                            result = "ответ измерителя пуст";
                            break;
                        case 5:
                            result = "параметры совпадают";
                            break;
                        default:
                            result = "ошибка установки параметров";
                            break;
                    }
                    text(obl + ", " + ips[i] + ": " + result);
                }
            }
        }

        private void журналСобытийToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DBOperations.DBConnect();
            string[] rows = DBOperations.EventJournalSelect();
            if (rows.Length == 1 && rows[0].StartsWith("err"))
            {
                MessageBox.Show("Ошибка чтения журнала событий (" + rows[0] + ").");
                return;
            }
            text("Журнал событий (область; запрос; начало; окончание):");
            foreach (string row in rows)
                text(row);
        }

        private void acceptClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                Thread thread = new Thread(() => serveClient(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Принимает одну строку запроса клиента и отправляет ему найденные записи
        /// </summary>
        private void serveClient(TcpClient client)
        {
            string ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
            string region = server_work.DetermineRegion(ip);
            if (region == "not_found" || region == "false")
            {
                client.Close();
                return;
            }
            try
            {
                client.ReceiveTimeout = 10000;
                NetworkStream stream = client.GetStream();
                string request = new StreamReader(stream, Encoding.GetEncoding("Windows-1251")).ReadLine();
                if (request != null)
                {
                    string[] rows = (string[])Invoke(new Func<string, string, string, string[]>(answerClient), region, ip, request);
                    StreamWriter sw = new StreamWriter(stream, Encoding.GetEncoding("Windows-1251"));
                    foreach (string row in rows)
                        sw.WriteLine(row);
                    sw.Flush();
                }
            }
            catch (Exception ex)
            {
                text("Ошибка обслуживания клиента " + ip + ": " + ex.Message);
            }
            client.Close();
        }

        /// <summary>
        /// Выполняет запрос клиента к базе и отмечает его в журнале событий
        /// </summary>
        private string[] answerClient(string region, string ip, string request)
        {
            string details = ip + " " + request;
            string date1 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            DBOperations.DBConnect();
            DBOperations.EventJournalUpdate(region, details, date1);
            string filter = request.Substring(request.IndexOf(';') + 1);
            string[] rows;
            switch (request.Split(';')[0])
            {
                case "izmer":
                    rows = DBOperations.IzmerSelect(filter);
                    break;
                case "analiz":
                    rows = DBOperations.AnalyzeSelect(filter);
                    break;
                default:
                    rows = new string[0];
                    break;
            }
            DBOperations.EventJournalUpdate(region, details, date1, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            text(region + ", " + details + ": записей " + rows.Length);
            return rows;
        }
    }
}
