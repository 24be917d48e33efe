/*
 * Keeps the list of devices, the serial-port settings and the polling state, and runs a background
 * thread that works through the devices over Modbus one at a time. The constructor starts that
 * thread at once, but nothing is sent until ConnectCom opens the port and sets pollEnable;
 * DisconnectCom clears it again. On each turn Poll takes one device and either sends the first
 * write in its queue or reads its registers. It counts requests and replies and raises events for
 * the listeners. ReadConfig and WriteConfig keep the port settings, poll interval, language and
 * log level in a text file of "option = value" lines, and UpdateVarset chooses which variables the
 * main view shows.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;


namespace PelviVio
{

    /// <summary>
    /// Public methods run on the caller's thread, while Poll runs on the thread started in the
    /// constructor; both use the device list and the port settings.
    /// </summary>
    class Model
    {
        public const string PROG_NAME = "PelviVio";
        public const string HELP_FILE = "PelviVio.chm";
        /// <summary>
        /// Static, so the lock state is shared by every instance; it starts locked and only
        /// TryUnlock changes it.
        /// </summary>
        static bool isLocked = true;

        const string CONFIG_FILE = "PelviVio.conf";
        /// <summary>
        /// Bounds that the PollInterval setter enforces; the interval itself is measured in Poll's
        /// 50 ms ticks.
        /// </summary>
        public const int POLL_INTERVAL_MAX = 10000; //10 sec
        public const int POLL_INTERVAL_MIN = 50;
        public const int POLL_INTERVAL_INC = 50;

        const string UNLOCK_KEY = "key";

        /// <summary>
        /// Order matters: Poll walks this list by index, and AddDevice finds a sensor's companion
        /// entry by counting back sensNum places from the sensor's own position.
        /// </summary>
        List<DEVICE> dev;

        private Modbus mb;
        private Thread threadPoll;
        /// <summary>
        /// Poll's loop runs while this is true; the constructor sets it before the thread starts.
        /// </summary>
        private bool threadPollEnable;

        /// <summary>
        /// Set by a successful ConnectCom and cleared by DisconnectCom or a failed connect; while
        /// false, Poll sends nothing.
        /// </summary>
        private bool pollEnable;
        private int pollInterval;		//ms

        /// <summary>
        /// Number of replies received; together with _Tx, the requests sent. Both are reset on each
        /// successful connect and shown in the status string.
        /// </summary>
        private int _Rx;
        private int _Tx;

        public static string PROG_VERSION
        {
            get
            {
                Version ver = Assembly.GetExecutingAssembly().GetName().Version;
                string ver_txt;
                ver_txt = " v" + ver.Major.ToString() + "." + ver.Minor.ToString() + "." + ver.Build.ToString();
                return (ver_txt);
            }
        }

        public static bool IsLocked
        {
            get { return (isLocked); }
        }

        /// <summary>
        /// Each increment raises ComStatusChanged with a freshly built string, so the status
        /// refreshes once per message; these run on the polling thread, so handlers are called
        /// there.
        /// </summary>
        private void RxInc()
        {
            _Rx++;
            ComStatusChanged(mb.IsOpen(), BuildComStatusStr());
        }

        private void TxInc()
        {
            _Tx++;
            ComStatusChanged(mb.IsOpen(), BuildComStatusStr());
        }

        private void ClearRxTxCounters()
        {
            _Rx = _Tx = 0;
        }

        public delegate void ComStatusDelegate(bool isConnected, string comStatus);
        /// <summary>
        /// Every event starts with an empty handler, so it can be raised with no subscribers and
        /// without a null check.
        /// </summary>
        public event ComStatusDelegate ComStatusChanged = (d, e) => { };
        public event Action<List<int>> NumVisibleDeviceChanged = (d) => { };
        public event Action<int, DEVICE_TYPE> NewDeviceAdded = (d, e) => { };
        public event Action<int, IDeviceData> DeviceDataChanged = (d, e) => { };
        public event Action<int, bool> DeviceConnectionStatusChanged = (d, e) => { };
        public event Action<string> ErrorOccured = (d) => { };
        public event Action<COM_PORT_SETTINGS> ComPortChanged = (d) => { };
        public event Action<DEV_VARS.VAR_SET, List<DEV_VARS.VAR_ID>> VarsetChanged = (d, e) => { };
        public event Action PollCycleCompleted = () => { };

        /// <summary>
        /// Looks a device up by its Id, not its list position. If no device has that Id, it logs an
        /// error and returns null, and the public forwarders below then do nothing.
        /// </summary>
        private DEVICE GetDevice(int devId)
        {
            int ind = dev.FindIndex(d => d.Id == devId);
            if (ind >= 0)
            {
                return (dev[ind]);
            }
            Dbg.Print(Dbg.LVL.ERR, "Model: GetDevice() return null");
            return null;
        }

        /// <summary>
        /// Example: port COM3 open at 9600 baud after 10 requests and 9 replies gives "COM3 " plus
        /// the connected text in the current language, then " Baudrate=9600 Tx=10 Rx=9".
        /// </summary>
        private string BuildComStatusStr()
        {
            string str;
            str = ComPort.portName + " ";
            if (mb.IsOpen())
            {
                str += txt.GetStr(txt.STR_ID.CONNECTED, txt.ProgLang);
            }
            else
            {
                str += txt.GetStr(txt.STR_ID.DISCONNECTED, txt.ProgLang);
            }

            str += " Baudrate=" + ComPort.baudrate.ToString();
            str += " Tx=" + _Tx.ToString() + " Rx=" + _Rx.ToString();
            return (str);
        }

        /// <summary>
        /// Collects the Ids of visible devices in list order; hidden devices are left out.
        /// </summary>
        private List<int> GetNumVisibleDevice()
        {
            List<int> devId = new List<int>();
            foreach (DEVICE d in dev)
            {
                if (d.visible)
                {
                    devId.Add(d.Id);
                }
            }
            return (devId);
        }

        /// <summary>
        /// Listeners get an empty Id list, so they drop every shown device; no other event is
        /// raised.
        /// </summary>
        public void ClearDevices()
        {
            dev.Clear();
            NumVisibleDeviceChanged(new List<int>());
        }

        public Model()
        {
            // PROG_VERSION begins with a space, so the log name reads "PelviVio_ v1.2.3.dbg" for
            // version 1.2.3.
            Dbg.FileName = "PelviVio_" + PROG_VERSION + ".dbg";
            // Logging is off until ReadConfig finds a debug_level option.
            Dbg.LogLevel = Dbg.LVL.NONE;
            dev = new List<DEVICE>();
            mb = new Modbus();
            // Defaults until a config file says otherwise: no real port, 9600 baud, no parity, two
            // stop bits, no handshake; ConnectCom adds 8 data bits.
            ComPort = new COM_PORT_SETTINGS("-", 9600, Parity.None, StopBits.Two, Handshake.None);
            pollEnable = false;
            pollInterval = 50;
            // The thread is a background thread, so it does not keep the process alive on exit;
            // until ConnectCom succeeds it only sleeps in 50 ms ticks.
            threadPoll = new Thread(Poll);
            threadPoll.IsBackground = true;
            threadPollEnable = true;
            threadPoll.Name = "Model_Polling";
            threadPoll.Start();
        }


        /// <summary>
        /// Inserts at position ind, picking the class from devTypeReg: BELMEVAN_R1 gives
        /// BelmevanR1, any other type gives UNKNOWN. When sensNum &gt; 0, the entry sensNum places
        /// before ind goes to the constructor. For ind 5 and sensNum 2 that is dev[3], which must
        /// already be in the list.
        /// </summary>
        public void AddDevice(DEVICE_STRUCT ds, int ind)
        {
            if (DEVICE.GetType(ds.devTypeReg) == DEVICE_TYPE.BELMEVAN_R1)
            {
                if (ds.sensNum > 0)
                {
                    DEVICE d1 = dev[ind - ds.sensNum];
                    dev.Insert(ind, new BelmevanR1(ds, d1));
                }
                else
                {
                    dev.Insert(ind, new BelmevanR1(ds, null));
                }
            }
            else
            {
                if (ds.sensNum > 0)
                {
                    DEVICE d1 = dev[ind - ds.sensNum];
                    dev.Insert(ind, new UNKNOWN(ds, d1));
                }
                else
                {
                    dev.Insert(ind, new UNKNOWN(ds));
                }

            }
            // Raised after the insert, so dev[ind] is the new device and the visible list already
            // includes it if visible.
            NumVisibleDeviceChanged(GetNumVisibleDevice());
            NewDeviceAdded(dev[ind].Id, dev[ind].Type);
        }

        /// <summary>
        /// Builds a snapshot in list order, keeping the positions that AddDevice's sensNum offsets
        /// count against; the type goes in as its UInt16 value.
        /// </summary>
        public List<DEVICE_STRUCT> GetDevices()
        {
            List<DEVICE_STRUCT> ds = new List<DEVICE_STRUCT>();
            foreach (DEVICE d in dev)
            {
                ds.Add(new DEVICE_STRUCT(d.MbAdr, (UInt16)d.Type, d.SensorNumber, d.visible));
            }
            return ds;
        }

        private COM_PORT_SETTINGS _comPort;
        private COM_PORT_SETTINGS ComPort
        {
            get { return (_comPort); }
            set
            {
                // ComPortChanged is raised only when at least one field differs, so assigning
                // equal settings is silent; RequestComChanged forces the event.
                if ((value.portName != _comPort.portName) ||
                    (value.baudrate != _comPort.baudrate) ||
                    (value.parity != _comPort.parity) ||
                    (value.stopBits != _comPort.stopBits) ||
                    (value.handshake != _comPort.handshake))
                {
                    _comPort = value;
                    ComPortChanged(_comPort);
                }
            }
        }

        public COM_PORT_SETTINGS GetCom()
        {
            return (ComPort);
        }
        public void SetCom(COM_PORT_SETTINGS settings)
        {
            ComPort = settings;
        }

        public int PollInterval
        {
            get { return (pollInterval); }
            // Values outside 50..10000 are dropped without notice, keeping the old interval; for
            // example, 20 or 20000 changes nothing. ReadConfig relies on this, so an out-of-range
            // interval in the file is not an error.
            set
            {
                if ((value >= POLL_INTERVAL_MIN) && (value <= POLL_INTERVAL_MAX))
                {
                    pollInterval = value;
                }                
            }
        }

        /// <summary>
        /// An open port is closed first, so reconnecting applies the current settings. The counters
        /// are reset before polling is enabled, so the first status string shows Tx=0 Rx=0. On
        /// failure, listeners get the status and then the error text from the open call.
        /// </summary>
        public bool ConnectCom()
        {
            if (mb.IsOpen())
            {
                DisconnectCom();
            }
            string errMsg;
            if (mb.Open(ComPort.portName, ComPort.baudrate, 8,
                    ComPort.parity, ComPort.stopBits, ComPort.handshake, out errMsg))
            {
                ClearRxTxCounters();
                pollEnable = true;
                ComStatusChanged(mb.IsOpen(), BuildComStatusStr());
                return (true);
            }
            else
            {
                pollEnable = false;
                ComStatusChanged(mb.IsOpen(), BuildComStatusStr());
                ErrorOccured(errMsg);
                return (false);
            }
        }

        public bool DisconnectCom()
        {
            // Cleared before closing, so Poll stops starting new turns on the port being closed;
            // the status event is raised whether Close succeeds or not.
            pollEnable = false;
            if (mb.Close())
            {
                ComStatusChanged(mb.IsOpen(), BuildComStatusStr());
                return (true);
            }
            else
            {
                ComStatusChanged(mb.IsOpen(), BuildComStatusStr());
                return (false);
            }
        }

        public string[] GetComList()
        {
            // Names come straight from the system list and are not checked against the configured
            // port.
            return (System.IO.Ports.SerialPort.GetPortNames());
        }

        public void RequestComChanged()
        {
            ComPortChanged(_comPort);
        }

        /// <summary>
        /// Handles only the head of the device's write queue on each turn. Function 6 writes the
        /// single register values[0]; any other function goes out as function 16 with Registers and
        /// values. A success sets the item's counter to zero, and a failure or exception lowers it.
        /// The item is removed once IsTry reports false; otherwise it stays at the head and is sent
        /// again on the device's next turn, ahead of any read.
        /// </summary>
        private void PollWrite(int devInd)
        {
            DEVICE d = dev[devInd];
            // The request is counted before sending, and the reply only on success, so Tx minus Rx
            // gives the number of unanswered messages.
            TxInc();
            try
            {
                if (d.mbWriteItems[0].function == 6)
                {
                    if (mb.SendFc6(d.mbWriteItems[0].address, d.mbWriteItems[0].startAdr, d.mbWriteItems[0].values[0]))
                    {
                        RxInc();
                        d.mbWriteItems[0].SetTryCounter(0);
                    }
                    else
                    {
                        d.mbWriteItems[0].TryDec();
                    }
                }
                else
                {
                    if (mb.SendFc16(d.mbWriteItems[0].address, d.mbWriteItems[0].startAdr, d.mbWriteItems[0].Registers,
                                d.mbWriteItems[0].values))
                    {
                        RxInc();
                        d.mbWriteItems[0].SetTryCounter(0);
                    }
                    else
                    {
                        d.mbWriteItems[0].TryDec();
                    }
                }
            } catch {
                d.mbWriteItems[0].TryDec();
            }
            if (!d.mbWriteItems[0].IsTry()) d.mbWriteItems.Remove(d.mbWriteItems[0]);  
        }

        /// <summary>
        /// Sends the read requests the device lists through MbGetNextPoll, one function 3 exchange
        /// each. retCom is reset to true for each request and cleared only when the reply is
        /// accepted into the register map. So the turn goes on only while replies keep being
        /// accepted; the first failure, exception or rejected reply ends it.
        /// </summary>
        private void PollRead(int devInd)
        {
            DEVICE d = dev[devInd];
            bool retCom = true;
            byte slaveAdr = 0;
            byte pollCmd = 0;
            UInt16 startAdr = 0;
            UInt16 regNum = 0;
            // 125 registers is the most a single Modbus register read can return, so the buffer
            // fits any reply.
            UInt16[] data = new UInt16[125];
            // A good reply marks the device connected at once (MbUpdateRegMap), so a change is
            // judged against the state before this turn.
            bool wasConnected = d.IsConnected();

            while (d.MbGetNextPoll(ref slaveAdr, ref pollCmd, ref startAdr, ref regNum))
            {
                retCom = true;
                TxInc();
                d.msgCounters.IncTx();
                try
                {
                    if (mb.SendFc3(slaveAdr, pollCmd, startAdr, regNum, ref data))
                    {
                        RxInc();
                        // Any good reply resets the failure run, so only consecutive failures move
                        // the device toward disconnected.
                        d.disconnectCounter = 0;
                        d.msgCounters.IncRx();
                        if (d.MbUpdateRegMap(startAdr, regNum, ref data))
                        {
                            d.FlagUpdateData = true;
                            retCom = false;
                            DeviceDataChanged(d.Id, (IDeviceData)d);
                        }
                    }
                    else
                    {
                        d.disconnectCounter++;
                        Dbg.Print(Dbg.LVL.ERR, "Model: PollRead() " + mb.modbusStatus);
                    }
                }
                catch (Exception e)
                {
                    d.disconnectCounter++;
                    Dbg.Print(Dbg.LVL.WAR, "Model: PollRead() exception " + e.Message);
                }
                // This wait comes on top of Poll's own tick, so a device with several requests
                // makes its turn longer than the poll interval.
                Thread.Sleep(50);
                if (retCom) break;
            }
            // From here retCom means "lost". The device counts as lost after more than three
            // failed requests in a row. Example: four failed turns with one request each bring the
            // counter to 4, which hides its data. If MbGetNextPoll yields nothing, the counter
            // keeps its value.
            retCom = (d.disconnectCounter > 3);
            if (retCom)
            {
                d.showData = false;
                d.FlagUpdateData = true;
            }
            else
            {
                d.MSG_count++;
            }
            d.UpdateConnectionStatus(!retCom);
            // The event fires only on a change, not on every turn.
            if (d.IsConnected() != wasConnected)
            {
                DeviceConnectionStatusChanged(d.Id, d.IsConnected());
            }
        }

        /// <summary>
        /// Runs on the polling thread in 50 ms ticks, and a turn starts once pollCnt * 50 reaches
        /// pollInterval. Example: an interval of 120 ms starts a turn on the third tick (150 ms),
        /// so intervals round up to the next multiple of 50; the time the turn itself takes comes
        /// on top.
        /// </summary>
        private void Poll()
        {
            int pollCnt = 0;
            int devInd = 0;
            while (threadPollEnable)
            {
                if (pollEnable && dev.Count > 0)
                {
                    pollCnt++;
                    if ((pollCnt * 50) >= pollInterval)
                    {
                        pollCnt = 0;
                        // Devices cleared and fewer added can leave the index past the end; polling
                        // then goes on from the first device.
                        if (devInd >= dev.Count) devInd = 0;
                        // Hidden devices still use up a turn; nothing is sent to them, but the
                        // index moves on.
                        if (dev[devInd].visible)
                        {
                            if (dev[devInd].mbWriteItems.Count > 0)
                                PollWrite(devInd);
                            else
                                PollRead(devInd);
                        }
                        devInd++; // Next device
                        if (devInd >= dev.Count)
                        {
                            devInd = 0;
                            // Raised on the polling thread after the last list position, whether
                            // that device was visible or not.
                            PollCycleCompleted();
                        }

                    }
                }
                else
                {
                    // Resetting here makes the first turn after a connect wait a full interval.
                    pollCnt = 0;
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The list last handed to VarsetChanged listeners; curVarset is the set it came from.
        /// </summary>
        private List<DEV_VARS.VAR_ID> mainViewVars = new List<DEV_VARS.VAR_ID>();
        private DEV_VARS.VAR_SET curVarset;
        /// <summary>
        /// Marks the set as USER and passes on the caller's list as it is; unlike the other
        /// overload, this one does not append EXTENDED_VIEW.
        /// </summary>
        public void UpdateVarset(List<DEV_VARS.VAR_ID> vars)
        {
            mainViewVars = vars;
            curVarset = DEV_VARS.VAR_SET.USER;
            VarsetChanged(curVarset, mainViewVars);
        }

        public void UpdateVarset(DEV_VARS.VAR_SET varset, List<DEV_VARS.VAR_ID> vars = null)
        {
            // A new list replaces the one handed out before, which its holders keep as it was; with
            // USER the caller's list is used directly and EXTENDED_VIEW may be appended to it.
            mainViewVars = new List<DEV_VARS.VAR_ID>();
            if (varset != DEV_VARS.VAR_SET.USER)
            {
                // For built-in sets the list comes from DEV_VARS.GetVarset; EXTENDED_VIEW is then
                // appended if missing, so every list this overload publishes ends with it or
                // already contains it.
                mainViewVars = DEV_VARS.GetVarset(varset);
            }
            else
            {
                mainViewVars = vars;
            }
            if (!mainViewVars.Contains(DEV_VARS.VAR_ID.EXTENDED_VIEW))
            {
                mainViewVars.Add(DEV_VARS.VAR_ID.EXTENDED_VIEW);
            }
            curVarset = varset;
            VarsetChanged(curVarset, mainViewVars);
        }

        /// <summary>
        /// This and the next two methods forward by device Id and, for an unknown Id, do nothing,
        /// return false or return null.
        /// </summary>
        public void VarButtonClicked(int devId, int sensNum, DEV_VARS.VAR_ID var)
        {
            DEVICE d = GetDevice(devId);
            if (d == null) return;
            d.VarButtonClicked(var, sensNum);
        }

        public bool IsVarGraph(int devId, DEV_VARS.VAR_ID var)
        {
            DEVICE d = GetDevice(devId);
            if (d == null) return false;
            return (d.IsVarGraph(var));
        }

        public Graph GetGraph(int devId, DEV_VARS.VAR_ID var, int index)
        {
            DEVICE d = GetDevice(devId);
            if (d == null) return null;
            return (d.GetGraph(var, index));
        }

        public static void TryUnlock(string key)
        {
            // Each call sets the state afresh, so a wrong key given after the right one locks
            // again.
            isLocked = (key != UNLOCK_KEY);
        }

        /// <summary>
        /// Returns true with empty option and value for blank and "#" lines, which ReadConfig's
        /// switch skips under default. The split is at the first "=", so a value may itself contain
        /// "=". Example: " Baudrate = 19200 " gives option "baudrate" and value "19200". A line
        /// with no "=" returns false, which ReadConfig treats as an error.
        /// </summary>
        private bool ParseConfigLine(string line, out string option, out string value)
        {
            option = "";
            value = "";

            line = line.Trim();
            if (line.Length == 0) return (true);
            if (line[0] == '#') return (true);
            // Option names are lowercased, so they match in any case; values keep their case,
            // which a Linux port name needs, and the readers below compare them in lowercase.
            if (line.Contains("="))
            {
                int index = line.IndexOf("=");
                option = line.Substring(0, index);
                value = line.Substring(index + 1);
                option = option.Trim().ToLower();
                value = value.Trim();
                return (true);
            }
            else return (false);
        }

        /// <summary>
        /// Returns false when the file is missing, after writing one from the current settings, and
        /// also on any read or format error. Reading stops at the first bad line, so lineCnt in the
        /// message is that line's number.
        /// </summary>
        public bool ReadConfig(string fileName = CONFIG_FILE)
        {
            FileInfo file = new FileInfo(fileName);
            COM_PORT_SETTINGS com_port_new = new COM_PORT_SETTINGS();
            // Starting from the current settings means port options missing from the file keep
            // their present values.
            com_port_new = ComPort;
            if (!file.Exists)
            { //Create default config file
                WriteConfig(fileName);
                return (false);
            }
            StreamReader SR = new StreamReader(fileName);
            int lineCnt = 0;
            bool error = false;
            while (!SR.EndOfStream && !error)
            {
                lineCnt++;
                string line;
                try
                {
                    line = SR.ReadLine();
                }
                catch
                {
                    string msg;
                    if (txt.ProgLang == txt.Language.EN)
                    {
                        msg = "Error reading file " + fileName + " line " + lineCnt.ToString();
                    }
                    else
                    {
                        msg = "Ошибка чтения файла " + fileName + " строка " + lineCnt.ToString();
                    }
                    SR.Close();
                    MessageBox.Show(msg, Model.PROG_NAME);
                    return (false);
                }
                string option;
                string value;
                if (ParseConfigLine(line, out option, out value))
                { //no error
                    switch (option)
                    {
                        case "version":
                            break;
                        case "lang":
                            // Any value other than "ru" selects English.
                            if (value.ToLower() == "ru")
                                txt.ProgLang = txt.Language.RU;
                            else
                                txt.ProgLang = txt.Language.EN;
                            break;
                        case "com_port":
                            // COM names are uppercased; a Linux device path is case-sensitive
                            // and keeps its case.
                            com_port_new.portName = IsLinux() ? value : value.ToUpper();
                            // On Linux the name must contain "/dev/tty"; elsewhere it must contain
                            // "COM" after uppercasing, so "com3" passes as "COM3".
                            if (IsLinux())
                            {
                                if (com_port_new.portName.IndexOf("/dev/tty") < 0)
                                    error = true;
                            }
                            else if (com_port_new.portName.IndexOf("COM") < 0)
                            {
                                error = true;
                            }
                            break;
                        case "baudrate":
                            try
                            {
                                // A non-numeric value throws and is treated as an error; any
                                // integer, including zero or a negative, is accepted here.
                                com_port_new.baudrate = Convert.ToInt32(value);
                            }
                            catch
                            {
                                error = true;
                            }
                            break;
                        case "parity":
                            // Names are compared without regard to case, so "even" or "EVEN" both
                            // select Parity.Even.
                            if (value.ToLower() == Parity.Even.ToString().ToLower())
                                com_port_new.parity = Parity.Even;
                            else if (value.ToLower() == Parity.Odd.ToString().ToLower())
                                com_port_new.parity = Parity.Odd;
                            else if (value.ToLower() == Parity.Mark.ToString().ToLower())
                                com_port_new.parity = Parity.Mark;
                            else if (value.ToLower() == Parity.None.ToString().ToLower())
                                com_port_new.parity = Parity.None;
                            else if (value.ToLower() == Parity.Space.ToString().ToLower())
                                com_port_new.parity = Parity.Space;
                            else error = true;
                            break;
                        case "stop_bits":
                            // Either the enum name or its number is accepted; for example, "Two"
                            // and "2" both give two stop bits.
                            if ((value.ToLower() == StopBits.None.ToString().ToLower()) || (value == "0"))
                                com_port_new.stopBits = StopBits.None;
                            else if ((value.ToLower() == StopBits.One.ToString().ToLower()) || (value == "1"))
                                com_port_new.stopBits = StopBits.One;
                            else if ((value.ToLower() == StopBits.OnePointFive.ToString().ToLower()) || (value == "1.5"))
                                com_port_new.stopBits = StopBits.OnePointFive;
                            else if ((value.ToLower() == StopBits.Two.ToString().ToLower()) || (value == "2"))
                                com_port_new.stopBits = StopBits.Two;
                            else error = true;
                            break;
                        case "handshake":
                            // Only RequestToSend is recognised; any other value, including other
                            // Handshake names, becomes None without an error.
                            if (value.ToLower() == Handshake.RequestToSend.ToString().ToLower())
                                com_port_new.handshake = Handshake.RequestToSend;
                            else
                                com_port_new.handshake = Handshake.None;
                            break;
                        case "interval":
                            try
                            {
                                // Lang, interval and debug_level take effect as soon as they are
                                // read, even if a later line fails; the port settings are applied
                                // only after the whole file parses.
                                PollInterval = Convert.ToInt32(value);
                            }
                            catch
                            {
                                error = true;
                            }
                            break;
                        case "debug_level":
                            // The lowercased value is compared with each level's Level2Str text;
                            // an unknown level leaves the current one unchanged and is not an
                            // error.
                            foreach (Dbg.LVL lev in Enum.GetValues(typeof(Dbg.LVL)))
                            {
                                if (value.ToLower() == Dbg.Level2Str(lev))
                                {
                                    Dbg.LogLevel = lev;
                                    break;
                                }
                            }
                            break;                        
                        // Unknown options are skipped, as is version, so older or newer files
                        // still load.
                        default:
                            break;
                    }
                }
                else
                {
                    error = true;
                }
            }
            SR.Close();
            if (error)
            {
                if (txt.ProgLang == txt.Language.EN)
                {
                    MessageBox.Show("Error in file " + fileName + " line " + lineCnt.ToString(), Model.PROG_NAME);
                }
                else
                {
                    MessageBox.Show("Ошибка в файле " + fileName + " строка " + lineCnt.ToString(), Model.PROG_NAME);
                }
                return (false);
            }
            // Goes through the setter, so ComPortChanged is raised only if the file changed
            // something.
            ComPort = com_port_new;

            DEV_VARS.VAR_SET varset = DEV_VARS.VAR_SET.SHORT;
            List<DEV_VARS.VAR_ID> mainViewVars = new List<DEV_VARS.VAR_ID>();

            // After every successful read the view goes back to the SHORT set; the empty list is
            // ignored for sets other than USER.
            UpdateVarset(varset, mainViewVars);
            return (true);
        }

        public void WriteConfig(string fileName = CONFIG_FILE)
        {
            // Overwrites the whole file with the current in-memory settings, in a form ReadConfig
            // reads back.
            StreamWriter SW = new StreamWriter(fileName, false);
            SW.WriteLine("##################################################################################");
            SW.WriteLine("# This configuration file generated by program PelviVio " + PROG_VERSION);
            SW.WriteLine("# Format:");
            SW.WriteLine("# Lines beginning with \"#\" - comment");
            SW.WriteLine("# Option = value");
            SW.WriteLine("##################################################################################");
            SW.WriteLine();
            SW.WriteLine("version = " + PROG_VERSION);
            SW.WriteLine();
            string DbgLevels = "# debug, valid values: ";           
            foreach (Dbg.LVL lev in Enum.GetValues(typeof(Dbg.LVL)))
            {
                // Each level name is followed by ", " except NONE.
                DbgLevels += Dbg.Level2Str(lev);
                if (lev != Dbg.LVL.NONE)
                {
                    DbgLevels += ", ";
                }
            } 
            SW.WriteLine(DbgLevels);
            SW.WriteLine("debug_level = " + Dbg.Level2Str(Dbg.LogLevel));
            SW.WriteLine();
            SW.WriteLine("# Com port settings:");
            SW.WriteLine("com_port = " + (IsLinux() ? ComPort.portName : ComPort.portName.ToUpper()));
            SW.WriteLine("baudrate = " + ComPort.baudrate.ToString());
            // Enum names are written as they are; the reader compares them without regard to case,
            // so parity and stop bits read back unchanged. For handshake, only None and
            // RequestToSend survive the round trip.
            SW.WriteLine("parity = " + ComPort.parity.ToString());
            SW.WriteLine("stop_bits = " + ComPort.stopBits.ToString());
            SW.WriteLine("handshake = " + ComPort.handshake.ToString());
            SW.WriteLine("interval = " + PollInterval.ToString());
            SW.WriteLine();
            SW.WriteLine("# Language:");
            // The key is written as "Lang"; the reader lowercases option names, so it reads back
            // as "lang".
            SW.WriteLine("Lang = " + (txt.ProgLang == txt.Language.EN ? "EN" : "RU"));
            SW.WriteLine();
            SW.WriteLine();
            SW.Close();
        }

        /// <summary>
        /// The platform values 4, 6 and 128 are all treated as Linux, which switches the port-name
        /// check to "/dev/tty".
        /// </summary>
        static public bool IsLinux()
        {
            int p = (int)Environment.OSVersion.Platform;
            return ((p == 4) || (p == 6) || (p == 128));
        }
    }
}
