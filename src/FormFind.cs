/*
 * Dialog that searches Modbus addresses 1 to 247 on the configured serial port for devices, or
 * probes one typed address, and lets the user tick which found devices to show. StartFind opens
 * the port on the UI thread, then Find probes each address on a background thread and posts
 * progress, button text and found devices to the UI with BeginInvoke. The static locker serializes
 * each address probe with the UI handlers that stop, start or add, and with tick changes to dev.
 * Before ShowDialog, the caller passes settings with SetPort and, optionally, an earlier list with
 * SetDevList; it reads the result back with GetDevList.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace PelviVio {
    public partial class FormFind : Form, IFindView {
        private Modbus mb = new Modbus();
        /// <summary>
        /// Kept in the same order as the checkedListBoxDevices items, since every add to it is
        /// followed by AddToList.
        /// </summary>
        private List<DEVICE_STRUCT> dev = new List<DEVICE_STRUCT>();
        private COM_PORT_SETTINGS port;
        private txt.Language lang;
        /// <summary>
        /// The scan thread that currently owns the port; Find compares it with Thread.CurrentThread
        /// to tell whether it has been replaced.
        /// </summary>
        Thread threadFind;
        private bool findEnable;
        /// <summary>
        /// Static, so it is shared by every FormFind instance.
        /// </summary>
        private static object locker = new object();

        DialogResult IFindView.ShowDialog() {
            return ShowDialog();
        }
        public FormFind() {
            InitializeComponent();
            // An unstarted thread, so FormClosing can test IsAlive even when no scan ever ran.
            threadFind = new Thread(Find);
        }

        /// <summary>
        /// BeginInvoke posts without waiting, so the scan thread, which calls these helpers while
        /// holding locker, never blocks on a UI thread that may be waiting for that lock or sitting
        /// in Join.
        /// </summary>
        private void SetProgress(int value) {
            if (InvokeRequired) {
                BeginInvoke(new Action(() => { progressBarFind.Value = value; }));
                return;
            }
            new Action(() => { progressBarFind.Value = value; })();
        }

        private void SetText(string str) {
            if (InvokeRequired) {
                BeginInvoke(new Action(() => { buttonFind.Text = str; }));
                return;
            }
            new Action(() => {buttonFind.Text = str;})();
        }

        private void AddToList(string str) {
            if (InvokeRequired) {
                BeginInvoke(new Action(() => {
                    checkedListBoxDevices.Items.Add(str);
                    checkedListBoxDevices.SetItemChecked(checkedListBoxDevices.Items.Count - 1, true);
                }));
                return;
            }
            new Action(() => {
                checkedListBoxDevices.Items.Add(str);
                checkedListBoxDevices.SetItemChecked(checkedListBoxDevices.Items.Count - 1, true);
            })();
        }

        /// <summary>
        /// Reads regs registers of ADR_BLOCK.DSP at address adr in up to tryCounter attempts; a
        /// false reply and an exception both count as failed attempts. It sleeps 100 ms between
        /// attempts but not after the last, so tryCounter 3 waits at most 200 ms, and 1 makes a
        /// single attempt with no wait.
        /// </summary>
        private bool TrySend(byte adr, ushort startReg, ushort regs, ref ushort[] values, int tryCounter) {
            while (true) {
                try {
                    if (mb.SendFc3(adr, ADR_BLOCK.DSP, startReg, regs, ref values)) {
                        return true;
                    }
                } catch {
                }
                tryCounter--;
                if (tryCounter <= 0) {
                    return false;
                }
                Thread.Sleep(100);
            }

        }

        private void Find() {
            // The byte i reaches 248 and the loop ends without wrapping. Sleeping outside the lock
            // lets the UI thread take locker between addresses.
            for (byte i = 1; i <= 247; i++) {
                Thread.Sleep(10);
                lock (locker) {
                    // A scan that Find has replaced since its stop ends here too.
                    if ((findEnable == false) || (threadFind != Thread.CurrentThread)) {
                        break;
                    }
                    ushort[] val = new ushort[1];
                    // One attempt per address; a device that answers is stored with show set, and
                    // AddToList ticks it to match.
                    if (TrySend(i, DEVICE.DEVICETYPE_REG, 1,ref val, 1)) {
                        dev.Add(new DEVICE_STRUCT(i, val[0], 0, true));
                        AddToList(dev[dev.Count - 1].GetStr(lang));
                    }
                    Thread.Sleep(10);
                    SetProgress(i); 
                    SetText(txt.GetStr(txt.STR_ID.STOP, lang) + " (" + i.ToString() + ")");
                }

            }
            // The port opened in StartFind is always closed here, whether the scan ran to 247 or
            // was stopped, unless a new scan has taken it over.
            lock (locker) {
                if (threadFind == Thread.CurrentThread) {
                    findEnable = false;
                    SetText(txt.GetStr(txt.STR_ID.FIND, lang));
                    mb.Close();
                }
            }
        }

        private void StartFind() {
            try {
                // Eight data bits are fixed; the other settings come from SetPort. On failure
                // findEnable stays false, so the Find button goes on starting rather than
                // stopping.
                if (!mb.Open(port.portName, port.baudrate, 8, port.parity, port.stopBits, port.handshake, out string error)) {
                    MessageBox.Show(error, txt.GetStr(txt.STR_ID.ERROR, lang));
                    return;
                }
            }
            catch (Exception e) {
                MessageBox.Show(e.Message, txt.GetStr(txt.STR_ID.ERROR, lang));
                return;
            }
            progressBarFind.Value = 0;
            buttonFind.Text = txt.GetStr(txt.STR_ID.STOP, lang);
            checkedListBoxDevices.Items.Clear();
            dev.Clear();
            // A fresh Thread each time, since a Thread cannot be started twice. findEnable is set
            // before Start so the first check in Find passes, and IsBackground keeps the thread
            // from holding the process open.
            threadFind = new Thread(Find);
            findEnable = true;
            threadFind.IsBackground = true;
            threadFind.Name = "Find";
            threadFind.Start();
        }
        /// <summary>
        /// Stops a running scan by clearing the flag, which Find sees at its next address, or else
        /// starts a new scan.
        /// </summary>
        private void buttonFind_Click(object sender, EventArgs e) {
            lock (locker) {
                if (findEnable) {
                    findEnable = false;
                }
                else {
                    StartFind();
                }
            }
        }

        /// <summary>
        /// The flag is cleared under the lock, but Join runs outside it: Find needs locker to
        /// notice the stop and close the port, so joining while holding the lock would never
        /// return.
        /// </summary>
        private void FormFind_FormClosing(object sender, FormClosingEventArgs e) {
            lock (locker) {
                findEnable = false;
            }
            if (threadFind.IsAlive) {
                threadFind.Join();
            }
        }

        private void FormFind_Load(object sender, EventArgs e) {
            lang = txt.ProgLang;
            Text = txt.GetStr(txt.STR_ID.FIND, lang);
            buttonFind.Text = txt.GetStr(txt.STR_ID.FIND, lang);
            buttonAdd.Text = txt.GetStr(txt.STR_ID.ADD, lang);
            buttonOk.Text = txt.GetStr(txt.STR_ID.OK, lang);
            buttonCancel.Text = txt.GetStr(txt.STR_ID.CANCEL, lang);
            // A list given through SetDevList is shown with its saved ticks; SetItemChecked raises
            // ItemCheck, which writes the same value back. With an empty list a scan starts at
            // once.
            if (dev.Count > 0) {
                for (int i = 0; i < dev.Count; i++) {
                    checkedListBoxDevices.Items.Add(dev[i].GetStr(lang));
                    checkedListBoxDevices.SetItemChecked(i,dev[i].show);
                }
            }
            else {
                StartFind();
            }

        }

        /// <summary>
        /// The changed copy is written back into dev, so the change is kept even if DEVICE_STRUCT
        /// is a value type. The lock is needed because the scan thread adds to dev.
        /// </summary>
        private void checkedListBoxDevices_ItemCheck(object sender, ItemCheckEventArgs e) {
            lock (locker) {
                DEVICE_STRUCT d = new DEVICE_STRUCT();
                d = dev[e.Index];
                d.show = e.NewValue == CheckState.Checked;
                dev[e.Index] = d;
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e) {

            var form = new InputBox();
            form.Text = txt.GetStr(txt.STR_ID.ADD, lang);
            form.labelInfo.Text = txt.GetStr(txt.STR_ID.ENTER_ADDRESS, lang);
            form.textBoxValue.Text = "";
            form.ShowDialog();
            if(form.DialogResult == DialogResult.OK) {
                byte add;
                try {
                    // Convert.ToByte accepts 0 to 255; empty text, non-numbers and out-of-range
                    // values all end in the catch.
                    add = Convert.ToByte(form.textBoxValue.Text);
                }
                catch {
                    MessageBox.Show(txt.GetStr(txt.STR_ID.ENTER_ADDRESS, lang), txt.GetStr(txt.STR_ID.ERROR, lang));
                    return;
                }
                // Taken like one address of a scan, so a running scan waits and keeps its port.
                lock (locker) {
                    // An address already in the list is ignored without a message.
                    foreach (var d in dev) {
                        if (d.adr == add) {
                            return;
                        }
                    }
                    // An open port means a scan owns it, so it is reused and left open; otherwise
                    // it is opened only for this probe and closed at the end.
                    bool scanning = mb.IsOpen();
                    if(!scanning && !mb.Open(port.portName, port.baudrate, 8, port.parity, port.stopBits, port.handshake, out string error)) {
                        MessageBox.Show(error, txt.GetStr(txt.STR_ID.ERROR, lang));
                        return;
                    }
                    ushort startReg = DEVICE.DEVICETYPE_REG;
                    ushort regs = 1;
                    ushort[] values = new ushort[regs];
                    if (TrySend(add, startReg, regs, ref values, 3)) {
                        dev.Add(new DEVICE_STRUCT(add, values[0], 0, true));
                        AddToList(dev[dev.Count - 1].GetStr(lang));
                    }
                    else {
                        // A device that does not answer after three attempts is still added, with
                        // type 0.
                        dev.Add(new DEVICE_STRUCT(add,  0, 0, true));
                        AddToList(dev[dev.Count - 1].GetStr(lang));
                    }
                    if (!scanning) mb.Close();
                }
            }

        }
        public void SetPort(COM_PORT_SETTINGS port) {
            this.port = port;
        }
        /// <summary>
        /// Keeps the caller's list itself, not a copy, so scans, adds and tick changes appear in
        /// it. It must be called before ShowDialog for Load to display it.
        /// </summary>
        public void SetDevList(List<DEVICE_STRUCT> dev) {
            checkedListBoxDevices.Items.Clear();
            this.dev = dev;
        }
        public List<DEVICE_STRUCT> GetDevList() {
            return dev;
        }
    }
}
