using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace monitor_server
{
    static class Izmers
    {
        /// <summary>
        /// Таймаут ожидания ответа в миллисекундах
        /// </summary>
        private static int interval = 1000;
        /// <summary>
        /// Порт клиента для отправки и приема сообщений серверу
        /// </summary>
        private static int st_port = 25001;

        public delegate void getParamsCallback (byte[] returning);

        /// <summary>
        /// Событие, наступающее после завершения отправки ответа на команду 'gget'
        /// </summary>
        static event getParamsCallback getComplete;
        
        /// <summary>
        /// Таймаут ожидания ответа в секундах
        /// </summary>
        public static int Interval
        {
            get
            {
                return Izmers.interval;
            }
            set
            {
                Izmers.interval = value * 1000;
            }
        }
        /// <summary>
        /// Порт клиента для отправки и приема сообщений серверу (по умолчанию 25001)
        /// </summary>
        public static int Port
        {
            get
            {
                return Izmers.st_port;
            }
            set
            {
                Izmers.st_port = value;
            }
        }
        /// <summary>
        /// Создает в папке resources список всех измерителей в файле csv
        /// </summary>
        /// <returns>Название файла с ошибкой. При успешном завершении возвращает пустую строку</returns>
        public static string createIzmersList()
        {
            server_work.createTables();
            string currentDir = curDir.curDirectory;
            Directory.SetCurrentDirectory(currentDir);
            string region_name = "";
            string[] arr = new string[20];
            int cut1 = 0, cut2 = 0;
            string name = "";
            string ip = "";
            string blr = "";
            string section = "";
            char take_params;
            StreamWriter StreamSave;
            try
            {
                StreamSave = new StreamWriter("resources\\izmers.csv", false, Encoding.GetEncoding("Windows-1251"));
            }
            catch (IOException)
            {
                return "izmers.csv";
            }
            StreamSave.WriteLine("");
            for (int i = 0; i < 6; i++)
            {
                string file = "";
                try
                {
                    switch (i)
                    {
                        case 0:
                            file = "maps\\Brest.ini";
                            arr = File.ReadAllLines("resources\\maps\\Brest.ini", Encoding.GetEncoding("Windows-1251"));
                            region_name = "Брестская";
                            break;
                        case 1:
                            file = "maps\\Gomel.ini";
                            arr = File.ReadAllLines("resources\\maps\\Gomel.ini", Encoding.GetEncoding("Windows-1251"));
                            region_name = "Гомельская";
                            break;
                        case 2:
                            file = "maps\\Grodno.ini";
                            arr = File.ReadAllLines("resources\\maps\\Grodno.ini", Encoding.GetEncoding("Windows-1251"));
                            region_name = "Гродненская";
                            break;
                        case 3:
                            file = "maps\\Minsk.ini";
                            arr = File.ReadAllLines("resources\\maps\\Minsk.ini", Encoding.GetEncoding("Windows-1251"));
                            region_name = "Минская";
                            break;
                        case 4:
                            file = "maps\\Mogilev.ini";
                            arr = File.ReadAllLines("resources\\maps\\Mogilev.ini", Encoding.GetEncoding("Windows-1251"));
                            region_name = "Могилевская";
                            break;
                        case 5:
                            file = "maps\\Vitebsk.ini";
                            arr = File.ReadAllLines("resources\\maps\\Vitebsk.ini", Encoding.GetEncoding("Windows-1251"));
                            region_name = "Витебская";
                            break;
                    }
                }
                catch (IOException)
                {
                    return file;
                }
                

                for (int j = 0; j < arr.Length; j++)
                {
                    switch (arr[j])
                    {
                        case "[Измерители]":
                            section = "izm";
                            continue;
                        case "[Анализаторы]":
                            section = "anal";
                            continue;
                        case "":
                            continue;
                    }

                    if (section == "izm")
                    {
                        cut1 = 0;
                        cut2 = 0;
                        while (arr[j][cut1] != '=') cut1++;
                        name = arr[j].Substring(0, cut1);
                        cut1++;
                        cut2 = cut1;
                        while (arr[j][cut2] != ',') cut2++;
                        ip = arr[j].Substring(cut1, (cut2 - cut1));
                        cut2++;
                        while (arr[j].Substring(cut1, 3) != "BLR") cut1++;

                        try
                        {
                            blr = arr[j].Substring(cut1, 5);
                            take_params = arr[j][cut1 + 6];
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            blr = arr[j].Substring(cut1, 4);
                            take_params = arr[j][cut1 + 5];
                        }

                        StreamSave.WriteLine(ip + ";" + name + ";" + blr + ";" + region_name + ";" + take_params);
                        cut1 = 1;
                    }
                }
            }
            StreamSave.Close();
            return "";
        }
        /// <summary>
        /// Возвращает список IP адресов измерителей в области. 
        /// </summary>
        /// <param name="obl">Область, для которой составляется список</param>
        /// <returns>Первым отдается IP адрес головного измерителя области. 
        /// Остальные возвращаются в порядке следования в списке измерителей.
        /// При ошибках выполнения возвращаются фальшивые адреса</returns>
        public static IPAddress[] izmersIps(string obl)
        {
            string mainIp = "";
            string[] strAr;
            string[] arr2;
            IPAddress mainIzmer = IPAddress.Parse("0.0.0.0");
            IPAddress[] returning = { IPAddress.Parse("0.0.0.0") };
            int count = 0;
            server_work.createTables();
            strAr = File.ReadAllLines("resources\\mainIzmer.ini", Encoding.GetEncoding("Windows-1251"));
            for (int i = 1; i < strAr.Length; i++)
            {
                if(obl == strAr[i].Split('=')[0])
                {
                    mainIp = strAr[i].Split('=')[1];
                    break;
                }
            }
            if(mainIp == "0")
            {
                return returning;
            }
           
            try
            {
                arr2 = File.ReadAllLines("resources\\izmers.csv", Encoding.GetEncoding("Windows-1251"));
            }
            catch (FileNotFoundException)
            {
                returning[0] = IPAddress.Parse("1.1.1.1");
                return returning;
            }
            catch (IOException)
            {
                returning[0] = IPAddress.Parse("2.2.2.2");
                return returning;
            }

            IPAddress[] ipar = new IPAddress[arr2.Length];
            for (int i = 0; i < arr2.Length; i++)
            {
                string[] ar;
                try
                {
                    ar = arr2[i].Split(';');
                    if (ar[1] == mainIp)
                    {
                        mainIzmer = IPAddress.Parse(ar[0]);
                    }
                    else if (ar[3] == obl && ar[4] == "1")
                    {
                        ipar[count] = IPAddress.Parse(ar[0]);
                        count++;
                    }
                }
                catch (IndexOutOfRangeException) { }

            }
            returning = new IPAddress[count + 1];
            returning[0] = mainIzmer;
            for(int i = 0; i < count; i++)
            {
                returning[i + 1] = ipar[i];
            }
            return returning;
        }
        /// <summary>
        /// Возвращает массив байт, содержащий параметры открытия и запись в измерителе
        /// </summary>
        /// <param name="ip">Объект IpAddress, содержащий адрес измерителя</param>
        /// <returns>Массив байтов
        /// BYTE[0] Цифра открытия младшего разряда
        /// BYTE[1] Цифра открытия второго разряда
        /// BYTE[2] Цифра открытия третьего разряда
        /// BYTE[3] Цифра открытия четвертого разряда
        /// BYTE[4] Цифра открытия пятого разряда
        /// BYTE[5] Цифра открытия шестого разряда
        /// BYTE[6] Цифра открытия садьмого разряда
        /// BYTE[7] Цифра открытия восьмого разряда
        /// BYTE[8] Есть ли запись в измерителе
        /// </returns>
        public static byte[] getParams(IPAddress ip)
        {
            byte[] command = { 103, 101, 116 };
            byte[] returning = new Byte[9];
            
            if (IPAddress.Parse("0.0.0.0").Equals(ip)) return returning;
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.ReceiveTimeout = Izmers.interval;
            socket.SendTimeout = Izmers.interval;

            int port = Izmers.st_port;
            IPEndPoint remote = new IPEndPoint(ip, Izmers.st_port);
            IPAddress ipLocal = IPAddress.Any;

            while (true)
            {
                try
                {
                    IPEndPoint iep1 = new IPEndPoint(ipLocal, port);
                    socket.Bind(iep1);
                }
                catch (SocketException)
                {
                    port++;
                    continue;
                }
                break;
            }
            socket.SendTo(command, remote);

            try
            {
                socket.Receive(returning);
            }
            catch (SocketException)
            {
                // ignored
            }
            socket.Shutdown(SocketShutdown.Both);
            socket.Close();
            return returning;
        }
        public static void getParams(IPAddress ip, getParamsCallback callBack)
        {
            getComplete = callBack;
            byte[] command = { 103, 101, 116 };
            byte[] returning = new Byte[9];

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                
            socket.ReceiveTimeout = Izmers.interval;
            socket.SendTimeout = Izmers.interval;

            int port = Izmers.st_port;
            IPEndPoint remote = new IPEndPoint(ip, Izmers.st_port);
            IPAddress ipLocal = IPAddress.Any;

            try
            {
                IPEndPoint iep1 = new IPEndPoint(ipLocal, port);
                socket.Bind(iep1);
            }
            catch (SocketException)
            {
                port++;
            }
            socket.SendTo(command, remote);

            try
            {
                socket.Receive(returning);
            }
            catch (SocketException)
            {
                // ignored
            }
            if (getComplete != null) getComplete(returning);
        }
        /// <summary>
        /// Проверяет вид параметров либо возвращает код ошибки.
        /// </summary>
        /// <param name="ip">IP адрес измерителя</param>
        /// <param name="eq">Заданный набор параметров</param>
        /// <returns>
        /// 3 - длина ответа не совпадает с заданным набором параметров
        /// 4 - ответ измерителя пуст
        /// 5 - проверка пройдена, данные не нуждаются в изменении
        /// Иначе - результат setParams, увеличенный на 1
        /// </returns>
        public static int checkParams(IPAddress ip, byte[] eq)
        {
            byte[] dev = getParams(ip);
            int empty = 0;
            for (int i = 0; i < dev.Length; i++)
            {
                if(dev[i] == 0) empty++;
            }
            if (empty == 9) return 4;
            if (eq.Length != dev.Length) return 3;

            for(int i = 0; i < dev.Length; i++)
            {
                if (dev[i].Equals(eq[i])) continue;
                else return 1 + setParams(ip, eq);
            }
            return 5;
        }
        /// <summary>
        /// Устанавливает год, месяц и номер открытия измерителя.
        /// </summary>
        /// <param name="ip">IP адрес измерителя</param>
        /// <param name="set">Набор параметров (BYTE[0] - год открытия, BYTE[1] - месяц, BYTE[2] - "цифра открытия") </param>
        /// <returns>
        /// 1 - Успешно
        /// 2 - Неверный набор параметров на входе (пустой либо неполный)
        /// 3 - Ошибка отправки на измерители
        /// 4 - Ошибка приема отправленных параметров на измерителе
        /// </returns>
        public static int setParams(IPAddress ip, byte[] set)
        {
            byte[] ret = new byte[10];
            if(set.Length!=9)
                return 2;
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.ReceiveTimeout = Izmers.interval;
            socket.SendTimeout = Izmers.interval;

            int port = Izmers.st_port;
            IPEndPoint local;
            IPEndPoint remote = new IPEndPoint(ip, Izmers.st_port);
            IPAddress ipLocal = IPAddress.Any;
            while (true)
            {

                try
                {
                    local = new IPEndPoint(ipLocal, port);
                    socket.Bind(local);
                }
                catch (SocketException)
                {
                    port++;
                    continue;
                }
                break;
            }
            socket.SendTo(set, remote);
            
            try
            {
                socket.Receive(ret);
            }
            catch(SocketException)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                return 3;
            }
            socket.Shutdown(SocketShutdown.Both);
            socket.Close();
            if (ret[0] != 107) return 4;
    
            return 1;
        }
        /// <summary>
        /// Составляет массив строк с областями, с которыми была установлена успешный контакт
        /// </summary>
        /// <param name="str">Выходной массив строк</param>
        public static int activeObls(out string[] str)
        {
            str = null;
            string[] col = new string[1];
            int count = 0;
            string[] obls = new string[6];  //   6 = число областей
            try
            {
                col = File.ReadAllLines("resources\\izmers.csv", Encoding.GetEncoding("Windows-1251"));
            }
            catch (IOException)
            {
                return 2;
            }
            for (int i = 0; i< col.Length; i++)
            {
                int j;
                try
                {
                    for (j = 0; j < count; j++)
                    {
                        if (obls[j] == col[i].Split(';')[3]) break;
                    }
                    if (j >= count || count == 0)
                    {
                        obls[count] = col[i].Split(';')[3];
                        count++;
                    }
                }
                catch (IndexOutOfRangeException) { }
            }
            str = new string[count];
            for (int i = 0; i < count; i++)
            {
                str[i] = obls[i];
            }
            if (count == 0)
                return 3;
            return 1;
        }
        /// <summary>
        /// Устанавливает запись об определенном измерителе области как головной
        /// </summary>
        /// <param name="obl">Область, для которой необходимо сделать головным</param>
        /// <param name="newMain">Значение головного измерителя для записи (пустая строка записывается как 0)</param>
        public static bool setMainIzmer(string obl, string newMain)
        {
            bool flag = false;
            string[] str;
            string[] x;
            StreamWriter f;
            try
            {
                x = File.ReadAllLines("resources\\mainIzmer.ini", Encoding.GetEncoding("Windows-1251"));
                f = new StreamWriter("resources\\mainIzmer.ini", false, Encoding.GetEncoding("Windows-1251"));
            }
            catch (IOException)
            {
                return false;
            }
            catch (AccessViolationException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            for (int i = 0; i < x.Length; i++)
            {
                str = x[i].Split('=');
                
                if (str[0] != obl)
                {
                    f.WriteLine(x[i]);
                }
                else
                {
                    if (newMain == "")
                        str[1] = "0";
                    else
                        str[1] = newMain;
                    f.WriteLine(str[0] + '=' + str[1]);
                    flag = true;
                }
            }
            f.Close();
            if (flag)
                return true;
            return false;
        }
        /// <summary>
        /// Собирает лог со измерителей
        /// </summary>
        public static bool makeCSV()
        {
            // определяем, существует ли папка и если нет, создаём до нормального состояния:
            if (!Directory.Exists("resources\\logs\\")) Directory.CreateDirectory("resources\\logs\\");
            StreamWriter wFile;
            byte[] log_command = { 108 };
            byte[] log = new byte[756];
            int i = 0, j = 0;

            string name = "";
            string errdate = "";
            string avariya = "";

            IPAddress ip;
            

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.ReceiveTimeout = 2000;
            socket.SendTimeout = 2000;
            int port;
            port = 0;
            while (true)
            {
                try
                {
                    IPEndPoint iep1 = new IPEndPoint(IPAddress.Any, 25000 - port);
                    socket.Bind(iep1);
                }
                catch (SocketException)
                {
                    port++;
                    continue;
                }
                break;
            }
            string[] arr = new string[1];
            while (true)
            {
                try
                {
                    arr = File.ReadAllLines("resources\\izmers.csv", Encoding.GetEncoding("Windows-1251"));
                }
                catch (IOException)
                {
                    return false;
                }
                break;
            }
            for (i = 1; i < arr.Length; i++)
            {

               
                log = new byte[756];

                name = arr[i].Split(';')[1];
                ip = IPAddress.Parse(arr[i].Split(';')[0]);
                IPEndPoint remote = new IPEndPoint(ip, Izmers.st_port);

                port = 0;
                while (port < 4)
                {
                    try
                    {
                        socket.SendTo(log_command, remote);
                        socket.Receive(log);
                    }
                    catch (SocketException)
                    {
                        port++;
                        
                        continue;
                    }
                    catch (Exception)
                    {
                        port++;
                        continue;
                    }
                    
                    break;
                    
                }
                if (port == 4)
                {
                    continue;
                }
                
                wFile = new StreamWriter("resources\\logs\\" + name + ";izmer.csv", false, Encoding.Default);
                wFile.WriteLine("");
                
                for (j = 26; j >= 0; j--)
                {
                     
                    if (log[28*j] == 255)
                    {
                        continue;
                    }
                    else
                    {
                        avariya = System.Text.Encoding.ASCII.GetString(log, 28*j, 2);
                        errdate = DateTime.Now.Year + "-" + System.Text.Encoding.ASCII.GetString(log, 28*j + 6, 2) + "-" + System.Text.Encoding.ASCII.GetString(log, 28*j + 3, 2) + " " + System.Text.Encoding.ASCII.GetString(log, 28*j + 9, 2) + ":" + System.Text.Encoding.ASCII.GetString(log, 28*j + 12, 2);
                        string repdate;
                        if (log[28*j + 17] == 255)
                            repdate = "0";
                        else
                        {
                            repdate = DateTime.Now.Year + "-" + System.Text.Encoding.ASCII.GetString(log, 28*j + 14 + 6, 2) + "-" + System.Text.Encoding.ASCII.GetString(log, 28*j + 14 + 3, 2) + " " + System.Text.Encoding.ASCII.GetString(log, 28*j + 14 + 9, 2) + ":" + System.Text.Encoding.ASCII.GetString(log, 28*j + 14 + 12, 2);
                        }
                        wFile.WriteLine(avariya + ';' + errdate + ';' + repdate);   
                    }
                   
                }
                wFile.Close();

            }
            socket.Shutdown(SocketShutdown.Both);
            socket.Close();
            return true;
        }
        /// <summary>
        /// Возвращает эталонные открытия измерителя
        /// </summary>
        /// <param name="ip">ip измерителя</param>
        /// <returns>Массив байт
        /// BYTE[0] - Цифра открытия младшего разряда
        /// BYTE[1] - Цифра открытия второго разряда
        /// BYTE[2] - Цифра открытия третьего разряда
        /// BYTE[3] - Цифра открытия четвертого разряда
        /// BYTE[4] - Цифра открытия пятого разряда
        /// BYTE[5] - Цифра открытия шестого разряда
        /// BYTE[6] - Цифра открытия седьмого разряда
        /// BYTE[7] - Цифра открытия восьмого разряда
        /// BYTE[8] - Есть ли запись в измерителе
        /// </returns>
        public static byte[] getEtalon(IPAddress ip)
        {
            byte[] command = { 115, 116, 114, 116 };
            byte[] returning = new Byte[40];
            byte[] dev = new Byte[9];

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.ReceiveTimeout = Izmers.interval;
            socket.SendTimeout = Izmers.interval;

            int port = Izmers.st_port;
            IPEndPoint local;
            IPEndPoint remote = new IPEndPoint(ip, Izmers.st_port);
            IPAddress ipLocal = IPAddress.Any;

            try
            {
                local = new IPEndPoint(ipLocal, port);
                socket.Bind(local);
            }
            catch (SocketException)
            {
                port++;
            }
            try
            {
                socket.SendTo(command, remote);
                socket.Receive(returning);
            }
            catch (SocketException)
            {
                return dev;
            }
            socket.Shutdown(SocketShutdown.Both);
            socket.Close();

            for (int i = 0; i < 7; i++)
            {
                dev[i] = (byte)(returning[26 + i] - 48);
            }
            dev[7] = (byte)(returning[24] - 48);
            dev[8] = (byte)(returning[25] - 48);
            return dev;
        }
    }
}
