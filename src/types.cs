using System;
using System.Net.Sockets;
using System.Windows.Forms;

namespace monitor_server
{
    public delegate void closing_delegate(Form f);
    public delegate void enabler(Control a, bool b);
    public delegate void form10enable(bool a);
    public delegate void form4enable(bool num, ListViewItem LVI);
    public delegate int form5enable(int l, byte[] Log, int p, byte[] pass);
    public delegate void form8enable(bool a, dev_add b);
    public delegate void form9enable(bool a);
    public delegate void formenable(bool num);
    public delegate void sort_delegate(int a);
    public delegate void text_b(String a);
}
