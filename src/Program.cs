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
                string login_etalon = "admi";
                string password_etalon = "Тест";

                int int1;
                int len_log    = 0;
                int len_passw  = 0;
                int[] mas1     = new int[login.Length];
                int[] mas2     = new int[password.Length];
                int[] mas3     = new int[login_etalon.Length];
                int[] masPass_etalon     = new int[password_etalon.Length];
                int savePass_len    = login.Length;
                int savePass2_len   = password.Length;
                int login_etalon_len   = login_etalon.Length;
                int savePass_etalon_len   = password_etalon.Length;
                int admin_pass_len  = 0;
                char[] buff;
                buff = new char[27];

                int1 = savePass_len ^ 71;
                buff[0] = (char)(int1);

                for(int i = 0; i < login.Length; i++)
                {
                    int1 = (int)login[i];
                    mas1[i] = (int1 ^ 38);
                    buff[0 + i + 1] = (char)(mas1[i]);
                    len_log++;
                }

                len_passw = ++len_log + 1;

                int1 = savePass2_len ^ 71;
                buff[len_log] = (char)(int1);

                for(int i = 0; i < password.Length; i++)
                {
                    int1 = (int)password[i];
                    mas2[i] = (int1 ^ 51);
                    buff[len_passw + i] = (char)(mas2[i]);
                    len_log++;
                }
                len_passw = ++len_log + 1;

                int1 = login_etalon_len ^ 71;
                buff[len_log] = (char)(int1);


                for (int i = 0; i < login_etalon.Length; i++)
                {
                    int1 = (int)login_etalon[i];
                    mas3[i] = (int1 ^ 73);
                    buff[len_passw + i] = (char)(mas3[i]);
                    len_log++;
                }

                len_passw = ++len_log + 1;

                int1 = savePass_etalon_len ^ 71;
                buff[len_log] = (char)(int1);

                for (int i = 0; i < password_etalon.Length; i++)
                {
                    int1 = (int)password_etalon[i];
                    masPass_etalon[i] = (int1 ^ 73);
                    buff[len_passw + i] = (char)(masPass_etalon[i]);
                    len_log++;
                }

                int1 = admin_pass_len ^ 71;
                buff[len_log + 1] = (char)(int1);
                int1 = 0x3B;
                buff[len_log + 2] = (char)(int1);

                int1 = 0x2E;
                buff[len_log + 3] = (char)(int1);

                int1 = 0x3B;
                buff[len_log + 4] = (char)(int1);

                int1 = 0x3B;
                buff[len_log + 5] = (char)(int1);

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
                int csvlen = csvName.Length;
                File.WriteAllText("resources\\clients.csv", csvName, Encoding.GetEncoding("Windows-1251"));
                
            }
            if(!server_work.createTables()) MessageBox.Show("Заполните списки устройств в папке resources\\maps в соответсвующих файлах.");
                
            return false;
        }
    }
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
