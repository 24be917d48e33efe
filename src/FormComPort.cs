/*
 * Dialog for editing serial port settings. Before ShowDialog, the caller passes the current
 * settings, the port names and the interval through SetPort, SetComList and SetInterval. The Load
 * handler copies these into the controls. After the dialog closes, the caller reads the choices
 * back through the Get methods, which read the controls rather than the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PelviVio {
    public partial class FormComPort : Form, IComConfigView{

        /// <summary>
        /// Read only by the Load handler; the dialog never writes it back.
        /// </summary>
        private COM_PORT_SETTINGS portValue;

        private int interval;

        /// <summary>
        /// Port names from SetComList; a null value at load time is replaced by a single "-" entry.
        /// </summary>
        private string[] availablePorts;
        DialogResult IComConfigView.ShowDialog() {
            return ShowDialog();
        }

        public FormComPort() {
            InitializeComponent();
        }

        private void FormComPort_Load(object sender, EventArgs e) {
            Text = txt.GetStr(txt.STR_ID.COM_PORT, txt.ProgLang);
            labelPortName.Text = txt.GetStr(txt.STR_ID.PORT, txt.ProgLang);
            labelBaudrate.Text = txt.GetStr(txt.STR_ID.BAUDRATE, txt.ProgLang);
            labelParity.Text = txt.GetStr(txt.STR_ID.PARITY, txt.ProgLang);
            labelStopBits.Text = txt.GetStr(txt.STR_ID.STOP_BITS, txt.ProgLang);
            labelInterval.Text = txt.GetStr(txt.STR_ID.INTERVAL, txt.ProgLang);
            // These limits replace the designer's range of 200 to 1000 with 50 to 10000 in steps
            // of 50.
            numericUpDownComPortInterval.Maximum = 10000;
            numericUpDownComPortInterval.Minimum = 50;
            numericUpDownComPortInterval.Increment = 50;
            // Setting Value outside Minimum to Maximum throws, so an interval that was never set
            // (0), or one above 10000, falls back to 1000.
            try {
                numericUpDownComPortInterval.Value = interval;
            } catch {
                numericUpDownComPortInterval.Value = 1000;
            }
            comboBoxPortName.Items.Clear();
            if(availablePorts == null) {
                availablePorts = new string[1];
                availablePorts[0] = "-";
            }
            comboBoxPortName.Items.AddRange(availablePorts);
            // An empty but non-null array leaves the list empty, so "-" is added. A saved port
            // name that is not in the list leaves SelectedItem null, and the first entry is
            // picked.
            if(comboBoxPortName.Items.Count > 0) {
                comboBoxPortName.SelectedItem = portValue.portName;
            }
            else {
                comboBoxPortName.Items.Add("-");
            }
            if(comboBoxPortName.SelectedItem == null) {
                comboBoxPortName.SelectedIndex = 0;
            }

            comboBoxBaudrate.Items.Clear();
            for(int i = 0; i < DEVICE.baudrates.Length; i++) {
                comboBoxBaudrate.Items.Add(DEVICE.baudrates[i].ToString());
            }
            // The items are strings, so the saved rate is matched as text; a rate missing from
            // DEVICE.baudrates falls back to the fourth entry.
            comboBoxBaudrate.SelectedItem = portValue.baudrate.ToString();
            if(comboBoxBaudrate.SelectedItem == null) {
                comboBoxBaudrate.SelectedIndex = 3;
            }

            comboBoxParity.Items.Clear();
            comboBoxParity.Items.AddRange(Enum.GetNames(typeof(System.IO.Ports.Parity)));
            comboBoxParity.SelectedItem = Enum.GetName(typeof(System.IO.Ports.Parity), portValue.parity);

            // Drops None and OnePointFive from the StopBits names, leaving One and Two; st2 is
            // sized for exactly those two removals.
            comboBoxStopBits.Items.Clear();
            string[] st = Enum.GetNames(typeof(System.IO.Ports.StopBits));
            string[] st2 = new string[st.Length - 2];
            int j = 0;
            foreach(var s in st) {
                if(s != System.IO.Ports.StopBits.None.ToString()) {
                    if(s != System.IO.Ports.StopBits.OnePointFive.ToString()) {
                        st2[j++] = s;
                    }
                }
            }
            comboBoxStopBits.Items.AddRange(st2);
            comboBoxStopBits.SelectedItem = Enum.GetName(typeof(System.IO.Ports.StopBits), portValue.stopBits);
            
            // Only Handshake.RequestToSend checks the box, and GetHandshake maps back to
            // RequestToSend or None, so any other handshake mode comes back as None after OK.
            checkBoxRts.Checked = portValue.handshake == System.IO.Ports.Handshake.RequestToSend;
        }
        public void SetPort(COM_PORT_SETTINGS port) {
            portValue = port;
        }
        /// <summary>
        /// Returns "-" when no real port was offered.
        /// </summary>
        public string GetPortName() {
            return comboBoxPortName.SelectedItem.ToString();
        }

        public void SetComList(string[] coms) {
            availablePorts = coms;
        }
        public int GetBaudrade() {
            return Convert.ToInt32(comboBoxBaudrate.SelectedItem);
        }

        public System.IO.Ports.Parity GetParity() {
            return (System.IO.Ports.Parity)Enum.Parse(typeof(System.IO.Ports.Parity), comboBoxParity.SelectedItem.ToString());
        }

        public System.IO.Ports.StopBits GetStopBits() {
            return (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), comboBoxStopBits.SelectedItem.ToString());
        }
        /// <summary>
        /// Reads the spinner rather than the stored interval, so it returns the 1000 fallback when
        /// the stored value was out of range.
        /// </summary>
        public int GetInterval() {
            return Convert.ToInt32(numericUpDownComPortInterval.Value);
        }
        public void SetInterval(int interval) {
            this.interval = interval;
        }
        public System.IO.Ports.Handshake GetHandshake() {
            if(checkBoxRts.Checked) {
                return System.IO.Ports.Handshake.RequestToSend;
            }
            return System.IO.Ports.Handshake.None;
        }
       
    }
}
