/*
 * Edits per-region device lists kept as Windows-1251 .ini files under resources\maps, and shows
 * them as a tree of region, section, BLR group and device. When the form is shown it deletes stale
 * _t1 and _t copies, builds the tree from the six region files, then snapshots each file as
 * <region>_t1.ini. Save refreshes that snapshot; Exit copies it back over the region files, so
 * edits made since the last save are discarded. Adding a device, or double-clicking one, opens
 * Form8, which reports back through form8_result; form8_FormClosed then writes the change and
 * rebuilds the tree with tree_update. The flags form8_open and form10_open stop a second Form8 or
 * Form10 from opening until the child resets them through its callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text;

namespace monitor_server
{
    public class Form7 : Form
    {
        /// <summary>
        /// Owner callback, invoked with false every time this form closes itself, whether on Exit
        /// or after a file error.
        /// </summary>
        formenable d;
        /// <summary>
        /// Last result handed over by Form8 through form8_result; form8_FormClosed reads it, so
        /// Form8 must report before it closes.
        /// </summary>
        dev_add dev = new dev_add();
        bool form8_open = false;
        bool form10_open = false;
        /// <summary>
        /// Region file codes; oblast_t holds the matching names of the working copies
        /// (&lt;region&gt;_t.ini) that the modify path reads.
        /// </summary>
        string[] oblast = new string[6];
        string[] oblast_t = new string[6];
        string[] read_tree;

        private IContainer components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem менюToolStripMenuItem;
        private ToolStripMenuItem сохранитьToolStripMenuItem;
        private ToolStripMenuItem выходToolStripMenuItem;
        private ToolStripMenuItem добавитьУстройствоToolStripMenuItem;
        private TreeView treeView1;

        public Form7(formenable sender)
        {
            InitializeComponent();
            d = sender;
        }
        /// <summary>
        /// Passed to Form8 as its result callback: stores the new open flag and the device
        /// description that form8_FormClosed will apply.
        /// </summary>
        void form8_result(bool param, dev_add opt)
        {
            form8_open = param;
            dev = opt;
        }
        /// <summary>
        /// Passed to Form10 so it can reset form10_open and allow a new Form10 to open.
        /// </summary>
        void form10_closed(bool param)
        {
            form10_open = param;
        }

        private void выходToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult a = MessageBox.Show("Вы действительно хотите выйти?\r\nВсе несохраненные данные будут потеряны.", "", MessageBoxButtons.OKCancel);
            if (a == DialogResult.Cancel) return;

            // Restores each region file from the _t1 snapshot taken at load or at the last save,
            // then removes the snapshot.
            for (int i = 0; i < 6; i++)
            {
                File.Delete("resources\\maps\\" + oblast[i] + ".ini");
                File.Copy("resources\\maps\\" + oblast[i] + "_t1.ini", "resources\\maps\\" + oblast[i] + ".ini");
                File.Delete("resources\\maps\\" + oblast[i] + "_t1.ini");
            }

            this.d.Invoke(false);
            this.Close();
        }

        private void Form7_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the whole tree from the six region files: false reads &lt;region&gt;.ini, true
        /// reads &lt;region&gt;_t.ini. If a file is unreadable or empty, the method invokes
        /// d(false) and closes the form part way through, so regions after the failing one are not
        /// added.
        /// </summary>
        void tree_update(bool tree_file)
        {
            treeView1.Nodes.Clear();
            int n = 0;
            int i = 0;
            int t = -1;
            int m = 0;
            int k;
            int j = 0;
            int q = 0;
            string type = "";
            string left_node = "";
            string right_node = "";
            string blr = "";
            string oblastx = "";
            // One column per region and one row per section header, in the order the headers
            // appear; t counts the headers read so far and starts at -1, so the first header goes
            // into row 0.
            TreeNode[,] izmerAnal = new TreeNode[2, 6];

            treeView1.BeginUpdate();
            for (i = 0; i < 6; i++)
            {
                q = 0;
                FileStream fil_stream;
                // blr_tmp is recreated empty for every region and indexes the distinct BLR groups
                // found in that region so far. If access is denied, the user can retry or cancel;
                // cancel closes the form.
                while (true)
                {
                    try
                    {
                        fil_stream = new FileStream("resources\\blr_tmp", FileMode.Create, FileAccess.ReadWrite);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        if (MessageBox.Show("Нет доступа к файлу resources\\blr_tmp.", "Ошибка доступа", MessageBoxButtons.RetryCancel) == DialogResult.Retry)
                            continue;
                        this.d.Invoke(false);
                        Close();
                        return;
                    }
                    break;
                }
                
                // k is the number of distinct BLR groups recorded in blr_tmp for the current
                // region.
                k = 0;
                t = -1;
                n = 0;
                try
                {
                    if (tree_file == false)
                        read_tree = File.ReadAllLines("resources\\maps\\" + oblast[i] + ".ini", Encoding.GetEncoding("Windows-1251"));
                    else
                        read_tree = File.ReadAllLines("resources\\maps\\" + oblast_t[i] + ".ini", Encoding.GetEncoding("Windows-1251"));
                    // An empty file is reported as damaged and ends the whole rebuild.
                    if (read_tree.Length == 0)
                    {
                        if (tree_file == false)
                            MessageBox.Show("Файл " + oblast[i] + ".ini поврежден");
                        else MessageBox.Show("Файл " + oblast_t[i] + ".ini поврежден");
                        fil_stream.Close();
                        this.d.Invoke(false);
                        Close();
                        return;
                    }
                }
                catch (Exception)
                {
                    // Any read failure, such as a missing file, closes the form without a message.
                    fil_stream.Close();
                    this.d.Invoke(false);
                    Close();
                    return;
                }
                while (n < read_tree.Length)
                {
                    // Section headers start a new group node and set how the following lines are
                    // parsed; blank lines, including the ones written after each added device, are
                    // skipped.
                    switch (read_tree[n])
                    {
                        case "[Измерители]":
                            t++;
                            type = "izm";
                            izmerAnal[t, i] = new TreeNode();
                            izmerAnal[t, i].Text = "Измерители";
                            n++;
                            continue;
                        case "[Анализаторы]":
                            t++;
                            type = "anal";
                            izmerAnal[t, i] = new TreeNode();
                            izmerAnal[t, i].Text = "Анализаторы";
                            n++;
                            continue;
                        case "":
                            n++;
                            continue;
                    }

                    // Splits the line at its first '=': the text before it becomes the device name
                    // and the text after it becomes the node Tag.
                    m = 0;
                    j = 0;
                    while (read_tree[n][m] != '=') m++;
                    left_node = read_tree[n].Substring(0, m);
                    m++;
                    right_node = read_tree[n].Substring(m, (read_tree[n].Length - m));

                    if (type == "izm")
                    {
                        j = m;
                        while (read_tree[n][j] != ',') j++;
                        right_node = read_tree[n].Substring(m, (j - m));
                        j++;
                        while (read_tree[n].Substring(m, 3) != "BLR") m++;
                        // Takes five characters for the group name; when fewer remain before the
                        // end of the line, the catch takes four, e.g. a line ending in "BLR1"
                        // gives "BLR1".
                        try
                        {
                            blr = read_tree[n].Substring(m, 5);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            blr = read_tree[n].Substring(m, 4);
                        }

                        // Each blr_tmp record is 7 bytes: the group name padded to five characters
                        // with a space, the digit '0'+k, and a newline. The first group of a
                        // region is written directly and becomes node 0.
                        if (k == 0)
                        {
                            byte[] btfr = new byte[7];
                            btfr[0] = (byte)blr[0];
                            btfr[1] = (byte)blr[1];
                            btfr[2] = (byte)blr[2];
                            btfr[3] = (byte)blr[3];
                            btfr[4] = (byte)(blr.Length > 4 ? blr[4] : ' ');
                            btfr[5] = (byte)('0' + k);
                            btfr[6] = (byte)10;
                            fil_stream.Write(btfr, 0, 7);
                            izmerAnal[t, i].Nodes.Add(blr);
                            m = q;
                            k++;
                        }
                        else
                        {
                            // To search the groups seen so far, the stream is closed, the records
                            // are read back as lines, and the file is reopened for appending.
                            string[] blr_lines;
                            fil_stream.Close();
                            blr_lines = File.ReadAllLines("resources\\blr_tmp");
                            fil_stream = new FileStream("resources\\blr_tmp", FileMode.Append, FileAccess.Write);
                            q = 0;
                            // Compares the first five characters of each record, trimmed of the
                            // pad space, with the current group; q stops at the matching record
                            // index.
                            for (; q < k; q++)
                            {
                                if (blr_lines[q].Substring(0, 5).TrimEnd().Equals(blr))
                                {
                                    break;
                                }
                            }
                            // q == k means no match, so a new record and a new BLR node are added,
                            // both at index k.
                            if (q == k)
                            {
                                byte[] btfr = new byte[7];
                                btfr[0] = (byte)blr[0];
                                btfr[1] = (byte)blr[1];
                                btfr[2] = (byte)blr[2];
                                btfr[3] = (byte)blr[3];
                                btfr[4] = (byte)(blr.Length > 4 ? blr[4] : ' ');
                                btfr[5] = (byte)('0' + k);
                                btfr[6] = (byte)10;
                                fil_stream.Write(btfr, 0, 7);
                                m = q;
                                k++;
                                izmerAnal[t, i].Nodes.Add(blr);
                            }
                            else
                            {
                                m = q;
                            }
                        }
                        // m is the BLR node index, which equals the record index because records
                        // and BLR nodes are always appended together in the same order.
                        izmerAnal[t, i].Nodes[m].Nodes.Add(left_node).Tag = right_node;
                    }
                    else izmerAnal[t, i].Nodes.Add(left_node).Tag = right_node;
                    n++;
                }

                // Maps the file code to the Russian region label shown as the root node; the
                // double-click handler maps it back.
                if (tree_file == false)
                {
                    switch (oblast[i])
                    {
                        case "Brest":
                            oblastx = "Брестская";
                            break;
                        case "Vitebsk":
                            oblastx = "Витебская";
                            break;
                        case "Gomel":
                            oblastx = "Гомельская";
                            break;
                        case "Grodno":
                            oblastx = "Гродненская";
                            break;
                        case "Minsk":
                            oblastx = "Минская";
                            break;
                        case "Mogilev":
                            oblastx = "Могилевская";
                            break;
                    }
                }
                else
                {
                    switch (oblast_t[i])
                    {
                        case "Brest_t":
                            oblastx = "Брестская";
                            break;
                        case "Vitebsk_t":
                            oblastx = "Витебская";
                            break;
                        case "Gomel_t":
                            oblastx = "Гомельская";
                            break;
                        case "Grodno_t":
                            oblastx = "Гродненская";
                            break;
                        case "Minsk_t":
                            oblastx = "Минская";
                            break;
                        case "Mogilev_t":
                            oblastx = "Могилевская";
                            break;
                    }
                }

                // Добавляем область

                treeView1.Nodes.Add(oblastx);
                // Adds only the sections the file actually contains. The root just added is
                // Nodes[i] because the tree was cleared and one root is added per loop pass.
                TreeNode[] add_tn = new TreeNode[2];
                add_tn[0] = izmerAnal[0, i];
                add_tn[1] = izmerAnal[1, i];
                treeView1.Nodes[i].Nodes.AddRange(add_tn.Where(tn => tn != null).ToArray());
                fil_stream.Close();
                // The group index is per region, so it is deleted once the region is built.
                File.Delete("resources\\blr_tmp");
            }
            treeView1.ExpandAll();
            treeView1.EndUpdate();
        }

        private void Form7_Shown(object sender, EventArgs e)
        {
            // Index order here sets the order of the regions in the tree and in every six-file
            // loop.
            oblast[0] = "Brest";
            oblast[1] = "Gomel";
            oblast[2] = "Grodno";
            oblast[3] = "Minsk";
            oblast[4] = "Mogilev";
            oblast[5] = "Vitebsk";
            oblast_t[0] = "Brest_t";
            oblast_t[1] = "Gomel_t";
            oblast_t[2] = "Grodno_t";
            oblast_t[3] = "Minsk_t";
            oblast_t[4] = "Mogilev_t";
            oblast_t[5] = "Vitebsk_t";

            // Removes copies left over from an earlier session before building the tree.
            for (int i = 0; i < 6; i++)
            {
                if (File.Exists("resources\\maps\\" + oblast[i] + "_t1.ini"))
                    File.Delete("resources\\maps\\" + oblast[i] + "_t1.ini");
                if (File.Exists("resources\\maps\\" + oblast[i] + "_t.ini"))
                    File.Delete("resources\\maps\\" + oblast[i] + "_t.ini");
            }
            tree_update(false);
            // Snapshots the files the tree was just built from; Exit later restores from these. A
            // failed copy closes the form.
            for (int i = 0; i < 6; i++)
            {
                try
                {
                    File.Copy("resources\\maps\\" + oblast[i] + ".ini", "resources\\maps\\" + oblast[i] + "_t1.ini");
                }
                catch (Exception)
                {
                    MessageBox.Show("Файл " + oblast[i] + ".ini поврежден.");
                    this.d.Invoke(false);
                    this.Close();
                    return;
                }
            }
        }

        /// <summary>
        /// Double-clicking the "Измерители" node opens Form10. Double-clicking a device opens Form8
        /// in modify mode, prefilled with the device's stored data.
        /// </summary>
        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            int dev_type = -1;
            string name = "";
            string[] str;
            string dev_name = "";
            // Nodes without enough ancestors, such as regions, sections and BLR groups, throw
            // NullReferenceException during the ancestor checks; that is caught and treated as
            // nothing to do.
            try
            {
                if (e.Node.Text.Equals("Измерители"))
                {
                    if (!File.Exists("resources\\izmers.csv"))
                    {
                        MessageBox.Show("Файл izmers.csv не существует.");
                        return;
                    }
                    // The parent of the section node is the region label, which is passed to
                    // Form10.
                    name = e.Node.Parent.Text;
                    if (!this.form10_open)
                    {
                        this.form10_open = true;
                        Form10 f = new Form10(form10_closed, name, e.Node);
                        f.Owner = this;
                        f.Enabled = false;
                        f.Show();
                    }
                    if (e.Node.IsExpanded) e.Node.Collapse();
                    else e.Node.Expand();
                    return;
                }
                else if (e.Node.Parent.Parent.Text.Equals("Измерители") || e.Node.Parent.Text.Equals("Анализаторы"))
                {
                    // Measurers sit one level deeper than analyzers, under a BLR node, which sets
                    // the ancestor depth used to find the region below.
                    if (e.Node.Parent.Parent.Text.Equals("Измерители")) dev_type = 1;
                    else if (e.Node.Parent.Text.Equals("Анализаторы")) dev_type = 0;
                }
                else return;
            }
            catch (NullReferenceException) { return; }

            if (dev_type == -1)
            {
                MessageBox.Show("WTF?!");
                return;
            }
            else
            {
                dev_name = e.Node.Text;
                if (dev_type == 1)
                {
                    name = e.Node.Parent.Parent.Parent.Text;
                }
                else if (dev_type == 0)
                    name = e.Node.Parent.Parent.Text;

                // Turns the region label back into its file code, e.g. "Минская" into "Minsk".
                switch (name)
                {
                    case "Брестская":
                        name = "Brest";
                        break;
                    case "Витебская":
                        name = "Vitebsk";
                        break;
                    case "Гомельская":
                        name = "Gomel";
                        break;
                    case "Гродненская":
                        name = "Grodno";
                        break;
                    case "Минская":
                        name = "Minsk";
                        break;
                    case "Могилевская":
                        name = "Mogilev";
                        break;
                }
                str = File.ReadAllLines("resources\\maps\\" + name + ".ini", Encoding.GetEncoding("Windows-1251"));
                dev_add sent = new dev_add();
                sent.mod = true;
                sent.obl = name;
                sent.name = dev_name;
                sent.ip = e.Node.Tag.ToString();
                sent.type = dev_type;
                if (sent.type == 1)
                {
                    sent.blr = e.Node.Parent.Text;   
                }
                // The loop keeps the last "[Измерители]" header and starts the search on the line
                // after it.
                int izm_start = 0;
                int ih = 0;
                for (; ih < str.Length; ih++) 
                    if (str[ih] == "[Измерители]") izm_start = ih + 1;
                if (sent.type == 1)
                {
                    ih = izm_start;
                    while (ih < str.Length)
                    {
                        try
                        {
                            // Finds the line that starts with "name="; lines shorter than that
                            // make Substring throw an ArgumentException, which is ignored. The
                            // scan runs to the end of the file.
                            if (sent.name + "=" == str[ih].Substring(0, sent.name.Length + 1))
                            {
                                // The take_params flag is read from the last two characters of the
                                // line, ",0" or ",1".
                                if (str[ih].Substring(str[ih].Length - 2, 2) == ",0") 
                                    sent.take_params = false;
                                else if (str[ih].Substring(str[ih].Length - 2, 2) == ",1") 
                                    sent.take_params = true;
                                else MessageBox.Show("Параметр take_param для измерителя " + sent.name + " не установлен.");
                            }
                        }
                        catch (System.ArgumentException) { }
                        ih++;
                    }
                }
                // The device is opened in Form8 only if no Form8 is already open.
                if (!form8_open)
                {
                    form8_open = true;
                    Form8 f = new Form8(form8_result, sent);
                    f.Owner = this;           
                    f.Show();
                    f.FormClosed += form8_FormClosed;
                }

            }


        }

        /// <summary>
        /// Opens Form8 in add mode, with the modify, delete and cancel flags all cleared.
        /// </summary>
        private void добавитьУстройствоToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!form8_open)
            {
                form8_open = true;
                dev_add sent = new dev_add();
                sent.mod = false;
                sent.del = false;
                sent.cancel = false;
                Form8 f = new Form8(form8_result, sent);
                f.Owner = this;
                f.Show();
                f.FormClosed += form8_FormClosed;
            }

        }

        /// <summary>
        /// Applies the Form8 result held in dev unless it was cancelled. Add or modify inserts a
        /// line into the region file; delete writes nothing here. Either way the tree is then
        /// rebuilt.
        /// </summary>
        private void form8_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (dev.cancel == false)
            {
                int i;
                string file_one;
                string[] str;
                if (dev.del == false)
                {
                    file_one = dev.obl;
                    // An empty region code returns without rebuilding the tree.
                    if (file_one == "") return;
                    // Add edits <region>.ini directly; modify edits the <region>_t.ini working
                    // copy.
                    if (dev.mod == false) str = File.ReadAllLines("resources\\maps\\" + file_one + ".ini", Encoding.GetEncoding("Windows-1251"));
                    else str = File.ReadAllLines("resources\\maps\\" + file_one + "_t.ini", Encoding.GetEncoding("Windows-1251"));
                    StreamWriter sw;
                    if (dev.mod == false) sw = new StreamWriter("resources\\maps\\" + file_one + ".ini", false, Encoding.GetEncoding("Windows-1251"));
                    else sw = new StreamWriter("resources\\maps\\" + file_one + "_t.ini", false, Encoding.GetEncoding("Windows-1251"));
                    // Copies every line back and inserts the new device line right after its
                    // section header, so it becomes the first entry of that section.
                    for (i = 0; i < str.Length; i++)
                    {
                        sw.WriteLine(str[i]);
                        if (dev.type == 1)
                        {
                            if (str[i] == "[Измерители]")
                            {
                                string take = "";
                                // The suffix holds its own CRLF, so WriteLine leaves a blank line
                                // after the device line; tree_update skips it.
                                if (dev.take_params == true) take = ",1\r\n";
                                else take = ",0\r\n";
                                sw.WriteLine(dev.name + "=" + dev.ip + "," + dev.blr + take);
                            }
                        }
                        else if (dev.type == 0)
                        {
                            if (str[i] == "[Анализаторы]")
                            {
                                sw.WriteLine(dev.name + "=" + dev.ip + "\r\n");
                            }
                        }
                    }
                    sw.Close();
                }
                if (dev.mod == false) tree_update(false);
                else
                {
                    // Modify rebuilds from all six _t.ini files, then promotes each one to its
                    // main .ini and deletes it, so all six working copies must exist.
                    tree_update(true);
                    for (i = 0; i < 6; i++)
                    {
                        File.Delete("resources\\maps\\" + oblast[i] + ".ini");
                        File.Copy("resources\\maps\\" + oblast[i] + "_t.ini", "resources\\maps\\" + oblast[i] + ".ini");
                        File.Delete("resources\\maps\\" + oblast[i] + "_t.ini");
                    }
                }
            }
        }


        /// <summary>
        /// Makes the current region files the new restore point for Exit by replacing each _t1
        /// snapshot, then calls Izmers.createIzmersList.
        /// </summary>
        private void сохранитьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < 6; i++)
            {
                File.Delete("resources\\maps\\" + oblast[i] + "_t1.ini");
                File.Copy("resources\\maps\\" + oblast[i] + ".ini", "resources\\maps\\" + oblast[i] + "_t1.ini");
            }
            Izmers.createIzmersList();
            MessageBox.Show("Сохранение успешно завершено");
        }

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu and the tree, and wires the Save, Exit, Add Device, node double-click,
        /// Load and Shown handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.менюToolStripMenuItem = new ToolStripMenuItem();
            this.сохранитьToolStripMenuItem = new ToolStripMenuItem();
            this.выходToolStripMenuItem = new ToolStripMenuItem();
            this.добавитьУстройствоToolStripMenuItem = new ToolStripMenuItem();
            this.treeView1 = new TreeView();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.менюToolStripMenuItem,
                this.добавитьУстройствоToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(284, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // менюToolStripMenuItem
            // 
            this.менюToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.сохранитьToolStripMenuItem,
                this.выходToolStripMenuItem});
            this.менюToolStripMenuItem.Name = "менюToolStripMenuItem";
            this.менюToolStripMenuItem.Size = new Size(53, 20);
            this.менюToolStripMenuItem.Text = "Меню";
            // 
            // сохранитьToolStripMenuItem
            // 
            this.сохранитьToolStripMenuItem.Name = "сохранитьToolStripMenuItem";
            this.сохранитьToolStripMenuItem.Size = new Size(152, 22);
            this.сохранитьToolStripMenuItem.Text = "Сохранить";
            this.сохранитьToolStripMenuItem.Click += new EventHandler(this.сохранитьToolStripMenuItem_Click);
            // 
            // выходToolStripMenuItem
            // 
            this.выходToolStripMenuItem.Name = "выходToolStripMenuItem";
            this.выходToolStripMenuItem.Size = new Size(132, 22);
            this.выходToolStripMenuItem.Text = "Выход";
            this.выходToolStripMenuItem.Click += new EventHandler(this.выходToolStripMenuItem_Click);
            // 
            // добавитьУстройствоToolStripMenuItem
            // 
            this.добавитьУстройствоToolStripMenuItem.Name = "добавитьУстройствоToolStripMenuItem";
            this.добавитьУстройствоToolStripMenuItem.Size = new Size(136, 20);
            this.добавитьУстройствоToolStripMenuItem.Text = "Добавить устройство";
            this.добавитьУстройствоToolStripMenuItem.Click += new EventHandler(this.добавитьУстройствоToolStripMenuItem_Click);
            // 
            // treeView1
            // 
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.Location = new Point(0, 24);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(284, 488);
            this.treeView1.TabIndex = 1;
            this.treeView1.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
            // 
            // Form7
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 512);
            this.ControlBox = false;
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form7";
            this.ShowIcon = false;
            this.Text = "Редактирование списка устройств";
            this.Load += new EventHandler(this.Form7_Load);
            this.Shown += new EventHandler(this.Form7_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
