/*
 * Starts the desktop application. It records the working directory, routes unhandled exceptions to
 * a message box, prepares the resources folder, and then opens the main form. FirstStart creates
 * the missing folder, the access file and the clients list, and asks server_work to create its
 * tables. It returns true only when it lacks write rights, which stops startup. The
 * System.Data.dll check runs only after that setup succeeds, so a missing file stops the program
 * before Form1 is shown.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace monitor_server
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            curDir.curDirectory = Directory.GetCurrentDirectory();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            AppDomain.CurrentDomain.UnhandledException += dom_UnhandledException;
            // Short-circuit order means Dependences is not checked when FirstStart reports a
            // failure.
            if(!FirstStart() && Dependences()) Application.Run(new Form1());
        }
        private static void dom_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.ExceptionObject.ToString(), "Unexpected error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Проверяет доступность файлов, необходимых для работы процесса
        /// </summary>
        private static bool Dependences()
        {
            if(!File.Exists(@"C:\Windows\Microsoft.NET\Framework\v2.0.50727\System.Data.dll"))
            {
                MessageBox.Show("Файл C:\\Windows\\Microsoft.NET\\Framework\\v2.0.50727\\System.Data.dll не найден.\nРабота программы будет прекращена.");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Создает файл со списками устройств и доступом к базе
        /// </summary>
        private static bool FirstStart()
        {
            if(!Directory.Exists("resources"))
            {
                try
                {
                    Directory.CreateDirectory("resources");
                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show("Недостаточно прав для работы в директории программы.\r\nПерезапустите программу с правами для записи.", "Ошибка");
                    return true;
                }   
            }
            
            // The placeholder write doubles as a write-permission check before the encoded record
            // is built.
            if (!File.Exists("resources\\access"))
            {
                try
                {
                    File.WriteAllText("resources\\access", " ");
                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show("Недостаточно прав для работы в директории программы.\r\nПерезапустите программу с правами для записи.", "Ошибка");
                    return true;
                }
                string login = "test1";
                string password = "test2";
                string group = "admi";
                string fio = "Тест";

                int pos = 0;
                int field_start = 0;
                int note_len = 0;
                // Sized for these values: 1+5 login chars, 1+5 password chars, 1+4 group chars,
                // 1+4 name chars, then 5 closing chars, for 27 in all; longer values would not
                // fit.
                char[] buff = new char[27];

                buff[0] = (char)(login.Length ^ 71);

                for(int i = 0; i < login.Length; i++)
                {
                    buff[0 + i + 1] = (char)(login[i] ^ 38);
                    pos++;
                }

                // Skips past the length cell. After a 5-char login, pos becomes 6 for the password
                // length and field_start 7 for its characters.
                field_start = ++pos + 1;

                buff[pos] = (char)(password.Length ^ 71);

                for(int i = 0; i < password.Length; i++)
                {
                    buff[field_start + i] = (char)(password[i] ^ 51);
                    pos++;
                }
                field_start = ++pos + 1;

                buff[pos] = (char)(group.Length ^ 71);


                for (int i = 0; i < group.Length; i++)
                {
                    buff[field_start + i] = (char)(group[i] ^ 73);
                    pos++;
                }

                field_start = ++pos + 1;

                buff[pos] = (char)(fio.Length ^ 71);

                for (int i = 0; i < fio.Length; i++)
                {
                    buff[field_start + i] = (char)(fio[i] ^ 73);
                    pos++;
                }

                // The next free cell after the name holds the empty note length; the four
                // separator characters follow it and end at index 26.
                buff[pos + 1] = (char)(note_len ^ 71);
                buff[pos + 2] = ';';
                buff[pos + 3] = '.';
                buff[pos + 4] = ';';
                buff[pos + 5] = ';';

                File.WriteAllText("resources\\access", new string(buff));
            }
            if(!File.Exists("resources\\clients.csv"))
            {
                MessageBox.Show("Перед запуском сервера заполните список областных центров мониторинга в файле Clients.csv в папке resources.");
                string csvName = "Область;IP-адрес клиентов (разделять запятой);\r\n";
                csvName += "Брест;;\r\n";
                csvName += "Витебск;;\r\n";
                csvName += "Гомель;;\r\n";
                csvName += "Гродно;;\r\n";
                csvName += "Минск;127.0.0.1;\r\n"; 
                csvName += "Могилев;;\r\n";
                File.WriteAllText("resources\\clients.csv", csvName, Encoding.GetEncoding("Windows-1251"));
                
            }
            // A false result only shows a hint; startup still continues.
            if(!server_work.createTables()) MessageBox.Show("Заполните списки устройств в папке resources\\maps в соответсвующих файлах.");
                
            return false;
        }
    }
    /// <summary>
    /// Holds the startup working directory that Main records before any form opens.
    /// </summary>
    static class curDir
    {
        private static string dir;
        public static string curDirectory
        {
            get { return dir; }
            set { dir = value; }
        }
    }
}
