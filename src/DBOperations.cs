/*
 * Imports semicolon-separated log files into a SQLite database and reads the logs back as
 * filtered, semicolon-joined text rows. One static connection, a table name and a row cursor
 * (currMaxId) are shared by all methods. UpdateBD_FromCSV loads the stored cursor and passes each
 * CSV row to DaWriteIzmer or DaWriteAnalyze. Those methods refresh a matching row, or else
 * overwrite or insert at the cursor slot and advance the cursor; the cursor is then saved and the
 * connection closed. IzmerSelect and AnalyzeSelect turn a positional filter string into WHERE
 * clauses through the Subsplit methods and LogSelect. Results are reported as integer codes or
 * "errN" marker strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;


namespace monitor_server
{
    static class DBOperations
    {
        /// <summary>
        /// Stays empty until RetreiveServerName fills it, so DBConnect must not be called before
        /// that method.
        /// </summary>
        private static string sConnectionString = "";
        /// <summary>
        /// Replaced by a new connection object each time DBConnect runs while the flag is false.
        /// </summary>
        private static SQLiteConnection MyConnection;
        /// <summary>
        /// Holds one cursor row per log type: id 1 for measurement imports and id 2 for analysis
        /// imports.
        /// </summary>
        private static string maxIdTable = "CurMaxIDs";
        private static bool isConnected = false;
        /// <summary>
        /// Set by UpdateBD_FromCSV and read by both write methods, so calling DaWriteIzmer directly
        /// uses whichever table was chosen last.
        /// </summary>
        private static string table = "";
        /// <summary>
        /// Slot id for the next new row; the write methods advance it and UpdateBD_FromCSV stores
        /// it back into maxIdTable.
        /// </summary>
        private static int currMaxId;
        /// <summary>
        /// Reflects only the flag set by DBConnect and cleared by CloseConnect.
        /// </summary>
        public static bool IsConnected
        {
            get { return isConnected; }
        }
        /// <summary>
        /// Upper bound of the slot ids; beyond it the cursor wraps to 1 and older rows are
        /// overwritten in place.
        /// </summary>
        private static int MaxId = 1000000;

        /// <summary>
        /// Returns 2 when resources\DBServerName.txt is absent, 4 when the connection cannot be
        /// opened, and 1 on success. The connection string is fixed here and does not come from the
        /// file.
        /// </summary>
        public static int RetreiveServerName()
        {
            if (!File.Exists("resources\\DBServerName.txt")) return 2;
            try
            {
                sConnectionString = "Data Source=mydb.db;Version=3;UTF8Encoding=True;";
            }
            catch (UnauthorizedAccessException)
            {
                return 3;
            }
            if (!DBConnect()) return 4;
            return 1;
        }

        public static bool DBConnect()
        {
            // Repeated calls are cheap once connected; the existing connection is kept.
            if (IsConnected) return true;
            MyConnection = new SQLiteConnection(sConnectionString);
            try
            {
                MyConnection.Open();
            }
            catch (Exception)
            {
                // The flag stays false, so the next call builds a fresh connection and tries
                // again.
                return false;
            }
            isConnected = true;
            return true;
        }
        public static void CloseConnect()
        {
            if (!IsConnected) return;
            MyConnection.Close();
            isConnected = false;
        }
        /// <summary>
        /// Codes: 3 when there is no connection or a SQL error, 4 when reading the cursor fails, 2
        /// when the file cannot be read, otherwise 1 or the last non-1 code a row write returned.
        /// Only the normal path reaches CloseConnect.
        /// </summary>
        public static int UpdateBD_FromCSV(string csvFilePath)
        {
            if (!isConnected) isConnected = DBConnect();
            if (!isConnected) return 3;
            // The name is the last backslash-separated component, split on ';' and '.'. For
            // example, "in\R7.analiz.D.csv" gives rtps "R7", type "analiz" and date "D".
            string name = csvFilePath.Split('\\')[csvFilePath.Split('\\').Length - 1];
            char[] separators = new char[] { ';', '.' };
            string rtps = name.Split(separators)[0];
            string type = name.Split(separators)[1];
            int type1 = 0;
            string date = "";
            switch (type)
            {
                case "izmer":
                    type1 = 1;
                    table = "log_izmer";
                    break;
                case "analiz":
                    type1 = 2;
                    table = "log_analyze";
                    date = name.Split(separators)[2];
                    break;
                // For any other type, type1 stays 0, no rows are written, and the cursor row with
                // id 0 is read and written back unchanged.
                default: break;
            }
            currMaxId = 0;
            string maxIdQuery = "select curmaxid from curmaxids where id = " + type1 + ";";
            SQLiteCommand maxIdCommand = new SQLiteCommand(maxIdQuery, MyConnection);
            try
            {
                // Runs the query once only to turn a SQL error into code 3 before the reader
                // executes it again.
                maxIdCommand.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
                return 3;
            }
            SQLiteDataReader reader = maxIdCommand.ExecuteReader();
            try
            {
                // Keeps the value of the last row returned; with no row the cursor stays 0.
                while (reader.Read())
                    currMaxId = reader.GetInt32(0);
            }
            catch (SQLiteException)
            {
                return 4;
            }
            finally
            {
                reader.Close();
            }
                
            string[] text;
            try
            {
                // The file is decoded as Windows-1251, so text in it must use that code page.
                text = File.ReadAllLines(csvFilePath, Encoding.GetEncoding("Windows-1251"));
            }
            catch (IOException)
            {
                return 2;
            }
            catch (AccessViolationException)
            {
                return 2;
            }
            catch (UnauthorizedAccessException)
            {
                return 2;
            }
            string[] split;
            int result = 1;
            switch(type1)
            {
                case 1:
                    int timeNum = 2;
                    foreach (string s in text)
                    {
                        // Measurement slots run 1..MaxId. A row written at MaxId leaves the cursor
                        // at MaxId+1, and this check wraps it to 1 before the next row.
                        if (currMaxId == MaxId+1)
                            currMaxId = 1;
                        if (s == "") continue;
                        split = s.Split(';');
                        // A time field of "0" is replaced with a fixed placeholder timestamp so
                        // the row still has a datetime string.
                        if (split[timeNum] == "0") split[timeNum] = "1111-11-11 11:11:11";
                        string[] newSplit = new string[split.Length + 1];
                        split.CopyTo(newSplit, 0);
                        // DaWriteIzmer takes the station name from index 3, so it is found there
                        // for three-field lines: "a;b;c" becomes [a, b, c, rtps].
                        newSplit[newSplit.Length - 1] = rtps;
                        int written = DaWriteIzmer(newSplit);
                        // Failed rows do not stop the loop; the code of the latest failure becomes
                        // the result.
                        if (written != 1) result = written;

                    }
                    break;
                case 2:
                    timeNum = 2;
                    foreach (string s in text)
                    {
                      
                        split = s.Split(';');
                        // Header lines (first field containing "No") and lines with an empty first
                        // field are skipped before the cursor check.
                        if (split[0].Contains("No") || split[0].Length == 0) continue;
                        // Here the wrap happens when the cursor equals MaxId, so analysis slots
                        // run 1..MaxId-1.
                        if (currMaxId == MaxId)
                            currMaxId = 1;
                        // The value is rebuilt from its date parts and time, then reparsed on the
                        // next line into "yyyy-MM-dd HH:mm:ss". That is the same form the date
                        // filters in SubsplitAnalyze produce. An unparsable value throws
                        // FormatException out of this method.
                        split[timeNum] = DateTime.Parse(split[timeNum]).Year + "." + DateTime.Parse(split[timeNum]).Month + "." + DateTime.Parse(split[timeNum]).Day + " " + DateTime.Parse(split[timeNum]).TimeOfDay;
                        split[timeNum] = DateTime.Parse(split[timeNum]).ToString("yyyy-MM-dd HH:mm:ss");
                        // Two extra cells are appended: the date from the file name goes at
                        // Length-2, where AddAnalyzeParameters reads vhod_vihod, and the station
                        // name goes last.
                        string[] newSplit = new string[split.Length + 2];
                        split.CopyTo(newSplit, 0);
                        newSplit[newSplit.Length - 1] = rtps;
                        newSplit[newSplit.Length - 2] = date;
                        int written = DaWriteAnalyze(newSplit);
                        if (written != 1) result = written;

                    }
                    break;
                default: break;
            }

            // Saves the advanced cursor so the next import continues from the same slot.
            string query = "Update " + maxIdTable + " set curmaxid = " + currMaxId + " where id = " + type1 + ";";
            SQLiteCommand myCommand = new SQLiteCommand(query, MyConnection);
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SQLiteException ex)
            {
                System.Console.Write(ex.Message);
                result = 3;
            }
            CloseConnect();
            return result;
            
        }
        private static void AddIzmerParameters(SQLiteCommand command, string avariya, string errdate, string repdate)
        {
            command.Parameters.AddWithValue("@avariya", avariya);
            command.Parameters.AddWithValue("@errdate", errdate);
            command.Parameters.AddWithValue("@repdate", repdate);
        }
        /// <summary>
        /// Expects [avariya, errdate, repdate, station name] and uses the shared MyConnection,
        /// table and currMaxId. Returns 2 for an unknown station, 3 on SQL errors, and 1 on
        /// success. The cursor advances only when a slot is overwritten or inserted.
        /// </summary>
        public static int DaWriteIzmer(string[] split)
        {
            int idrtps;
            int du = 0;
            int avariyaNum = 0;
            int errdateNum = 1;
            int repdateNum = 2;
            int rtpsNum = 3;
            string parameters = "@avariya,@errdate,@repdate";
            SQLiteCommand command = new SQLiteCommand("select idrtps from rtps where RTPS = @rtps;", MyConnection);
            command.Parameters.AddWithValue("@rtps", split[rtpsNum]);
            try
            {
                command.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
                return 3;
            }
            SQLiteDataReader reader2 = command.ExecuteReader();
            try
            {
                // A station name missing from the rtps table yields 2 and nothing is written.
                if (!reader2.Read()) return 2;
                idrtps = reader2.GetInt32(0);
            }
            catch (SQLiteException)
            {
                return 2;
            }
            finally
            {
                reader2.Close();
            }

            // A row is the same record when station, alarm and error time all match; only its
            // repdate can change, and the cursor is not advanced.
            SQLiteCommand command2 = new SQLiteCommand("update " + table + " set idrtps = " + idrtps + ", avariya = @avariya, errdate = @errdate, repdate = @repdate where " +
                "(idrtps = " + idrtps + " and avariya = @avariya and errdate = @errdate);", MyConnection);
            AddIzmerParameters(command2, split[avariyaNum], split[errdateNum], split[repdateNum]);
            try
            {
                du = command2.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
                return 3;
            }
            if (du != 0) return 1;
            int du2 = 0;
            try
            {
                // With no matching record, the row at the cursor slot is overwritten, which is how
                // wrapped ids replace old entries.
                SQLiteCommand command3 = new SQLiteCommand("update " + table + " set idrtps = " + idrtps + ", avariya = @avariya, errdate = @errdate, repdate = @repdate where " +
                "iderr = " + currMaxId + ";", MyConnection);
                AddIzmerParameters(command3, split[avariyaNum], split[errdateNum], split[repdateNum]);
                try
                {
                    du2 = command3.ExecuteNonQuery();
                }
                catch(SQLiteException)
                {
                    return 3;
                }
                if (du2 == 0)
                {
                    // Values are positional: slot id, the three parameters, then the station id,
                    // so the table's column order must match.
                    SQLiteCommand command4 = new SQLiteCommand("insert into " + table + " values (" + currMaxId + "," + parameters + "," + idrtps + ");", MyConnection);
                    AddIzmerParameters(command4, split[avariyaNum], split[errdateNum], split[repdateNum]);
                    try
                    {
                        command4.ExecuteNonQuery();
                    }
                    catch(SQLiteException)
                    {
                        return 3;
                    }
                }
                currMaxId++;
            }
            catch (SQLiteException)
            {
                return 3;
            }

            return 1;

        }
        /// <summary>
        /// Filter segments by position are oblast, BLR, RTPS, avariya, errdate range and repdate
        /// range; later segments become empty. For example, "a,b;;x" gives "oblast like '%a%' or
        /// oblast like '%b%';BLR like '%%';RTPS like '%x%'". An empty text segment therefore still
        /// yields a LIKE that matches any non-null value.
        /// </summary>
        private static string SubsplitIzmer(string select)
        {
            int i = 0;
            string temp = "";
            foreach (string s in select.Split(';'))
            {
                string[] subsplit = s.Split(',');
                bool parsed = true;
                switch (i)
                {
                    case 0:
                        for (int j = 0; j < subsplit.Length; j++)
                            subsplit[j] = "'%" + subsplit[j].Trim().Replace("'", "''") + "%'";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += "oblast like " + subsplit[j];
                            if (j != subsplit.Length - 1) temp += " or ";
                        }
                        break;
                    case 1:
                        for (int j = 0; j < subsplit.Length; j++)
                            subsplit[j] = "'%" + subsplit[j].Trim().Replace("'", "''") + "%'";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += "BLR like " + subsplit[j];
                            if (j != subsplit.Length - 1) temp += " or ";
                        }
                        break;
                    case 2:
                        for (int j = 0; j < subsplit.Length; j++)
                            subsplit[j] = "'%" + subsplit[j].Trim().Replace("'", "''") + "%'";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += "RTPS like " + subsplit[j];
                            if (j != subsplit.Length - 1) temp += " or ";
                        }
                        break;
                    case 3:
                        for (int j = 0; j < subsplit.Length; j++)
                            subsplit[j] = "'%" + subsplit[j].Trim().Replace("'", "''") + "%'";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += "avariya like " + subsplit[j];
                            if (j != subsplit.Length - 1) temp += " or ";
                        }
                        break;
                    case 4:
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            subsplit[j] = subsplit[j].Trim();
                            try
                            {
                                DateTime d = DateTime.Parse(subsplit[j]);
                                subsplit[j] = ("'" + d.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                            }
                            catch (FormatException) { parsed = false; break; }
                        }
                        if (!parsed) break;
                        temp += "errdate between ";
                        // Two dates give "errdate between 'x' and 'y'" in the same text form the
                        // import writes.
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += (subsplit[j]);
                            if (j != subsplit.Length - 1) temp += " and ";
                        }

                        break;
                    case 5:
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            subsplit[j] = subsplit[j].Trim();
                            try
                            {
                                DateTime d = DateTime.Parse(subsplit[j]);
                                subsplit[j] = ("'" + d.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                            }
                            catch (FormatException) { parsed = false; break; }
                        }
                        if (!parsed) break;
                        temp += "repdate between ";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += (subsplit[j]);
                            if (j != subsplit.Length - 1) temp += " and ";
                        }
                        break;
                    default: break;
                }
                // A ';' is kept after every segment except the last, so positions survive even
                // when a segment is empty.
                if (i != select.Split(';').Length - 1) temp += ";";
                i++;
            }
           
            return temp;
        }
        /// <summary>
        /// Reads CSV fields 1 to 7 in order; field 0 is not stored. vhod_vihod comes from the
        /// next-to-last cell, the date appended by UpdateBD_FromCSV.
        /// </summary>
        private static void AddAnalyzeParameters(SQLiteCommand command, string[] split)
        {
            command.Parameters.AddWithValue("@state", split[1]);
            command.Parameters.AddWithValue("@date_time", split[2]);
            command.Parameters.AddWithValue("@class", split[3]);
            command.Parameters.AddWithValue("@event", split[4]);
            command.Parameters.AddWithValue("@detail", split[5]);
            command.Parameters.AddWithValue("@pid", split[6]);
            command.Parameters.AddWithValue("@service", split[7]);
            command.Parameters.AddWithValue("@vhod_vihod", split[split.Length - 2]);
        }
        /// <summary>
        /// Returns 1 when an identical row already exists or once the row is written at the cursor
        /// slot, 2 for an unknown station, and 3 on SQL errors.
        /// </summary>
        private static int DaWriteAnalyze(string[] split)
        {
            int idrtps;
            int du = 0;
            SQLiteCommand command = new SQLiteCommand("select idrtps from rtps where RTPS = @rtps;", MyConnection);
            command.Parameters.AddWithValue("@rtps", split[split.Length - 1]);
            try
            {
                command.ExecuteNonQuery();
            }
            catch(SQLiteException)
            {
                return 3;
            }
            SQLiteDataReader reader2 = command.ExecuteReader();
            try
            {
                if (!reader2.Read()) return 2;
                idrtps = reader2.GetInt32(0);
            }
            catch (SQLiteException)
            {
                return 2;
            }
            finally
            {
                reader2.Close();
            }

            // Every column is both set and matched, so this only reports whether an identical row
            // already exists; if one does, nothing changes and the cursor stays put.
            SQLiteCommand command2 = new SQLiteCommand("update " + table + " set state = @state, date_time = @date_time, class = @class, event = @event," +
                " detail = @detail, pid = @pid, service = @service, idrtps = " + idrtps + ", vhod_vihod = @vhod_vihod where " +
                "(state = @state and date_time = @date_time and class = @class and event = @event" +
                " and detail = @detail and pid = @pid and service = @service and idrtps = " + idrtps + " and vhod_vihod = @vhod_vihod);", MyConnection);
            AddAnalyzeParameters(command2, split);
            try
            {
                du = command2.ExecuteNonQuery();
            }
            catch(SQLiteException)
            {
                return 3;
            }
            string parameters = "@state,@date_time,@class,@event," +
                "@detail,@pid,@service," + idrtps + ",@vhod_vihod";
            if (du != 0) return 1;
            int du2 = 0;

            SQLiteCommand command3 = new SQLiteCommand("update " + table + " set state = @state, date_time = @date_time, class = @class, event = @event," +
            " detail = @detail, pid = @pid, service = @service, idrtps = " + idrtps + ", vhod_vihod = @vhod_vihod where " +
                 "idlog = " + currMaxId + ";", MyConnection);
            AddAnalyzeParameters(command3, split);
            try
            {
                du2 = command3.ExecuteNonQuery();
            } catch(SQLiteException)
            {
                return 3;
            }
            if (du2 == 0)
            {
                // Positional insert: slot id, seven fields, the station id, then vhod_vihod,
                // matching the table's column order.
                SQLiteCommand command4 = new SQLiteCommand("insert into " + table + " values (" + currMaxId + "," + parameters + ");", MyConnection);
                AddAnalyzeParameters(command4, split);
                try
                {
                    command4.ExecuteNonQuery();
                } catch(SQLiteException)
                {
                    return 3;
                }
            }
            currMaxId++;
            return 1;

        }
        /// <summary>
        /// Filter segments by position are oblast, RTPS, vhod_vihod, date_time range, class and
        /// event. Same rules as SubsplitIzmer: comma lists become OR'ed LIKE tests, and two
        /// parsable dates become a between range.
        /// </summary>
        public static string SubsplitAnalyze(string select)
        {
            int i = 0;
            string temp = "";
            foreach (string s in select.Split(';'))
            {
                string[] subsplit = s.Split(',');
                bool parsed = true;
                switch (i)
                {
                    case 0:
                        for (int j = 0; j < subsplit.Length; j++)
                            subsplit[j] = "'%" + subsplit[j].Trim().Replace("'", "''") + "%'";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += "oblast like " + subsplit[j];
                            if (j != subsplit.Length - 1) temp += " or ";
                        }
                        break;
                    case 1:
                        for (int j = 0; j < subsplit.Length; j++)
                            subsplit[j] = "'%" + subsplit[j].Trim().Replace("'", "''") + "%'";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += "RTPS like " + subsplit[j];
                            if (j != subsplit.Length - 1) temp += " or ";
                        }
                        break;
                    case 2:
                        for (int j = 0; j < subsplit.Length; j++)
                            subsplit[j] = "'%" + subsplit[j].Trim().Replace("'", "''") + "%'";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += "vhod_vihod like " + subsplit[j];
                            if (j != subsplit.Length - 1) temp += " or ";
                        }
                        break;
                    case 3:
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            subsplit[j] = subsplit[j].Trim();
                            try
                            {
                                DateTime d = DateTime.Parse(subsplit[j]);
                                subsplit[j] = ("'" + d.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                            }
                            catch (FormatException) { parsed = false; break; }
                        }
                        if (!parsed) break;
                        temp += "date_time between ";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += (subsplit[j]);
                            if (j != subsplit.Length - 1) temp += " and ";
                        }

                        break;
                    case 4:
                        for (int j = 0; j < subsplit.Length; j++)
                            subsplit[j] = "'%" + subsplit[j].Trim().Replace("'", "''") + "%'";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += "class like " + subsplit[j];
                            if (j != subsplit.Length - 1) temp += " or ";
                        }
                        break;
                    case 5:
                        for (int j = 0; j < subsplit.Length; j++)
                            subsplit[j] = "'%" + subsplit[j].Trim().Replace("'", "''") + "%'";
                        for (int j = 0; j < subsplit.Length; j++)
                        {
                            temp += "event like " + subsplit[j];
                            if (j != subsplit.Length - 1) temp += " or ";
                        }
                        break;
                    default: break;
                }
                if (i != select.Split(';').Length - 1) temp += ";";
                i++;
            }

            return temp;
        }
        /// <summary>
        /// Needs an open connection and does not open one itself; after UpdateBD_FromCSV closes the
        /// connection, this returns 3 until DBConnect runs again.
        /// </summary>
        public static int EventJournalUpdate(string name, string details, string date1)
        {
            if (!IsConnected) return 3;
            string temp = "@name,@details,@date1";
            SQLiteCommand command = new SQLiteCommand("insert into eventjournal(name,details,date1) values (" + temp + ");", MyConnection);
            command.Parameters.AddWithValue("@name", name);
            command.Parameters.AddWithValue("@details", details);
            command.Parameters.AddWithValue("@date1", date1);
            try
            {
                command.ExecuteNonQuery();
            }
            catch(SQLiteException)
            {
                return 2;
            }
            return 1;
        }
        /// <summary>
        /// Stamps date2 on the entry keyed by name, details and date1. The codes differ from the
        /// insert overload: 4 means no connection, 3 means no matching entry, 2 is a SQL error.
        /// </summary>
        public static int EventJournalUpdate(string name, string details, string date1, string date2)
        {
            int exec = 0;
            if (!IsConnected) return 4;
            SQLiteCommand command = new SQLiteCommand("update eventjournal set date2 = @date2 where " +
                 "name = @name and details = @details and date1 = @date1;", MyConnection);
            command.Parameters.AddWithValue("@date2", date2);
            command.Parameters.AddWithValue("@name", name);
            command.Parameters.AddWithValue("@details", details);
            command.Parameters.AddWithValue("@date1", date1);
            try
            {
                exec = command.ExecuteNonQuery();
            } catch(SQLiteException)
            {
                return 2;
            }
            catch (NullReferenceException) { }
            if (exec == 0)
                return 3;
            return 1;
        }
        public static string[] EventJournalSelect()
        {
            int temp = 0;
            string[] retStr = { "err1"};
            if (!isConnected)
                return retStr;
            SQLiteCommand command = new SQLiteCommand("select * from eventjournal;", MyConnection);
            try
            {
                command.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
                return retStr = new string[] { "err3" };
            }
            SQLiteDataReader reader = command.ExecuteReader();
            string temp1 = "";
            List<string> strings = new List<string>();
            try
            {
                temp = 0;
                while (reader.Read())
                {
                    temp1 = reader.GetString(1);
                    // Columns 1 to 4 are joined with ';' and column 0 is left out. A column
                    // GetString cannot read as text still adds an empty field, so each line has
                    // four fields.
                    for (int i = 2; i < 5; i++)
                    {
                        try
                        {
                            temp1 += ";" + reader.GetString(i);
                        }
                        catch (Exception)
                        {
                            temp1 += ";";
                        }
                    }
                    strings.Add(temp1);
                    temp++;
                }
            } catch(SQLiteException) { return retStr = new string[] { "err2" }; }
            finally
            {
                reader.Close();
            }
            // Copies the list into an array of exactly the number of rows read.
            string[] ret = new string[temp];
            temp = 0;
            foreach (string s in strings)
            {
                ret[temp] = s;
                temp++;
            }
            return ret;

        }
        public static string[] IzmerSelect(string filter)
        {
            return LogSelect("select oblast, BLR, RTPS, avariya, errdate, repdate from log_izmer " +
                "join rtps on log_izmer.idrtps = rtps.idrtps", SubsplitIzmer(filter));
        }
        public static string[] AnalyzeSelect(string filter)
        {
            return LogSelect("select oblast, RTPS, vhod_vihod, state, date_time, class, event, detail, pid, service from log_analyze " +
                "join rtps on log_analyze.idrtps = rtps.idrtps", SubsplitAnalyze(filter));
        }
        /// <summary>
        /// Nonempty segments are wrapped in parentheses and joined with AND. For example,
        /// conditions "A;;B" add " where (A) and (B)". Opens the connection if needed and leaves it
        /// open.
        /// </summary>
        private static string[] LogSelect(string query, string conditions)
        {
            string where = "";
            foreach (string s in conditions.Split(';'))
            {
                if (s == "") continue;
                if (where != "") where += " and ";
                where += "(" + s + ")";
            }
            if (where != "") query += " where " + where;
            if (!isConnected && !DBConnect())
                return new string[] { "err1" };
            SQLiteCommand command = new SQLiteCommand(query + ";", MyConnection);
            SQLiteDataReader reader;
            try
            {
                reader = command.ExecuteReader();
            }
            catch (SQLiteException)
            {
                // Marker strings share the return array with data rows: err1 for no connection,
                // err3 for a failed query, err2 for a failed read.
                return new string[] { "err3" };
            }
            List<string> strings = new List<string>();
            try
            {
                while (reader.Read())
                {
                    string row = Convert.ToString(reader.GetValue(0));
                    for (int i = 1; i < reader.FieldCount; i++)
                        row += ";" + Convert.ToString(reader.GetValue(i));
                    strings.Add(row);
                }
            }
            catch (SQLiteException) { return new string[] { "err2" }; }
            finally
            {
                reader.Close();
            }
            return strings.ToArray();
        }
    
    }
}
