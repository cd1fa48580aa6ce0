using System;
using System.Linq;
using System.IO;

namespace monitor_server
{
    class Analiz
    {
        private String ip;
        private String name;

        public Analiz(String ip, String name)
        {
            this.ip = ip; 
            this.name = name;
        }
        public bool makeCSV()
        {
            if (!System.IO.Directory.Exists("\\\\" + ip + "\\logs\\")) return false;

            string target;
            DirectoryInfo dir = new DirectoryInfo("\\\\" + ip + "\\logs\\"); // путь к папке,
            // берется из параметров
            FileInfo[] files = dir.GetFiles("*.csv"); // выбор файлов только с разрешением .csv
            for (int i = 0; i < files.Length; i++) // цикл по всем файлам используется для прохода по всем файлам
            {
                string s = files[i].Name.Substring(1, 2);

                switch (s)
                {
                    case "RF":
                        break;
                    case "AS":
                        s = "ASI";
                        break;
                }

                // Работа с именами файлов завершена
                string[] parseStrings = new String[6];
                parseStrings[0] = curDir.curDirectory;
                parseStrings[1] = "\\resources\\logs\\";
                parseStrings[2] = name;
                parseStrings[3] = ";analiz;";
                parseStrings[4] = s;
                parseStrings[5] = ".csv";                
                target = String.Concat(parseStrings);
                if (File.Exists(target)) File.Delete(target);

                try
                {
                    System.IO.File.Move(dir + files[i].Name, target);
                }
                catch (UnauthorizedAccessException)
                {
                    throw new Exception("err:analyzeLogWriteFailed");
                }
            }
            return true;
        }
    }
}
