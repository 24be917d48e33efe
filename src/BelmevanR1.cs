/*
 * Models one Modbus gas sensor device. A single poll reads ten register words into mbRegMap, and
 * UpdateVars decodes them into typed fields. GetStr, UpdateGraph and GraphLog then present those
 * fields as text, chart points and semicolon-separated log rows. User edits arrive through
 * VarButtonClicked, which opens a dialog per variable; each dialog validates the input and, only
 * when the value changed, queues one single-register write in mbWriteItems. A static gas table
 * supplies the gas names and calibration concentrations, and every instance reads and edits the
 * same table.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace PelviVio
{
    class BelmevanR1 : DEVICE,IDeviceData
    {
        /// <summary>
        /// One row of the gas table: the device's gas id, the display names, and the two
        /// calibration concentrations offered and sent during calibration. As a struct it is copied
        /// by value, so edits must go through the array element, as SetGasMed and SetGasMax do.
        /// </summary>
        private struct Gas
        {
            public byte id;
            public string nameRu;
            public string nameEn;
            public float calibMedVol;
            public float calibMaxVol;
            public Gas(byte id, string ru, string en, double calibMedVol, double calibMaxVol)
            {
                this.id = id;
                this.nameRu = ru;
                this.nameEn = en;
                this.calibMedVol = (float)calibMedVol;
                this.calibMaxVol = (float)calibMaxVol;
            }
        }

        /// <summary>
        /// Number of words read per poll. It equals the ten REGISTER_READ members, so each member's
        /// value is its index into mbRegMap.
        /// </summary>
        private const int MB_REG_MAP_LEN = 10;
        private const int MB_POLLS_MAX = 1;

        private byte gasId;
        private byte status;
        private short varW;
        private short varR;
        private short varD;
        private short varDi;
        private float conc_nkpr;
        private byte level1;
        private byte level2;
        private ushort unit;

        /// <summary>
        /// Positions within the polled block: mbRegMap[(int)member] is that register's raw word.
        /// Several words pack two bytes, which UpdateVars splits.
        /// </summary>
        public enum REGISTER_READ
        {
            ADR_BAUDRATE,
            GAS_STATUS,
            CONC_NKPR,
            THRESHOLDS,
            VAR_D,
            VAR_R,
            VAR_W,
            VAR_DI,
            TEMP,
            SERNUM,
        }

        /// <summary>
        /// Register addresses for single-register writes. This numbering is separate from
        /// REGISTER_READ, so the same name can map to a different address; for example, SERNUM is 9
        /// for reading but 7 for writing.
        /// </summary>
        public enum REGISTER_WRITE
        {
            ADR_BAUDRATE,
            CALIB_ZERO,
            CALIB_MED,
            CALIB_MAX,
            FACTORY_GAS,
            THRESH1,
            THRESH2,
            SERNUM,
        }

        /// <summary>
        /// Entry 0, with id 0, is the fallback row for unknown ids in GetGas and GetGasIndex. The
        /// ids are not contiguous (5, 7 and 8 are absent), so lookups search by id instead of
        /// indexing. Because the array is static, calibration values changed through SetGasMed or
        /// SetGasMax are seen by every instance.
        /// </summary>
        static Gas[] gases = new Gas[]
        {
            new Gas(0, "?", "?", 2.2, 4.4),
            new Gas(1,  "Метан", "Metane", 2.2, 4.19),
            new Gas(2,  "Пропан", "Propane", 0.85, 1.6),
            new Gas(3,  "Гексан", "Hexane", 0.5, 0.95),
            new Gas(4,  "CO2", "CO2", 2, 5),
            new Gas(6, "Пентан", "Pentan", 0.5, 1.0),
            new Gas(9, "МТБЭ", "MTBE", 0.4, 0.7),
            new Gas(10, "Толуол", "Toluene", 0.2, 0.4),
            new Gas(11, "Диз. топливо", "Diesel oil", 25, 45),
            new Gas(12,  "Метанол", "Metanol", 1.5, 2.8),
            new Gas(13,  "Ацетон", "Acetone", 0.63, 1.14),
            new Gas(14,  "Бензин", "Gasoline", 25, 45),
            new Gas(15,  "Бутан", "Butane", 0.70, 1.33),
            new Gas(16,  "Керосин", "Kerosene", 25, 45),
            new Gas(17,  "Бензол", "Benzene", 0.6, 1.1),
            new Gas(18,  "Уайт-спирит", "White Spirit", 25,45),
            new Gas(19,  "Этилен", "Ethylene", 1.07, 2.1),
            new Gas(20,  "Оксид этилена", "Ethylene oxide", 1.2, 2.4),

        };

        /// <summary>
        /// Linear search by id. An unknown id maps to index 0, the placeholder row, so the setters
        /// below never index out of range.
        /// </summary>
        static int GetGasIndex(byte id)
        {
            int index = Array.FindIndex(gases, x => x.id == id);
            if (index == -1) index = 0;
            return index;
        }

        /// <summary>
        /// Returns a copy of the matching row. First throws when no row matches, and the catch
        /// turns that into the placeholder row, which matches GetGasIndex's fallback.
        /// </summary>
        static Gas GetGas(byte id)
        {
            Gas result;
            try
            {
                result = gases.First(x => x.id == id);
            }
            catch
            {
                result = gases[0];
            }
            return result;
        }

        /// <summary>
        /// Writes through the array index instead of GetGas, because GetGas returns a struct copy
        /// and changing that copy would leave the table untouched. An unknown id edits the
        /// placeholder row.
        /// </summary>
        static void SetGasMed(byte id, float calibMed)
        {
            int index = GetGasIndex(id);
            gases[index].calibMedVol = calibMed;
        }

        static void SetGasMax(byte id, float calibMax)
        {
            int index = GetGasIndex(id);
            gases[index].calibMaxVol = calibMax;
        }

        /// <summary>
        /// Formats the id plus the localized name; for example, id 2 in English gives "2 -
        /// Propane". An unknown id 7 gives "7 - ?", since the real id is printed with the fallback
        /// row's name.
        /// </summary>
        static string GetGasName(byte id, txt.Language lang)
        {
            Gas gas;
            string name;
            gas = GetGas(id);
            if (lang == txt.Language.RU)
            {
                name = string.Format("{0} - {1}", id, gas.nameRu);
            }
            else
            {
                name = string.Format("{0} - {1}", id, gas.nameEn);
            }
            return name;
        }

        /// <summary>
        /// Builds readable text from the low byte of GAS_STATUS: a clear bit 0 adds Fail, and bits
        /// 1 and 2 add Threshold1 and Threshold2. The raw byte is always appended. For 0x03, bit 0
        /// is set so there is no fail text, bit 1 adds Threshold1 and bit 2 is clear, giving
        /// "Threshold1 (0x03)". A value of 0x01 gives "OK (0x01)", and 0x00 gives "Fail (0x00)".
        /// </summary>
        string StatusToStr(byte status)
        {
            string str = "";
            if ((status & 0x01) == 0)
            {
                if ((txt.ProgLang == txt.Language.RU))
                    str += "Авария ";
                else
                    str += "Fail ";
            }
            if ((status & 0x02) != 0)
            {
                if ((txt.ProgLang == txt.Language.RU))
                    str += "Порог1 ";
                else
                    str += "Threshold1 ";
            }
            if ((status & 0x04) != 0)
            {
                if ((txt.ProgLang == txt.Language.RU))
                    str += "Порог2 ";
                else
                    str += "Threshold2 ";
            }
            // This happens only when bit 0 is set and bits 1 and 2 are clear.
            if (str == "")
                str = "OK ";
            str += "(0x" + status.ToString("X2") + ")";
            return str;
        }

        /// <summary>
        /// Returns the text for one displayed variable, using the fields last decoded by
        /// UpdateVars; varIndex is not used. Variables not listed fall through to the NONE string.
        /// </summary>
        public string GetStr(DEV_VARS.VAR_ID var, int varIndex)
        {
            Gas gas;
            switch (var)
            {
                case DEV_VARS.VAR_ID.BASE_ADR: return MbAdr.ToString();
                // ModbusBaudrate holds the rate divided by 1200, so a stored 8 shows as 9600 bps.
                case DEV_VARS.VAR_ID.BASE_BAUDRATE: return (ModbusBaudrate * 1200).ToString() + " bps";
                case DEV_VARS.VAR_ID.BASE_SERIAL_NUMBER: return SerialNumber.ToString();
                case DEV_VARS.VAR_ID.TEMPERATURE: return Temperature.ToString();
                case DEV_VARS.VAR_ID.SENS_GAS: return GetGasName(gasId, txt.ProgLang);
                    case DEV_VARS.VAR_ID.DEVICE_STATUS: return StatusToStr(status);
                case DEV_VARS.VAR_ID.SENS_CONCENTRATION: return conc_nkpr.ToString() + " " + DEVICE.GetUnit(unit, txt.ProgLang);
                    case DEV_VARS.VAR_ID.SENS_D: return varD.ToString();
                case DEV_VARS.VAR_ID.SENS_REF: return varR.ToString();
                case DEV_VARS.VAR_ID.SENS_WORK: return varW.ToString();
                case DEV_VARS.VAR_ID.SENS_DI: return varDi.ToString();
                case DEV_VARS.VAR_ID.LIMIT1: return level1.ToString() + " " + DEVICE.GetUnit(unit, txt.ProgLang);
                    case DEV_VARS.VAR_ID.LIMIT2: return level2.ToString() + " " + DEVICE.GetUnit(unit, txt.ProgLang);
                // Zero calibration always targets 0, so a constant is shown.
                case DEV_VARS.VAR_ID.CALIB_ZERO: return 0 + " " + txt.GetStr(txt.STR_ID.UNITS_VOL, txt.ProgLang);
                // The med and max values come from the static gas table for the current gas, not
                // from the device. They therefore show the last value entered in DialogCalib, or
                // the table default.
                case DEV_VARS.VAR_ID.CALIB_MED:
                    gas = GetGas(gasId);
                    return gas.calibMedVol.ToString("f2") + " " + txt.GetStr(txt.STR_ID.UNITS_VOL, txt.ProgLang);
                case DEV_VARS.VAR_ID.CALIB_MAX: gas = GetGas(gasId);
                    return gas.calibMaxVol.ToString("f2") + " " + txt.GetStr(txt.STR_ID.UNITS_VOL, txt.ProgLang);
                case DEV_VARS.VAR_ID.SENS_UNITS: return txt.GetStr(txt.STR_ID.NONE, txt.ProgLang);
                case DEV_VARS.VAR_ID.SET_FACTORY: return txt.GetStr(txt.STR_ID.RESET, txt.ProgLang);
                case DEV_VARS.VAR_ID.SENS_MAGN_CALIB_CONC: return txt.GetStr(txt.STR_ID.NONE, txt.ProgLang);
                default: break;

            }
            return txt.GetStr(txt.STR_ID.NONE, txt.ProgLang);
        }

        /// <summary>
        /// Decides which variables get an edit action. Every writable case except BLOCK_SERVICE has
        /// its own handler in VarButtonClicked; BLOCK_SERVICE reaches that method's default branch.
        /// </summary>
        public bool IsVarWritable(DEV_VARS.VAR_ID var)
        {

            switch (var)
            {
                case DEV_VARS.VAR_ID.CALIB_ZERO:
                case DEV_VARS.VAR_ID.CALIB_MED:
                case DEV_VARS.VAR_ID.CALIB_MAX:
                case DEV_VARS.VAR_ID.BASE_ADR:
                case DEV_VARS.VAR_ID.BASE_BAUDRATE:
                case DEV_VARS.VAR_ID.BASE_SERIAL_NUMBER:
                case DEV_VARS.VAR_ID.SENS_GAS:
                case DEV_VARS.VAR_ID.SET_FACTORY:
                case DEV_VARS.VAR_ID.LIMIT1:
                case DEV_VARS.VAR_ID.LIMIT2:
                    return true;
                case DEV_VARS.VAR_ID.BLOCK_SERVICE:
                    // BLOCK_SERVICE is writable only while the model is not locked.
                    if (Model.IsLocked) return false;
                    else return true;
                    
            }
            return false;
        }

        public string GetName(txt.Language lang)
        {
            return DEVICE.GetType(Type, lang);
        }

        /// <summary>
        /// Sets up one poll of registers 0 to 9, so mbRegMap mirrors REGISTER_READ exactly. It also
        /// adds one chart series per numeric reading, and UpdateGraph feeds these series.
        /// </summary>
        public BelmevanR1(DEVICE_STRUCT dev, DEVICE parent = null) : base(dev, parent)
        {
            mbRegMap = new ushort[MB_REG_MAP_LEN];
            mbPolls = new MB_POLL_PARAM[MB_POLLS_MAX];
            mbPolls[0].start = 0;
            mbPolls[0].len = MB_REG_MAP_LEN;

            graphs.Add(new Graph(DEV_VARS.VAR_ID.SENS_CONCENTRATION, 0));
            graphs.Add(new Graph(DEV_VARS.VAR_ID.SENS_D, 0));
            graphs.Add(new Graph(DEV_VARS.VAR_ID.SENS_WORK, 0));
            graphs.Add(new Graph(DEV_VARS.VAR_ID.SENS_REF, 0));
            graphs.Add(new Graph(DEV_VARS.VAR_ID.SENS_DI, 0));
            graphs.Add(new Graph(DEV_VARS.VAR_ID.TEMPERATURE, 0));
        }

        /// <summary>
        /// Decodes the raw words of the last poll into fields. It must run after mbRegMap is
        /// filled, and GetStr, UpdateGraph and GraphLog read only these fields. The
        /// GetBytes/ToInt16 round trip reinterprets an unsigned word as a signed one, so 0xFFFE
        /// becomes -2.
        /// </summary>
        protected override void UpdateVars()
        {
            // Only the low byte of this register is the rate code; DialogSetAdr and
            // DialogSetBaudrate write the address into the high byte.
            ModbusBaudrate = Convert.ToByte((mbRegMap[(int)REGISTER_READ.ADR_BAUDRATE]) & 0xff);
            SerialNumber = mbRegMap[(int)REGISTER_READ.SERNUM];
            Temperature = BitConverter.ToInt16(BitConverter.GetBytes(mbRegMap[(int)REGISTER_READ.TEMP]), 0);
            // The high byte is the gas id and the low byte holds the status flags, so 0x0103 gives
            // gas 1 and status 0x03.
            gasId = (byte)((mbRegMap[(int)REGISTER_READ.GAS_STATUS] >> 8) & 0xff);
            status = (byte)(mbRegMap[(int)REGISTER_READ.GAS_STATUS] & 0xff);
            varD = BitConverter.ToInt16(BitConverter.GetBytes(mbRegMap[(int)REGISTER_READ.VAR_D]), 0);
            varR = BitConverter.ToInt16(BitConverter.GetBytes(mbRegMap[(int)REGISTER_READ.VAR_R]), 0);
            varDi = BitConverter.ToInt16(BitConverter.GetBytes(mbRegMap[(int)REGISTER_READ.VAR_DI]), 0);
            varW = BitConverter.ToInt16(BitConverter.GetBytes(mbRegMap[(int)REGISTER_READ.VAR_W]), 0);
            // Fixed unit code passed to DEVICE.GetUnit for the concentration and threshold text.
            unit = 2;
            // The concentration is a signed whole number stored in a float, so it never carries a
            // fraction here.
            conc_nkpr = BitConverter.ToInt16(BitConverter.GetBytes(mbRegMap[(int)REGISTER_READ.CONC_NKPR]), 0);
            // Both thresholds share one word: the high byte is level 1 and the low byte is level
            // 2. Masking with 0xff keeps Convert.ToByte in range.
            level1 = Convert.ToByte((mbRegMap[(int)REGISTER_READ.THRESHOLDS] >> 8) & 0xff);
            level2 = Convert.ToByte(mbRegMap[(int)REGISTER_READ.THRESHOLDS] & 0xff);
        }

        /// <summary>
        /// Routes an edit request to the matching dialog; each dialog only queues writes. For a
        /// sensor, sensNum is replaced by this device's own SensorNumber and anything unhandled
        /// goes to the parent. For a non-sensor, unhandled variables are ignored.
        /// </summary>
        public override void VarButtonClicked(DEV_VARS.VAR_ID varId, int sensNum)
        {
            if (IsSensor()) sensNum = SensorNumber;
            switch (varId)
            {
                case DEV_VARS.VAR_ID.BASE_ADR:
                    DialogSetAdr();
                    break;
                case DEV_VARS.VAR_ID.BASE_BAUDRATE:
                    DialogSetBaudrate();
                    break;
                case DEV_VARS.VAR_ID.SENS_GAS:
                    DialogSetGas();
                    break;
                case DEV_VARS.VAR_ID.LIMIT1:
                case DEV_VARS.VAR_ID.LIMIT2:
                    DialogSetLevels(varId);
                    break;
                case DEV_VARS.VAR_ID.BASE_SERIAL_NUMBER:
                    CommandSetSerialNumber();
                    break;
                case DEV_VARS.VAR_ID.CALIB_ZERO:
                case DEV_VARS.VAR_ID.CALIB_MED:
                case DEV_VARS.VAR_ID.CALIB_MAX:
                    DialogCalib(varId);
                    break;
                case DEV_VARS.VAR_ID.SET_FACTORY:
                    DialogSetFactory();
                    break;
                default:
                    {
                        if (IsSensor()) parent.VarButtonClicked(varId, sensNum);
                        break;
                    }
            }

        }

        /// <summary>
        /// Changes the Modbus address. Convert.ToByte rejects text that is not a number from 0 to
        /// 255; it then shows an error and queues nothing. An unchanged address also queues
        /// nothing.
        /// </summary>
        void DialogSetAdr()
        {
            InputBox window = new InputBox();
            byte adr;      
            window.Text = DEV_VARS.GetName(DEV_VARS.VAR_ID.BASE_ADR, txt.ProgLang);
            window.labelInfo.Text = DEVICE.GetType(Type, txt.ProgLang);
            adr = MbAdr;
            window.textBoxValue.Text = adr.ToString();
            window.ShowDialog();
            if (window.DialogResult == DialogResult.OK)
            {
                DEVICE.MB_WRITE_ITEM item = new DEVICE.MB_WRITE_ITEM();
                byte try_adr;
                try
                {
                    try_adr = Convert.ToByte(window.textBoxValue.Text);
                }
                catch
                {
                    MessageBox.Show(txt.GetStr(txt.STR_ID.ERROR, txt.ProgLang), "PelviVio");
                    return;
                }
                if (try_adr != adr)
                {
                    item.function = (byte)DEVICE.MB_FUNCTIONS.WRITE_SINGLE_HREGISTER;
                    item.Registers = 1;
                    item.SetTryCounter(3);
                    // The request goes to the current address, because this is set before MbAdr is
                    // replaced below; later traffic then uses the new address.
                    item.address = MbAdr;
                    item.startAdr = (ushort)REGISTER_WRITE.ADR_BAUDRATE;
                    // Address and rate share one register, so the current rate is resent in the
                    // low byte. Address 5 with rate code 8 gives 0x0508, which is 1288.
                    item.values[0] = (UInt16)(((UInt16)try_adr << 8) | (UInt16)ModbusBaudrate);
                    MbAdr = try_adr;
                    mbWriteItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Offers the rates from DEVICE.baudrates up to 19200. The chosen rate is written as
        /// rate/1200 in the low byte, with the unchanged address in the high byte.
        /// </summary>
        void DialogSetBaudrate()
        {
            InputBox window = new InputBox();
            byte baudrate;
            window.Text = DEV_VARS.GetName(DEV_VARS.VAR_ID.BASE_BAUDRATE, txt.ProgLang);
            window.labelInfo.Text = DEVICE.GetType(Type, txt.ProgLang);
            window.textBoxValue.Visible = false;
            window.comboBoxValue.Visible = true;
            int index = 0;
            window.comboBoxValue.Items.Clear();
            for (int i = 0; i < DEVICE.baudrates.Length; i++)
            {
                // The loop stops at the first rate above 19200, so the combo items are exactly the
                // entries before it. A SelectedIndex can therefore index baudrates directly.
                if (baudrates[i] > 19200) break;
                window.comboBoxValue.Items.Add(baudrates[i].ToString());
                // Preselects the current rate; if no entry matches, index stays 0.
                if (ModbusBaudrate * 1200 == DEVICE.baudrates[i])
                    index = i;
            }
            window.comboBoxValue.SelectedIndex = index;
            window.ShowDialog();
            if (window.DialogResult == DialogResult.OK)
            {
                DEVICE.MB_WRITE_ITEM item = new DEVICE.MB_WRITE_ITEM();
                int select = window.comboBoxValue.SelectedIndex;
                // Comparing with the preselected index skips the write when the user keeps the
                // current rate.
                if (index != select)
                {
                    // For example, 19200/1200 gives 24, and with address 3 the word becomes
                    // 0x0318.
                    baudrate = (byte)(baudrates[select] / 1200);
                    item.function = (byte)DEVICE.MB_FUNCTIONS.WRITE_SINGLE_HREGISTER;
                    item.Registers = 1;
                    item.SetTryCounter(3);
                    item.address = MbAdr;
                    item.startAdr = (ushort)REGISTER_WRITE.ADR_BAUDRATE;
                    item.startAdr = (ushort)item.startAdr;
                    item.values[0] = (UInt16)(((UInt16)MbAdr << 8) | (UInt16)baudrate);
                    ModbusBaudrate = baudrate;
                    mbWriteItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Changes the gas. Combo items are added in table order, so SelectedIndex is also the
        /// index into gases.
        /// </summary>
        void DialogSetGas()
        {
            InputBox window = new InputBox();
            window.Text = DEV_VARS.GetName(DEV_VARS.VAR_ID.SENS_GAS, txt.ProgLang);
            window.labelInfo.Text = window.Text;
            window.comboBoxValue.Visible = true;
            window.textBoxValue.Visible = false;
            foreach (Gas gas in gases)
            {
                window.comboBoxValue.Items.Add(GetGasName(gas.id, txt.ProgLang));
            }
            byte gas_prev = this.gasId;
            int index = 0;
            // Preselects the row for the current gas, or the placeholder row 0 if the id is not in
            // the table.
            for (int i = 0; i < gases.Count(); i++)
            {
                if (this.gasId == gases[i].id)
                {
                    index = i;
                    break;
                }
            }
            window.comboBoxValue.SelectedIndex = index;
            window.ShowDialog();
            if (window.DialogResult == DialogResult.OK)
            {
                index = window.comboBoxValue.SelectedIndex;           
                
                // This local shadows the field. this.gasId keeps the old id until UpdateVars
                // decodes it again from GAS_STATUS.
                byte gasId = gases[index].id;
                if (gasId != gas_prev)
                {
                    DEVICE.MB_WRITE_ITEM item = new DEVICE.MB_WRITE_ITEM();
                    
                    item.function = (byte)DEVICE.MB_FUNCTIONS.WRITE_SINGLE_HREGISTER;
                    item.Registers = 1;
                    item.address = MbAdr;
                    item.startAdr = (ushort)REGISTER_WRITE.FACTORY_GAS;
                    // The high byte is 1 and the low byte is the gas id, so gas 12 gives 0x010C,
                    // which is 268.
                    item.values[0] = (UInt16)(256 | gasId);
                    item.SetTryCounter(3);
                    mbWriteItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then writes to the same register as DialogSetGas.
        /// </summary>
        void DialogSetFactory()
        {
            if ((MessageBox.Show(txt.GetStr(txt.STR_ID.SET_FACTORY, txt.ProgLang), "PelviVio", MessageBoxButtons.YesNo) == DialogResult.Yes))
            {
                DEVICE.MB_WRITE_ITEM item = new MB_WRITE_ITEM();
                item.address = MbAdr;
                item.startAdr = (ushort)REGISTER_WRITE.ADR_BAUDRATE;
                // ADR_BAUDRATE is 0, so this lands on address 4, which is
                // REGISTER_WRITE.FACTORY_GAS.
                item.startAdr += 4;
                item.function = (byte)DEVICE.MB_FUNCTIONS.WRITE_SINGLE_HREGISTER;
                item.Registers = 1;
                // 257 is 0x0101: high byte 1 and low byte 1. This is the same word DialogSetGas
                // sends when gas id 1 is chosen.
                item.values[0] = 1 + (256 * 1);
                item.SetTryCounter(3);
                mbWriteItems.Add(item);
            }
        }

        /// <summary>
        /// Edits one threshold byte. The write item is created first so the switch can set its
        /// register; any other variable returns without showing a dialog.
        /// </summary>
        void DialogSetLevels(DEV_VARS.VAR_ID varId)
        {
            InputBox window = new InputBox();
            MB_WRITE_ITEM item = new MB_WRITE_ITEM();
            window.Text = DEV_VARS.GetName(varId, txt.ProgLang);
            window.labelInfo.Text = window.Text;
            byte curr = 0;
            switch (varId)
            {
                case DEV_VARS.VAR_ID.LIMIT1:
                    item.startAdr = (ushort)REGISTER_WRITE.THRESH1;
                    curr = this.level1;
                    break;
                case DEV_VARS.VAR_ID.LIMIT2:
                    item.startAdr = (ushort)REGISTER_WRITE.THRESH2;
                    curr = this.level2;
                    break;
                default:
                    return;
            }
            window.textBoxValue.Text = curr.ToString();
            window.ShowDialog();
            if (window.DialogResult == DialogResult.OK)
            {
                byte value_Try;
                try
                {
                    // Thresholds are single bytes, so only 0 to 255 is accepted; anything else
                    // shows an error.
                    value_Try = Convert.ToByte(window.textBoxValue.Text);
                }
                catch
                {
                    MessageBox.Show(txt.GetStr(txt.STR_ID.ERROR, txt.ProgLang), "PelviVio");
                    return;
                }
                if (value_Try != curr)
                {
                    item.address = MbAdr;
                    item.function = (byte)MB_FUNCTIONS.WRITE_SINGLE_HREGISTER;
                    item.Registers = 1;
                    // This writes a whole register holding just this threshold. On the read side,
                    // by contrast, both thresholds share the THRESHOLDS word.
                    item.values[0] = value_Try;
                    item.SetTryCounter(3);
                    mbWriteItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Edits the serial number. Convert.ToUInt16 accepts 0 to 65535, the full register range,
        /// and an unchanged value queues nothing.
        /// </summary>
        void CommandSetSerialNumber()
        {
            InputBox window = new InputBox();
            window.Text = DEV_VARS.GetName(DEV_VARS.VAR_ID.BASE_SERIAL_NUMBER, txt.ProgLang);
            window.labelInfo.Text = DEV_VARS.GetName(DEV_VARS.VAR_ID.BASE_SERIAL_NUMBER, txt.ProgLang);
            window.textBoxValue.Text = SerialNumber.ToString();
            window.ShowDialog();
            if (window.DialogResult == DialogResult.OK)
            {
                UInt16 value_Try;
                try
                {
                    value_Try = Convert.ToUInt16(window.textBoxValue.Text);
                }
                catch
                {
                    MessageBox.Show(txt.GetStr(txt.STR_ID.ERROR, txt.ProgLang), "PelviVio");
                    return;
                }
                if (value_Try != SerialNumber)
                {
                    MB_WRITE_ITEM item = new MB_WRITE_ITEM();
                    item.SetTryCounter(3);
                    item.address = MbAdr;
                    item.function = (byte)DEVICE.MB_FUNCTIONS.WRITE_SINGLE_HREGISTER;
                    item.Registers = 1;
                    item.values[0] = value_Try;
                    item.startAdr = (ushort)REGISTER_WRITE.SERNUM;
                    mbWriteItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Runs one calibration step. Zero needs only a Yes confirmation. Med and max first take a
        /// concentration prefilled from the gas table and store it there; the shared code below
        /// then queues one write to the matching calibration register. Cancelling or invalid input
        /// returns before anything is queued.
        /// </summary>
        void DialogCalib(DEV_VARS.VAR_ID varId)
        {
            if (DEV_VARS.VAR_ID.CALIB_ZERO == varId)
            {
                if ((MessageBox.Show(txt.GetStr(txt.STR_ID.SET_ZERO, txt.ProgLang), "PelviVio", MessageBoxButtons.YesNo) != DialogResult.Yes))
                {
                    return;
                }
            }
            else
            {

                InputBox window = new InputBox();
                window.labelInfo.Text = txt.GetStr(txt.STR_ID.ENTER_VALUE, txt.ProgLang);
                switch (varId)
                {
                    case DEV_VARS.VAR_ID.CALIB_MED:
                        window.Text = txt.GetStr(txt.STR_ID.CALIB_MED, txt.ProgLang);
                        window.textBoxValue.Text = GetGas((byte)(gasId)).calibMedVol.ToString();
                        window.ShowDialog();
                        if (window.DialogResult == DialogResult.OK)
                        {
                            try
                            {
                                // Convert.ToSingle parses with the current culture, so the decimal
                                // separator must match it. A parse failure lands in the catch.
                                float val = Convert.ToSingle(window.textBoxValue.Text);
                                // It is sent in thousandths in one register, so only 0..65.535 fits.
                                if ((val < 0) || (Math.Round(val * 1000) > ushort.MaxValue)) throw new OverflowException();
                                // The entered value is stored in the shared static gases table
                                // before anything is sent, so the edit persists for this gas id
                                // across all BelmevanR1 instances. The write below reads it back from
                                // there.
                                SetGasMed(gasId, val);
                            }
                            catch
                            {
                                MessageBox.Show(txt.GetStr(txt.STR_ID.ERROR, txt.ProgLang), "PelviVio");
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                        break;
                    case DEV_VARS.VAR_ID.CALIB_MAX:
                        window.Text = txt.GetStr(txt.STR_ID.CALIB_MAX, txt.ProgLang);
                        window.textBoxValue.Text = GetGas(gasId).calibMaxVol.ToString();
                        window.ShowDialog();
                        if (window.DialogResult == DialogResult.OK)
                        {
                            try
                            {
                                float val = Convert.ToSingle(window.textBoxValue.Text);
                                // Uses the same range rule as the med branch: 0 to 65.535, so the
                                // value fits one register in thousandths. For example, 65.6 would
                                // become 65600 and is refused.
                                if ((val < 0) || (Math.Round(val * 1000) > ushort.MaxValue)) throw new OverflowException();
                                SetGasMax(gasId, val);
                            }
                            catch
                            {
                                MessageBox.Show(txt.GetStr(txt.STR_ID.ERROR, txt.ProgLang), "PelviVio");
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                        break;
                }
            }
            // Reached for zero after confirmation, and for med and max after a valid value has
            // been stored.
            DEVICE.MB_WRITE_ITEM item = new DEVICE.MB_WRITE_ITEM();
            
            item.address = MbAdr;
            item.function = (byte)DEVICE.MB_FUNCTIONS.WRITE_SINGLE_HREGISTER;
            item.Registers = 1;
            item.SetTryCounter(3);
            switch (varId)
            {
                case DEV_VARS.VAR_ID.CALIB_ZERO:
                    item.startAdr = (ushort)(REGISTER_WRITE.CALIB_ZERO);
                    // Zero calibration sends the value 0; the register address alone selects the
                    // step.
                    item.values[0] = 0;
                    break;
                case DEV_VARS.VAR_ID.CALIB_MED:
                    item.startAdr = (ushort)(REGISTER_WRITE.CALIB_MED);
                    // The concentration is sent in thousandths of the displayed volume unit,
                    // rounded. For example, 2.2 becomes 2200, and 4.19 becomes 4190. The dialog
                    // above refuses values that do not fit in the ushort.
                    item.values[0] = (ushort)Math.Round(GetGas(gasId).calibMedVol * 1000);
                    break;
                case DEV_VARS.VAR_ID.CALIB_MAX:
                    item.startAdr = (ushort)(REGISTER_WRITE.CALIB_MAX);
                    // Reads back the value just stored by SetGasMax, so 45 becomes 45000.
                    item.values[0] = (ushort)Math.Round(GetGas(gasId).calibMaxVol * 1000);
                    break;
                default: return;
            }
            mbWriteItems.Add(item);
        }

        /// <summary>
        /// Appends one point per series, timestamped with the current time in ticks and using the
        /// values from the last UpdateVars. It holds lockerGraph while doing so, so other code that
        /// locks the same object never sees a half-updated set.
        /// </summary>
        public override void UpdateGraph()
        {
            lock (lockerGraph)
            {
                foreach (Graph graph in graphs)
                {
                    switch (graph.Var)
                    {
                        case DEV_VARS.VAR_ID.SENS_CONCENTRATION:
                            // Only a NaN concentration is skipped; the other readings are always
                            // added.
                            if (!float.IsNaN(conc_nkpr))
                                graph.Add(DateTime.Now.Ticks, conc_nkpr, IsRestoredConnection);
                            break;
                        case DEV_VARS.VAR_ID.SENS_D:
                            graph.Add(DateTime.Now.Ticks, varD, IsRestoredConnection);
                            break;
                        case DEV_VARS.VAR_ID.SENS_WORK:
                            graph.Add(DateTime.Now.Ticks, varW, IsRestoredConnection);
                            break;
                        case DEV_VARS.VAR_ID.SENS_REF:
                            graph.Add(DateTime.Now.Ticks, varR, IsRestoredConnection);
                            break;
                        case DEV_VARS.VAR_ID.SENS_DI:
                            graph.Add(DateTime.Now.Ticks, varDi, IsRestoredConnection);
                            break;
                        case DEV_VARS.VAR_ID.TEMPERATURE:
                            graph.Add(DateTime.Now.Ticks, Temperature, IsRestoredConnection);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Appends one semicolon-separated row of readings to fileName, no more often than
        /// log.IsTimeToWrite allows.
        /// </summary>
        public override void GraphLog(string fileName)
        {
            string delim = ";";
            if (!Log.Enable) return;
            if (!log.IsTimeToWrite()) return;
            // The write time is stamped before writing, so the interval restarts even if the file
            // write fails.
            log.SetWriteTime();
            FileInfo f = new FileInfo(fileName);
            // This is checked before AppendText, which creates a missing file, so the header row
            // is written only to a new file.
            bool isNew = !f.Exists;
            var sw = f.AppendText();
            if (isNew)
            {
                string title = "Time" + delim + "                  C" + delim + "  D" + delim + "  Di" + delim + "  W" + delim + "  R" + delim;
                sw.WriteLine(title);

            }
            // The columns follow the header: time, then C, D, Di, W and R. Temperature is charted
            // but not logged, and the time uses the current culture's format.
            string str = DateTime.Now.ToString() + delim;
            str += ("  " + conc_nkpr.ToString() + delim);
            str += ("  " + varD.ToString() + delim);
            str += ("  " + varDi.ToString() + delim);
            str += ("  " + varW.ToString() + delim);
            str += ("  " + varR.ToString()) + delim;
            sw.WriteLine(str);
            sw.Close();

        }


    }
}
