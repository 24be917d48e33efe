/*
 * Exercises Model and Modbus end to end: settings round-trip through a config file, VarsetChanged
 * hands out variable lists, Modbus talks to a SensorStub process on a serial path, and polling
 * raises data, status and log output. PolledModel attaches handlers to Model's events that fill
 * concurrent collections, then calls SetCom, AddDevice and ConnectCom in that order. The test
 * thread waits on those collections with Ui.WaitFor. Dialogs opened by Model are answered by
 * timers set before the call that opens them, and Ui.Check afterwards rethrows anything that
 * failed inside an answer. Static settings such as txt.ProgLang, Dbg.LogLevel, Log.Enable and the
 * current folder are set by each test itself.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PelviVio.Tests
{
    public class ModelTests
    {
        [Fact]
        public void WriteConfigThenReadConfigKeepsEverySetting()
        {
            // NewWorkDir also makes the new folder current, so files the program opens by relative
            // name land there.
            string file = Path.Combine(Repo.NewWorkDir(), "PelviVio.conf");
            Model model = new Model();
            model.SetCom(new COM_PORT_SETTINGS("/dev/ttyUSB9", 19200, Parity.Even, StopBits.One, Handshake.RequestToSend));
            model.PollInterval = 350;
            txt.ProgLang = txt.Language.EN;
            Dbg.LogLevel = Dbg.LVL.WAR;
            model.WriteConfig(file);

            // The static language and log level are changed after writing, so the later asserts
            // prove ReadConfig restored them from the file.
            txt.ProgLang = txt.Language.RU;
            Dbg.LogLevel = Dbg.LVL.NONE;
            Model read = new Model();
            Assert.True(read.ReadConfig(file));

            COM_PORT_SETTINGS port = read.GetCom();
            Assert.Equal("/dev/ttyUSB9", port.portName);
            Assert.Equal(19200, port.baudrate);
            Assert.Equal(Parity.Even, port.parity);
            Assert.Equal(StopBits.One, port.stopBits);
            Assert.Equal(Handshake.RequestToSend, port.handshake);
            Assert.Equal(350, read.PollInterval);
            Assert.Equal(txt.Language.EN, txt.ProgLang);
            Assert.Equal(Dbg.LVL.WAR, Dbg.LogLevel);
            // LogLevel is static, so it is put back for the tests that follow.
            Dbg.LogLevel = Dbg.LVL.NONE;
        }

        [Fact]
        public void ReadConfigWritesADefaultFileAndNamesABadLine()
        {
            string file = Path.Combine(Repo.NewWorkDir(), "PelviVio.conf");
            txt.ProgLang = txt.Language.EN;
            Model model = new Model();
            // With no file present, ReadConfig returns false and writes a default file whose
            // com_port entry is "-".
            Assert.False(model.ReadConfig(file));
            Assert.Contains("com_port = -", File.ReadAllText(file));

            File.WriteAllLines(file, new[] { "# comment", "", "baudrate = 4800", "no option here", "interval = 500" });
            string message = null;
            // The answer timer must exist before ReadConfig, because the message box blocks inside
            // that call; the text comes from the box's private field.
            Ui.AnswerMessageBox(DialogResult.OK, text => message = text);
            Assert.False(model.ReadConfig(file));
            Ui.Check();
            Assert.Equal("Error in file " + file + " line 4", message);
            Assert.Equal(9600, model.GetCom().baudrate);

            File.WriteAllLines(file, new[] { "com_port = COM3" });
            Ui.AnswerMessageBox(DialogResult.OK, text => message = text);
            Assert.False(model.ReadConfig(file));
            Ui.Check();
            Assert.Equal("Error in file " + file + " line 1", message);
        }

        [Fact]
        public void UpdateVarsetAppendsExtendedViewAndKeepsEachSetWhole()
        {
            Model model = new Model();
            List<List<DEV_VARS.VAR_ID>> handedOut = new List<List<DEV_VARS.VAR_ID>>();
            // Each list is copied when it arrives, so the asserts compare what was handed out at
            // that moment.
            model.VarsetChanged += (set, vars) => handedOut.Add(new List<DEV_VARS.VAR_ID>(vars));

            model.UpdateVarset(DEV_VARS.VAR_SET.SHORT);
            // Asking for SHORT twice checks that EXTENDED_VIEW is appended only once, not once per
            // call.
            model.UpdateVarset(DEV_VARS.VAR_SET.SHORT);
            List<DEV_VARS.VAR_ID> shortSet = DEV_VARS.GetVarset(DEV_VARS.VAR_SET.SHORT);
            // GetVarset's list is changed here only to build the expected result.
            shortSet.Add(DEV_VARS.VAR_ID.EXTENDED_VIEW);
            Assert.Equal(shortSet, handedOut[0]);
            Assert.Equal(shortSet, handedOut[1]);

            List<DEV_VARS.VAR_ID> user = new List<DEV_VARS.VAR_ID> { DEV_VARS.VAR_ID.TEMPERATURE, DEV_VARS.VAR_ID.EXTENDED_VIEW };
            model.UpdateVarset(DEV_VARS.VAR_SET.USER, user);
            // The user list already ends in EXTENDED_VIEW, and no second one is appended.
            Assert.Equal(new List<DEV_VARS.VAR_ID> { DEV_VARS.VAR_ID.TEMPERATURE, DEV_VARS.VAR_ID.EXTENDED_VIEW }, handedOut[2]);
            // The same list passed again keeps its entries, and the next set leaves the list handed out before as it was.
            model.UpdateVarset(DEV_VARS.VAR_SET.USER, user);
            Assert.Equal(handedOut[2], handedOut[3]);
            model.UpdateVarset(DEV_VARS.VAR_SET.SHORT);
            Assert.Equal(handedOut[2], user);
        }

        [Fact]
        public void ModbusReportsExceptionRepliesTimeOutsAndPortErrors()
        {
            using (SensorStub stub = new SensorStub("1"))
            {
                Modbus mb = new Modbus();
                // Open returns false for a path with no port behind it and names the path in
                // error.
                Assert.False(mb.Open("/dev/ttyUSB_none", 9600, 8, Parity.None, StopBits.One, Handshake.None, out string error));
                Assert.Contains("/dev/ttyUSB_none", error);

                Assert.True(mb.Open(stub.Path, 9600, 8, Parity.None, StopBits.One, Handshake.None, out error));
                ushort[] values = new ushort[10];
                // Reads two registers from offset 8 of the DSP block of sensor 1; 23 and 1001 are
                // the values SensorStub answers with.
                Assert.True(mb.SendFc3(1, ADR_BLOCK.DSP, 8, 2, ref values));
                Assert.Equal(new ushort[] { 23, 1001 }, values.Take(2));

                // Reading a third register gets Modbus exception 2 (illegal data address), and
                // writing register 5 gets exception 1 (illegal function).
                Assert.False(mb.SendFc3(1, ADR_BLOCK.DSP, 8, 3, ref values));
                Assert.Equal("Exception code 2", mb.modbusStatus);
                Assert.False(mb.SendFc16(1, 5, 1, new ushort[] { 7 }));
                Assert.Equal("Exception code 1", mb.modbusStatus);
                // No sensor answers at address 5, so the request ends in a time-out.
                Assert.False(mb.SendFc3(5, ADR_BLOCK.DSP, 0, 1, ref values));
                Assert.Equal("Time-out", mb.modbusStatus);
                Assert.True(mb.Close());
                // After Close, even a single-register write fails.
                Assert.False(mb.SendFc6(1, 5, 7));
            }
        }

        /// <summary>
        /// A model connected to the stand-in, with its sensors added as Presenter adds them.
        /// </summary>
        sealed class PolledModel : IDisposable
        {
            public readonly Model Model = new Model();
            public readonly List<int> Ids = new List<int>();
            /// <summary>
            /// Concurrent collections let Model's event handlers write while the test thread reads
            /// them in WaitFor.
            /// </summary>
            public readonly ConcurrentDictionary<int, IDeviceData> Data = new ConcurrentDictionary<int, IDeviceData>();
            public readonly ConcurrentQueue<KeyValuePair<int, bool>> Status = new ConcurrentQueue<KeyValuePair<int, bool>>();
            /// <summary>Requests sent and not answered when each status event came.</summary>
            public readonly ConcurrentQueue<int> Unanswered = new ConcurrentQueue<int>();
            /// <summary>
            /// Holds the latest ComStatusChanged text, read in the connection handler to get Tx
            /// minus Rx at that moment.
            /// </summary>
            string comStatus = "";

            public PolledModel(SensorStub stub, params byte[] addresses)
            {
                Model.NewDeviceAdded += (id, type) => Ids.Add(id);
                Model.DeviceDataChanged += (id, data) => Data[id] = data;
                Model.ComStatusChanged += (connected, text) => comStatus = text;
                Model.DeviceConnectionStatusChanged += (id, connected) =>
                {
                    // For example, "Tx=9 Rx=5" queues 4.
                    Unanswered.Enqueue(Counter(comStatus, "Tx") - Counter(comStatus, "Rx"));
                    Status.Enqueue(new KeyValuePair<int, bool>(id, connected));
                };
                // Handlers are attached before connecting, so no event from the first poll is
                // missed.
                Model.SetCom(stub.Port);
                for (int i = 0; i < addresses.Length; i++)
                {
                    Model.AddDevice(new DEVICE_STRUCT(addresses[i], 0, 0, true), i);
                }
                Assert.True(Model.ConnectCom());
            }

            /// <summary>
            /// Ids grows in the order NewDeviceAdded fires and is never cleared, so ind counts
            /// every device added so far.
            /// </summary>
            public string Str(int ind, DEV_VARS.VAR_ID var)
            {
                // Waits because data for a sensor exists only after it has been polled once.
                Ui.WaitFor(() => Data.ContainsKey(Ids[ind]));
                return Data[Ids[ind]].GetStr(var, 0);
            }

            public void Dispose()
            {
                Model.DisconnectCom();
            }
        }

        [Fact]
        public void PollShowsEachSensorsValues()
        {
            Repo.NewWorkDir();
            txt.ProgLang = txt.Language.EN;
            using (SensorStub stub = new SensorStub("1", "2:1=0x0C07,2=35,3=0x0F1E,9=4242"))
            using (PolledModel polled = new PolledModel(stub, 1, 2))
            {
                Assert.Equal("1 - Metane", polled.Str(0, DEV_VARS.VAR_ID.SENS_GAS));
                Assert.Equal("OK (0x01)", polled.Str(0, DEV_VARS.VAR_ID.DEVICE_STATUS));
                Assert.Equal("12 - Metanol", polled.Str(1, DEV_VARS.VAR_ID.SENS_GAS));
                Assert.Equal("35 LEL", polled.Str(1, DEV_VARS.VAR_ID.SENS_CONCENTRATION));
                Assert.Equal("Threshold1 Threshold2 (0x07)", polled.Str(1, DEV_VARS.VAR_ID.DEVICE_STATUS));
                Assert.Equal("15 LEL", polled.Str(1, DEV_VARS.VAR_ID.LIMIT1));
                Assert.Equal("30 LEL", polled.Str(1, DEV_VARS.VAR_ID.LIMIT2));
                Assert.Equal("4242", polled.Str(1, DEV_VARS.VAR_ID.BASE_SERIAL_NUMBER));
                Assert.Equal("9600 bps", polled.Str(1, DEV_VARS.VAR_ID.BASE_BAUDRATE));
                // Both sensors must have reported connected before the stop below is tested.
                Ui.WaitFor(() => polled.Status.Count(s => s.Value) == 2);

                // Stopped while the poll turns to the second sensor, then given only one: polling goes on with it.
                ManualResetEventSlim stopped = new ManualResetEventSlim();
                polled.Model.DeviceDataChanged += (id, data) =>
                {
                    // Disconnects right after the first sensor's data, so the stop falls while the
                    // poll turns to the second sensor.
                    if ((id == polled.Ids[0]) && !stopped.IsSet) { polled.Model.DisconnectCom(); stopped.Set(); }
                };
                Assert.True(stopped.Wait(5000));
                // Gives the stopped poll time to settle before the device list is replaced.
                Thread.Sleep(300);
                polled.Model.ClearDevices();
                polled.Model.AddDevice(new DEVICE_STRUCT(2, 0, 0, true), 0);
                Assert.True(polled.Model.ConnectCom());
                // Index 2 is the third id ever added, the one AddDevice just created.
                Assert.Equal("12 - Metanol", polled.Str(2, DEV_VARS.VAR_ID.SENS_GAS));
            }
        }

        [Fact]
        public void SensorIsDisconnectedAfterMoreThanThreeMissedPollsAndConnectedWhenItAnswers()
        {
            Repo.NewWorkDir();
            using (SensorStub stub = new SensorStub("1"))
            using (PolledModel polled = new PolledModel(stub, 1))
            {
                Ui.WaitFor(() => polled.Status.Count == 1);
                // Pausing the process leaves every request unanswered until Resume.
                stub.Pause();
                Ui.WaitFor(() => polled.Status.Count == 2);
                stub.Resume();
                Ui.WaitFor(() => polled.Status.Count == 3);
                Assert.Equal(new[] { true, false, true }, polled.Status.Select(s => s.Value));
                // The second status event, the disconnect, came with 4 requests unanswered.
                Assert.Equal(4, polled.Unanswered.ElementAt(1));
            }
        }

        /// <summary>A count from the status text "... Tx=N Rx=M".</summary>
        static int Counter(string status, string name)
        {
            // First throws if no part starts with the name, and int.Parse throws on a non-number.
            string part = status.Split(' ').First(p => p.StartsWith(name + "="));
            return int.Parse(part.Substring(name.Length + 1));
        }

        [Fact]
        public void ThresholdWrittenThroughItsDialogIsReadBackAndABadEntryQueuesNothing()
        {
            Repo.NewWorkDir();
            txt.ProgLang = txt.Language.EN;
            using (SensorStub stub = new SensorStub("1"))
            using (PolledModel polled = new PolledModel(stub, 1))
            {
                // With no register values given, SensorStub reports threshold 1 as 10 LEL.
                Assert.Equal("10 LEL", polled.Str(0, DEV_VARS.VAR_ID.LIMIT1));
                string title = null;
                // The input box is modal, so the answer must be set before VarButtonClicked opens
                // it.
                Ui.Answer<InputBox>(box => { title = box.Text; box.textBoxValue.Text = "25"; box.DialogResult = DialogResult.OK; });
                polled.Model.VarButtonClicked(polled.Ids[0], 0, DEV_VARS.VAR_ID.LIMIT1);
                Ui.Check();
                Assert.Equal("Threshold 1", title);
                Ui.WaitFor(() => polled.Str(0, DEV_VARS.VAR_ID.LIMIT1) == "25 LEL");
                // Writing threshold 1 leaves threshold 2 at 20 LEL.
                Assert.Equal("20 LEL", polled.Str(0, DEV_VARS.VAR_ID.LIMIT2));

                // The private dev list is read by reflection to inspect the write queue.
                List<DEVICE> devices = Ui.Field<List<DEVICE>>(polled.Model, "dev");
                string message = null;
                // Two timers are set: one for the input box and one for the error box that 300
                // brings up.
                Ui.Answer<InputBox>(box => { box.textBoxValue.Text = "300"; box.DialogResult = DialogResult.OK; });
                Ui.AnswerMessageBox(DialogResult.OK, text => message = text);
                polled.Model.VarButtonClicked(polled.Ids[0], 0, DEV_VARS.VAR_ID.LIMIT1);
                Ui.Check();
                Assert.Equal("Error", message);
                // An empty mbWriteItems shows the rejected value queued no write.
                Assert.Empty(devices[0].mbWriteItems);
            }
        }

        [Fact]
        public void LogAppendsAHeaderAndReadingsToTheSensorsFile()
        {
            string dir = Repo.NewWorkDir();
            using (SensorStub stub = new SensorStub("3:2=17"))
            using (PolledModel polled = new PolledModel(stub, 3))
            {
                // Log is static and enabled only after polling starts; the finally turns it off
                // even when an assert fails.
                Log.Enable = true;
                try
                {
                    // The file name is built from the device type and its address 3.
                    string file = Path.Combine(dir, "BELMEVAN-R1_adr_3.txt");
                    Ui.WaitFor(() => File.Exists(file) && File.ReadAllLines(file).Length >= 2);
                    string[] lines = File.ReadAllLines(file);
                    Assert.StartsWith("Time;", lines[0]);
                    // The time column is skipped; 17 is the value SensorStub was given for
                    // register 2, and the final empty field comes from a trailing separator.
                    Assert.Equal(new[] { "17", "1000", "100", "1900", "2000", "" }, lines[1].Split(';').Skip(1).Select(s => s.Trim()));
                }
                finally
                {
                    Log.Enable = false;
                }
            }
        }
    }
}
