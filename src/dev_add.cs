namespace monitor_server
{
    /// <summary>
    /// Устройство, передаваемое между списком устройств (Form7) и окном устройства (Form8)
    /// </summary>
    public class dev_add
    {
        public bool mod = false;
        public bool del = false;
        public bool cancel = false;
        public bool take_params = false;
        public string obl = "";
        public string name = "";
        public string ip = "";
        public string blr = "";
        /// <summary>
        /// 1 - измеритель, 0 - анализатор
        /// </summary>
        public int type = 0;
    }
}
