/*
 * Manages the server's resource files on disk. It creates the per-region map INI files and a main
 * INI file when they are missing, and checks a login against an encoded access file. It also maps
 * a client address to a region through a CSV table and gathers analyzer entries from the six map
 * files. Analizators calls createTables first, so every map file it reads exists. INI and CSV
 * files are read and written as Windows-1251, while the access file is read with the default
 * encoding. The methods keep no shared state, and all paths are relative to the working directory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace monitor_server
{
    static class server_work
    {

        /// <summary>
        /// Writes each seed file only when it is absent, so existing files are never overwritten.
        /// When the maps directory is missing, the method creates it, recurses to write the files,
        /// then returns false. A call that finds the directory already present returns true.
        /// </summary>
        public static bool createTables()
        {
            string text = "";
            if (!Directory.Exists(@"resources\maps"))
            {
                Directory.CreateDirectory(@"resources\maps");
                createTables();
                return false;
            }

            // Only the Brest file gets sample entries under both headers. The other five get
            // headers only, in the reverse order.
            if (!File.Exists(@"resources\maps\Brest.ini"))
            {
                text = "[Измерители]" + "\r\n";
                text += "РТПС Колодищи="+"192.168.1.104"+",BLR03,1"+"\r\n";
                text += "РТПС Радошковичи=" + "192.168.1.105" + ",BLR04,0" + "\r\n";

                text += "\r\n" + "[Анализаторы]" + "\r\n";
                text += "РТПС Новоселье=" + "192.168.1.107" + "\r\n";


                File.WriteAllText(@"resources\maps\Brest.ini", text, Encoding.GetEncoding("Windows-1251"));

            }
            if (!File.Exists(@"resources\maps\Vitebsk.ini"))
            {
                text = "[Анализаторы]" + "\r\n";


                text += "\r\n" + "[Измерители]" + "\r\n";

                File.WriteAllText(@"resources\maps\Vitebsk.ini", text, Encoding.GetEncoding("Windows-1251"));

            }
            if (!File.Exists(@"resources\maps\Gomel.ini"))
            {
                text = "[Анализаторы]" + "\r\n";

                

                text += "\r\n" + "[Измерители]" + "\r\n";
                File.WriteAllText(@"resources\maps\Gomel.ini", text, Encoding.GetEncoding("Windows-1251"));

            }
            if (!File.Exists(@"resources\maps\Grodno.ini"))
            {
                text = "[Анализаторы]" + "\r\n";
                


                text += "\r\n" + "[Измерители]" + "\r\n";

                File.WriteAllText(@"resources\maps\Grodno.ini", text, Encoding.GetEncoding("Windows-1251"));

            }
            if (!File.Exists(@"resources\maps\Minsk.ini"))
            {
                text = "[Анализаторы]" + "\r\n";

                
                text += "\r\n" + "[Измерители]" + "\r\n";

                File.WriteAllText(@"resources\maps\Minsk.ini", text, Encoding.GetEncoding("Windows-1251"));

            }
            if (!File.Exists(@"resources\maps\Mogilev.ini"))
            {
                text = "[Анализаторы]" + "\r\n";

                

                text += "\r\n" + "[Измерители]" + "\r\n";
                File.WriteAllText(@"resources\maps\Mogilev.ini", text, Encoding.GetEncoding("Windows-1251"));


            }
            // Writes six region keys, each set to 0.
            if (!File.Exists(@"resources\mainIzmer.ini"))
            {
                text = "[Головные измерители в областях]" + "\r\n";
                text += "Брестская=0" + "\r\n";
                text += "Витебская=0" + "\r\n";
                text += "Гомельская=0" + "\r\n";
                text += "Гродненская=0" + "\r\n";
                text += "Минская=0" + "\r\n";
                text += "Могилевская=0" + "\r\n";

                File.WriteAllText(@"resources\mainIzmer.ini", text, Encoding.GetEncoding("Windows-1251"));

            }

            

            return true;

        }

        /// <summary>
        /// Returns 1 or 2 according to the four role characters of the matching record, and 3 when
        /// the login or password does not match. l and p are taken as the byte counts of Log and
        /// pass; a count larger than its array throws.
        /// </summary>
        public static int AccessGainig(int l, byte[] Log, int p, byte[] pass)
        {
            string file_str = "";
            file_str = File.ReadAllText(@"resources\access");
            int filesize = file_str.Length;

            int xor = 38;//для логина
            int xor1 = 51;//для пароля
            int num = 0;
            int filecounter = 0;

            string l_file = "";
            string p_file = "";

            // Login bytes are XORed with 38 and password bytes with 51, giving the form stored in
            // the file.
            int[] de_cr = new int[l];
            for (num = 0; num < l; num++)
            {
                de_cr[num] = (Log[num]);
                de_cr[num] = de_cr[num] ^ xor;
                l_file += (char)de_cr[num];
            }

            de_cr = new int[p];
            for (num = 0; num < p; num++)
            {
                de_cr[num] = (pass[num]);
                de_cr[num] = de_cr[num] ^ xor1;
                p_file += (char)de_cr[num];
            }

            num = 0;
            filecounter = 0;
            // Each record starts with its login length XORed with 'G'; for l = 2 that character is
            // 69. Only a record whose length character matches gets a full login comparison. Any
            // other record is skipped to its end marker.
            while (true)
            {
                if ((l ^ 'G') != file_str[num])
                {
                    while (true)
                    {
                        // Records end with ";.;;". If no marker follows, Substring throws
                        // ArgumentOutOfRangeException instead of the method returning.
                        if (file_str.Substring(num, 4) == ";.;;")
                        {
                            break;
                        }
                        num++;
                    }
                    // A marker in the last four characters means the last record was passed
                    // without a match, so the login is unknown.
                    if (num == filesize - 4)
                        return 3;

                    filecounter = num + 4;
                    num = filecounter;
                }
                else
                {
                    if (l_file == file_str.Substring(filecounter + 1, l))
                    {
                        break;
                    }
                    else
                    {
                        while (true)
                        {
                            if (file_str.Substring(num, 4) == ";.;;")
                            {
                                break;
                            }
                            num++;
                        }
                        if (num == filesize - 4)
                            return 3;
                        filecounter = num + 4;
                        num = filecounter;
                    }
                }
            }

            // After the login come the password length character, the password itself and one more
            // character. Then come four role characters XORed with 'I'.
            filecounter += l + 1;
            if ((p ^ 'G') != file_str[filecounter])
                return 3;
            filecounter++;
            if (file_str.Substring(filecounter, p) != p_file)
                return 3;
            filecounter += p + 1;
            num = 0;

            int[] masChar = new int[4];
            string st2 = "";
            for (num = 0; num < 4; num++)
            {
                masChar[num] = (file_str[filecounter + num]);
                masChar[num] = masChar[num] ^ 'I';
                st2 += char.ConvertFromUtf32(masChar[num]);
            }

            switch (st2)
            {
                case "admi":
                    return 1;
                case "user":
                    return 2;
                default:
                    return 3;
            }

        }

        /// <summary>
        /// Returns the first field of the matching CSV line. It returns "false" when the file
        /// cannot be read and "not_found" when no line lists the address.
        /// </summary>
        public static string DetermineRegion(string ipstr)
        {
            string[] lines;

            try
            {
                lines = File.ReadAllLines(@"resources\clients.csv", Encoding.GetEncoding("Windows-1251"));//читаем построчно всю таблицу

            }

            catch (IOException)
            {
                return "false";
            }
            catch (AccessViolationException)
            {
                return "false";
            }
            catch (UnauthorizedAccessException)
            {
                return "false";
            }

            for (int counter = lines.Length - 1; counter > 0; counter--)
            {
                string s1 = lines[counter];
                if (!s1.Contains(";")) continue;
                // The second field holds a comma-separated address list. Each entry is trimmed
                // before the exact comparison.
                string[] arr = s1.Split(';')[1].Split(',');
                foreach (string str in arr)
                {
                    if (str.Trim() == ipstr)
                    {
                        return lines[counter].Split(';')[0];
                    }
                }
            }


            return "not_found";
        }

        /// <summary>
        /// Fills list with analyzer entries from the six map files and returns "" on success. If a
        /// read raises IOException, it returns the relative name of that file, and entries gathered
        /// before the failure stay in list.
        /// </summary>
        public static string Analizators(ref List<Analiz> list)
        {
            createTables();

            list.Clear();
            string curSection = "", curFile ="";

            string[] lines;

            lines = File.ReadAllLines(@"resources\maps\Brest.ini", Encoding.GetEncoding("Windows-1251"));

            const int fileCount = 6;

            for (int filecounter = 0; filecounter < fileCount; filecounter++)
            {
                // The loop body always runs once, because it exits through the break after the
                // switch or through the return.
                while (true)
                {
                    curFile = "";

                    try
                    {
                        switch (filecounter)
                        {
                            case 0:
                                curFile = "maps\\Brest.ini";
                                lines = File.ReadAllLines(@"resources\maps\Brest.ini", Encoding.GetEncoding("Windows-1251"));
                                break;
                            case 1:
                                curFile = "maps\\Gomel.ini";
                                lines = File.ReadAllLines(@"resources\maps\Gomel.ini", Encoding.GetEncoding("Windows-1251"));
                                break;
                            case 2:
                                curFile = "maps\\Grodno.ini";
                                lines = File.ReadAllLines(@"resources\maps\Grodno.ini", Encoding.GetEncoding("Windows-1251"));
                                break;
                            case 3:
                                curFile = "maps\\Minsk.ini";
                                lines = File.ReadAllLines(@"resources\maps\Minsk.ini", Encoding.GetEncoding("Windows-1251"));
                                break;
                            case 4:
                                curFile = "maps\\Mogilev.ini";
                                lines = File.ReadAllLines(@"resources\maps\Mogilev.ini", Encoding.GetEncoding("Windows-1251"));
                                break;
                            case 5:
                                curFile = "maps\\Vitebsk.ini";
                                lines = File.ReadAllLines(@"resources\maps\Vitebsk.ini", Encoding.GetEncoding("Windows-1251"));
                                break;
                        }
                    }
                    catch (IOException)
                    {
                        return curFile;
                    }
                    break;
                }

                

                // Headers must match the whole line exactly. curSection is not reset for each
                // file, so lines that come before any header in a file inherit the previous file's
                // section.
                for (int i = 0; i < lines.Length; i++)
                {
                    switch (lines[i])
                    {
                        case "[Измерители]": curSection = "izm"; continue;
                        case "[Анализаторы]": curSection = "anal"; continue;
                        case "": continue;
                    }

                    if (curSection == "anal")
                    {

                        // Text before the first '=' is the name, and text between the first and
                        // second '=' is the address; "A=B=C" gives A and B. A line without '=' in
                        // this section throws IndexOutOfRangeException.
                        string name = lines[i].Split('=')[0];
                        string ip = lines[i].Split('=')[1];
                        // Analiz takes the address first, then the name.
                        Analiz temp = new Analiz(ip, name);

                        list.Add(temp);
                    }
                }

            }
            return "";
        }
    }
}
