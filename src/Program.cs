using System.Windows.Forms;

namespace monitor_server
{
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
