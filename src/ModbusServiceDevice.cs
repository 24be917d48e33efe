/*
 * Models Modbus devices on a serial line. DEVICE_STRUCT describes one configured device, and
 * DEVICE is built from it to serve read requests, store replies and track connection state.
 * MbGetNextPoll yields one read request per call. Each reply passed to MbUpdateRegMap is copied
 * into mbRegMap under a lock, marks the device connected, and then runs the subclass hooks
 * UpdateVars, UpdateGraph and GraphLog in that order. Static helpers turn register words into
 * numbers and unit names, and Dbg appends timestamped lines to one log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace PelviVio
{
    /// <summary>
    /// Describes one configured device: its bus address, its raw type register, its sensor number
    /// (greater than zero marks a sensor) and whether it is shown.
    /// </summary>
    public struct DEVICE_STRUCT
    {
		public byte adr;
		public int sensNum;
		public bool show;
		public ushort devTypeReg;
        private DEVICE_TYPE devType;
		public DEVICE_STRUCT(byte address, ushort type, int sensorNumber, bool visible)
        {
			adr = address;
			sensNum = sensorNumber;
			devTypeReg = type;
            // The type is resolved once here, and GetType as shown maps every register value to
            // BELMEVAN_R1.
            devType = DEVICE.GetType(type);
            show = visible;
		}
        /// <summary>
        /// A sensor label starts with three spaces, the localized sensor word and its number;
        /// otherwise the label starts with the address, so address 3 gives "3: " and then the type
        /// name.
        /// </summary>
        public string GetStr(txt.Language lang)
        {
            string ret = "";
            if (sensNum > 0)
            {
                ret += ("   " + txt.GetStr(txt.STR_ID.SENSOR, lang) + sensNum.ToString() + ": " + DEVICE.GetType(devType, lang));
            }
            else
            {
                ret += (adr.ToString() + ": " + DEVICE.GetType(devType, lang));
            }
            return ret;
        }
        
        public bool IsSSS()
        {
            return false;
        }

	}
	
    abstract class DEVICE
    {
		
		/// <summary>
		/// Holds one pending Modbus write: its target, function code, first register and values,
		/// plus a retry budget that TryDec counts down until IsTry turns false.
		/// </summary>
		public class MB_WRITE_ITEM
        {
			public byte address;
			public byte function;
			public ushort startAdr;
			private ushort _registers;
            public ushort Registers
            {
                get
                {
                    return _registers;
                }
                // Setting the count reallocates values to that length and discards any words
                // already stored, so set Registers before filling values.
                set
                {
                    _registers = value;
                    values = new ushort[_registers];
                }
            }
			public ushort[] values;
            private int tryCounter;
            public void TryDec()
            {
                tryCounter--;
            }
            public void SetTryCounter(int value)
            {
                tryCounter = value;
            }
            public bool IsTry()
            {
                return (tryCounter > 0);
            }

		}

		public static readonly ushort DEVICETYPE_REG = 0;
		public enum MB_FUNCTIONS
		{
			WRITE_SINGLE_HREGISTER = 6,
		}
        public List<MB_WRITE_ITEM> mbWriteItems;
        private DEVICE_TYPE _DeviceType;
        /// <summary>
        /// Holds the type set later through SetType; Type keeps the constructor's value, so
        /// comparing GetNewType with Type reveals a type change.
        /// </summary>
        private DEVICE_TYPE newDeviceType = 0;
        private static int deviceConstructCounter = 0;
		public bool showData = false;
        public bool visible;
        public int disconnectCounter = 0;
        private bool _isRestoredConnection;
        private bool _isConnectionStatusChanged;
        protected bool _isConnected = false;
        protected DEVICE parent = null;
        private int id;
        private byte mbAdr;
        private byte _baudrate;
		private byte _firmwareVersionHi;
		private byte _firmwareVersionLo;

        public struct MSG_CONTERS
		{
			private int rx;
			private int tx;
			public void IncRx()
			{
				rx++;
			}
			public void IncTx()
			{
				tx++;
			}
			public void Reset()
			{
				rx = 0;
				tx = 0;
			}
			/// <summary>
			/// The error is the share of sent requests with no reply, as a percentage: tx=200 and
			/// rx=190 give (1 - 0.95) * 100 = "5.000%". With no sends it prints 0.
			/// </summary>
			public string Get()
			{
				string res = "";
				res += ("tx=" + tx.ToString() + " rx=" + rx.ToString());
				res += " error=";
				if (tx > 0)
				{
					res += ((1.0 - (float)rx / (float)tx) * 100.0).ToString("f3");
				}
				else
				{
					res += "0";
				}
				res += ("%");
				return res;
			}
		}
		/// <summary>
		/// This is a mutable struct held in a field, so IncRx and IncTx called through the field
		/// update it in place, while a copied value would count separately.
		/// </summary>
		public MSG_CONTERS msgCounters;

		private bool _flagUpdateData;
		public static readonly int[] baudrates = new int[] { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
		/// <summary>
		/// With a non-null parent, IsValidParent as shown returns false for every type, so such a
		/// device starts hidden with its display and update flags cleared.
		/// </summary>
		public DEVICE(DEVICE_STRUCT dev, DEVICE parent = null)
        {
            deviceConstructCounter++;
            id = deviceConstructCounter;
			mbAdr = dev.adr;
            _DeviceType = GetType(dev.devTypeReg);
            newDeviceType = _DeviceType;
            SensorNumber = dev.sensNum;
			visible = dev.show;
			showData = true;
			FlagUpdateData = true;
			
            mbWriteItems = new List<MB_WRITE_ITEM>();
            this.parent = parent;
            if (parent != null)
            {
                if (!IsValidParent(parent.Type))
                {
                    visible = false;
                    showData = false;
                    FlagUpdateData = false;
                }
            }
            
		}

        private bool IsValidParent(DEVICE_TYPE type)
        {
            return false;
        }

		public DEVICE_TYPE Type
        {
            get
            {
                return _DeviceType;
            }
        }

        protected void SetType(ushort reg)
        {
			newDeviceType = GetType(reg);
        }

        public DEVICE_TYPE GetNewType()
        {
            return newDeviceType;
        }

        protected abstract void UpdateVars();
		public static DEVICE_TYPE GetType(ushort value)
        {
            return DEVICE_TYPE.BELMEVAN_R1;
        }

		public static string GetType(DEVICE_TYPE type, txt.Language lang)
        {
            if (type == DEVICE_TYPE.BELMEVAN_R1)
            {
                return (txt.GetStr(txt.STR_ID.DEV_TYPE_BELMEVAN_R1, lang));
            }
            else
            {
                return (txt.GetStr(txt.STR_ID.DEV_TYPE_UNKNOWN, lang));
            }
        }
        
        public bool IsRestoredConnection
        {
            get
            {
                return _isRestoredConnection;
            }
        }

        public bool IsConnectionStatusChanged()
        {
            return _isConnectionStatusChanged;
        }

		public bool IsConnected()
        {
			return _isConnected;
        }

        /// <summary>
        /// Both flags are computed from the old _isConnected before it is overwritten. An old value
        /// of false with status true sets both flags, while true followed by true clears both.
        /// </summary>
        public void UpdateConnectionStatus(bool status)
        {
            _isRestoredConnection = (!_isConnected && status);
            _isConnectionStatusChanged = (_isConnected != status);
            _isConnected = status;
         }

        public DEVICE GetParent()
        {
            return parent;
        }

		public int SensorNumber
        {
			get;set;
			
        }
        public bool IsSensor()
        {
            if (SensorNumber > 0)
            {
                return true;
            }
            return false;
        }
		public int Id
        {
            get
            {
                return id;
            }
        }

		public byte MbAdr
        {
            get
            {
                return mbAdr;
            }
            set
            {
                // Only 1 to 247, the Modbus slave address range, is accepted; any other value is
                // ignored and the old address stays.
                if ((value > 0)&&(value <= 247))
                {
                    mbAdr = value;
                }
               
            }

        }
        /// <summary>
        /// Stored as a raw byte code; GetCommonVar displays it as the code times 1200, so 8 shows
        /// as 9600 bps.
        /// </summary>
        public byte ModbusBaudrate
        {
            get
            {
                return _baudrate;
            }
            set
            {
                _baudrate = value;
            }

        }
		
        public uint SerialNumber
        {
            get;set;
        }
        public short Temperature
        {
            get;set;
        }
        public short TemperatureSens
        {
            get;set;
        }
        public ushort FirmwareVersion
        {
            // Write-only: the word is split into a high and a low byte, so 0x0102 reads back as
            // "1.2", or as 258 from GetFirmwareVersion1Word.
            set
            {
                _firmwareVersionHi = Convert.ToByte(value >> 8);
                _firmwareVersionLo = Convert.ToByte(value & 255);
            }
        }
        public ushort GetFirmwareVersion1Word()
        {
            return Convert.ToUInt16((_firmwareVersionHi << 8) | _firmwareVersionLo);
        }

        public string GetFirmwareVersion2Bytes()
        {
            return (_firmwareVersionHi.ToString() + '.' + _firmwareVersionLo.ToString());
        }
        public ushort MSG_count
        {
            get;set;
        }
        
		/// <summary>
		/// Evaluates the line through (x1, y1) and (x2, y2) at x: with x1=0, x2=10, y1=0 and y2=100
		/// the slope is 10, so x=5 gives 50. If x1 equals x2, the float division yields infinity or
		/// NaN rather than throwing.
		/// </summary>
		public static float LineFun(float x, float x1, float x2, float y1, float y2)
		{
			float tg = (y1 - y2) / (x1 - x2);
			return tg * (x - x1) + y1;
		}
		/// <summary>
		/// Joins the registers with the high word first and reinterprets the 32 bits as a float, so
		/// hi=0x3F80 and lo=0 give 1.0. Both BitConverter calls use the same byte order, which
		/// keeps the bit pattern intact.
		/// </summary>
		public static float MbToFloat(ushort hi, ushort lo)
        {
			return BitConverter.ToSingle(BitConverter.GetBytes(((uint)hi << 16) | lo), 0);
        }
		public static short MbToInt16(ushort reg)
        {
			return BitConverter.ToInt16(BitConverter.GetBytes(reg), 0);
        }
		public static uint MbToUint32(ushort hi, ushort lo)
        {
			return ((uint)hi << 16) | lo;
        }
		/// <summary>
		/// Unit codes 1 to 6 have names; 0 and every other code map to the no-unit string.
		/// </summary>
		public static string GetUnit(ushort unit, txt.Language lang)
        {
			switch(unit)
            {
				case 1:
					return txt.GetStr(txt.STR_ID.UNITS_VOL, lang);
				case 2:
					return txt.GetStr(txt.STR_ID.UNITS_LEL, lang);
				case 3:
					return txt.GetStr(txt.STR_ID.UNITS_PPM, lang);
				case 4:
					return txt.GetStr(txt.STR_ID.UNITS_MG_M3, lang);
				case 5:
					return txt.GetStr(txt.STR_ID.UNITS_PDC, lang);
				case 6:
					return txt.GetStr(txt.STR_ID.UNITS_LEL_M, lang);
				default:
					return txt.GetStr(txt.STR_ID.UNITS_NONE, lang);
			}
        }
        protected string GetCommonVar(DEV_VARS.VAR_ID id, txt.Language lang)
		{
            string res = "";
			switch(id)
			{
				case DEV_VARS.VAR_ID.BASE_ADR:
					res = MbAdr.ToString();
					break;
				case DEV_VARS.VAR_ID.BASE_BAUDRATE:
					res = (ModbusBaudrate * 1200).ToString() + " bps";
					break;
				case DEV_VARS.VAR_ID.BASE_SERIAL_NUMBER:
					res = SerialNumber.ToString();
					break;
				case DEV_VARS.VAR_ID.BASE_FIRMWARE_VERSION:
					res = GetFirmwareVersion2Bytes();
					break;
				case DEV_VARS.VAR_ID.TEMPERATURE:
					res = (Temperature.ToString() + " " + Convert.ToChar(8451).ToString());
					break;
				default:
					res = txt.GetStr(txt.STR_ID.NONE, lang);
					break;
			}
			return res;
        }
		public bool FlagUpdateData
        {
            get
            {
                lock (locker)
                {
                    return _flagUpdateData;
                }
            }
            set
            {
                lock (locker)
                {
                    _flagUpdateData = value;
                }
            }
        }
        private static object locker = new object();
		/// <summary>
		/// This register image is filled by MbUpdateRegMap. A subclass must allocate it large
		/// enough for every polled range, because its length bounds each copy.
		/// </summary>
		protected ushort[] mbRegMap;
		protected ushort[] mbRegMapArchive;
		
        protected List<MB_POLL_PARAM> singlePoll = new List<MB_POLL_PARAM>();
		protected struct MB_POLL_PARAM
        {
			public ushort start;
			public ushort len;
        }
		/// <summary>
		/// Must be assigned before MbGetNextPoll is called, since that method reads its Length.
		/// </summary>
		protected MB_POLL_PARAM[] mbPolls;
		private int mbLastPollInd;
        /// <summary>
        /// Each call returns one request using function code 4 (read input registers). Queued
        /// singlePoll entries are served first, oldest first, and then the mbPolls entries in
        /// order. After the last entry the method returns false once and rewinds, so two entries
        /// give entry 0, entry 1, false, then entry 0 again.
        /// </summary>
        public bool MbGetNextPoll(ref byte adr, ref byte fun, ref ushort start, ref ushort len)
        {
            if (singlePoll.Count > 0)
            {
                adr = MbAdr;
                fun = 4;
                start = singlePoll[0].start;
                len = singlePoll[0].len;
                singlePoll.RemoveAt(0);
                return true;
            }
            if (mbLastPollInd < mbPolls.Length)
            {
                adr = MbAdr;
                start = mbPolls[mbLastPollInd].start;
                fun = 4;
                len = mbPolls[mbLastPollInd].len;
                mbLastPollInd++;
                return true;
            }
            mbLastPollInd = 0;
            return false;
		}
		protected object mbRegMapLocker = new object();
		/// <summary>
		/// A reply is rejected, with no state change, when it falls outside mbRegMap or when
		/// registers is shorter than len. For example, with 100 words, start 90 and len 20 reach
		/// 110 and return false. The sum is computed as an int, so it cannot wrap.
		/// </summary>
		public bool MbUpdateRegMap(ushort start, ushort len, ref ushort[] registers)
		{
			bool status = true;
			if ((start + len) > mbRegMap.Length)
			{
				return false;
			}
			if (len > registers.Length)
			{
				return false;
			}
			// Only the copy is locked; UpdateVars and the later hooks run outside the lock.
			lock (mbRegMapLocker)
			{
				Array.Copy(registers, 0, mbRegMap, start, len);
			}
			// Any stored reply counts as contact, so this raises IsRestoredConnection after an
			// earlier UpdateConnectionStatus(false).
			UpdateConnectionStatus(status);
			
			UpdateVars();
            UpdateGraph();
			// The English type name keeps the file name independent of the UI language; address 5
			// ends the name with "_adr_5.txt".
			String fileName = "";
			fileName += GetType(Type, txt.Language.EN);
            fileName += ("_adr_" + MbAdr.ToString() + ".txt");
            GraphLog(fileName);

            showData = true;
            return true;
		}


        protected object lockerGraph = new object();
        protected List<Graph> graphs = new List<Graph>();
        /// <summary>
        /// Returns the first graph that matches both the variable and the index, or null;
        /// IsVarGraph ignores the index.
        /// </summary>
        public Graph GetGraph(DEV_VARS.VAR_ID var, int index)
        {
            int graphId = graphs.FindIndex(g => (g.Var == var) && (g.Index == index));
            if (graphId >= 0)
            {
                return graphs[graphId];
            }
            return null;
        }
        public bool IsVarGraph(DEV_VARS.VAR_ID var)
        {           
            return graphs.FindIndex(g => (g.Var == var)) >= 0;
        }
        public Log log = new Log();
        public abstract void  VarButtonClicked(DEV_VARS.VAR_ID varId, int sensNum);
        public abstract void UpdateGraph();
        public abstract void GraphLog(string fileName);

    }

	static class Dbg
    {
        public enum LVL
        {
            DBG = 0,
            INF,
            WAR,
            ERR,
            NONE,
        }
        /// <summary>
        /// Messages below this level are dropped, and the default NONE drops DBG through ERR.
        /// </summary>
        public static LVL LogLevel { get { return logLevel; } set { logLevel = value; } }
        static LVL logLevel = LVL.NONE;
        static string fileName = null;
        public static string Level2Str(LVL level)
        {
            string str;
            switch (level)
            {
                case LVL.DBG: str = "debug";
                    break;
                case LVL.INF: str = "info";
                    break;
                case LVL.WAR: str = "warning";
                    break;
                case LVL.ERR: str = "error";
                    break;
                default: str = "none";
                    break;
            }
            return str;
        }
        public static string FileName { set { fileName = value; } }
        static object lockerWrite = new object();
        /// <summary>
        /// Each call appends one line holding a millisecond timestamp, the enum level name and the
        /// text, then closes the file. The shared lock stops concurrent calls from interleaving
        /// lines.
        /// </summary>
        public static void Print(LVL level, string str)
        {
            if ((int)level < (int)logLevel)
            {
                return;
            }
            if (fileName == null)
            {
                return;
            }
            lock (lockerWrite)
            {
                StreamWriter f = new StreamWriter(fileName, true);
                string txt = "";
                txt += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " ";
                txt += level.ToString() + " ";
                txt += str;
                f.WriteLine(txt);
                f.Close();
            }
        }
    }
 } 
