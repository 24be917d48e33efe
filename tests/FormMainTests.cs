/*
 * Runs the whole program as Main builds it, through reflection, and drives its windows from
 * scripts. Each test queues an answer with Ui.Answer for the form that a click should open,
 * performs the click, then calls Ui.Check. Values that the polling thread writes into the table or
 * the graph are awaited with Ui.WaitFor rather than read at once. SensorStub plays sensors at the
 * given addresses on a port.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PelviVio.Tests
{
    /// <summary>
    /// The program as Main joins it: FormMain, FormComPort, FormFind and Presenter.
    /// </summary>
    public class FormMainTests
    {
        static void RunProgram(Action<FormMain> script)
        {
            // Main returns only once Application.Run ends, so the script queued for FormMain
            // closes the window itself after its steps.
            Ui.Answer<FormMain>(main => { script(main); main.Close(); });
            // Main has no access modifier inside a static class, so it is private; it is found
            // with NonPublic and Static and invoked with no target and no arguments.
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Ui.Check();
        }

        static DataGridView Grid(FormMain main)
        {
            // Fields are looked up by name, so renaming one in FormMain breaks every test that
            // uses these helpers.
            return Ui.Field<DataGridView>(main, "dataGridViewDevices");
        }

        static int Row(FormMain main, DEV_VARS.VAR_ID var)
        {
            // A variable's position in FormMain's vars list is used as its grid row; IndexOf gives
            // -1 for a variable outside the current set.
            return Ui.Field<List<DEV_VARS.VAR_ID>>(main, "vars").IndexOf(var);
        }

        static void CellClick(DataGridView grid, int column, int row, MouseButtons button)
        {
            // Calls the protected OnCellMouseClick so that the grid's CellMouseClick handlers run
            // as for a single click at point (5, 5) of the cell, with no real mouse input.
            typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid,
                new object[] { new DataGridViewCellMouseEventArgs(column, row, 5, 5, new MouseEventArgs(button, 1, 5, 5, 0)) });
        }

        static string Menu(FormMain main, string item)
        {
            return Ui.Field<ToolStripMenuItem>(main, item).Text;
        }

        [Fact]
        public void StartsInRussianWithPresentersRowsAndItsMenusWork()
        {
            string dir = Repo.NewWorkDir();
            RunProgram(main =>
            {
                DataGridView grid = Grid(main);
                Assert.Equal(16, grid.Rows.Count);
                Assert.Equal("Адрес", grid.Rows[0].HeaderCell.Value);
                Assert.Equal("Калибровка нуля", grid.Rows[13].HeaderCell.Value);
                Assert.Equal("Файл", Menu(main, "fileToolStripMenuItem"));

                // Switching language must relabel both the menus and the rows already in the grid.
                Ui.Click(main, "englishToolStripMenuItem");
                Assert.Equal("File", Menu(main, "fileToolStripMenuItem"));
                Assert.Equal("Find", Menu(main, "findToolStripMenuItem"));
                Assert.Equal("Address", grid.Rows[0].HeaderCell.Value);

                Ui.Click(main, "logToolStripMenuItem");
                Assert.True(Log.Enable);
                Ui.Click(main, "logToolStripMenuItem");
                Assert.False(Log.Enable);

                // The lock item asks for a value in an InputBox; answered with OK and a text that
                // is not the key, the model must end up locked.
                Ui.Answer<InputBox>(box => { box.textBoxValue.Text = "not the key"; box.DialogResult = DialogResult.OK; });
                Ui.Click(main, "lockToolStripMenuItem");
                Ui.Check();
                Assert.True(Model.IsLocked);
            });
            // The English chosen in the menu must be found in the config file after the program
            // closes.
            Assert.Contains("Lang = EN", File.ReadAllText(Path.Combine(dir, "PelviVio.conf")));
            // The file the program wrote on closing is read back at the next start without an error box.
            string message = null;
            // Any message box that ReadConfig raises is answered with OK, and its text becomes the
            // assertion's message, so a failure names its cause instead of blocking the test.
            using (Ui.AnswerMessageBox(DialogResult.OK, text => message = text))
            {
                Assert.True(new Model().ReadConfig(Path.Combine(dir, "PelviVio.conf")), message);
            }
        }

        [Fact]
        public void UserVariablesReplaceTheRowsAndShortBringsTheShortSet()
        {
            Repo.NewWorkDir();
            RunProgram(main =>
            {
                Ui.Answer<FormVariables>(form =>
                {
                    // The form starts with the 16 rows shown in the table; adding all gives one
                    // fewer than GetNumAllVars, so one variable is left out of that list.
                    Assert.Equal(16, form.vars.Count);
                    Ui.Click(form, "buttonRemAll");
                    Ui.Click(form, "buttonAddAll");
                    Assert.Equal(DEV_VARS.GetNumAllVars() - 1, form.vars.Count);
                    Ui.Click(form, "buttonRemAll");
                    Ui.Field<ListBox>(form, "listBoxAllVars").SelectedIndex = 0;
                    Ui.Click(form, "buttonAddOne");
                    Ui.Click(form, "buttonAddOne");
                    Ui.Click(form, "buttonAddOne");
                    Ui.Field<ListBox>(form, "listBoxSelectedVars").SelectedIndex = 2;
                    Ui.Click(form, "buttonUp");
                    Ui.Click(form, "buttonRemOne");
                    Ui.Click(form, "buttonDown");
                    Ui.Click(form, "buttonOk");
                });
                Ui.Click(main, "userToolStripMenuItem");
                Ui.Check();
                // The table's list is the two variables left in the form followed by
                // EXTENDED_VIEW, which is appended to the user set just as it is to the short set
                // below.
                Assert.Equal(new List<DEV_VARS.VAR_ID> { DEV_VARS.VAR_ID.BASE_BAUDRATE, DEV_VARS.VAR_ID.BASE_ADR, DEV_VARS.VAR_ID.EXTENDED_VIEW },
                    Ui.Field<List<DEV_VARS.VAR_ID>>(main, "vars"));
                // The grid follows the new list at once, so row 0 now carries the first chosen
                // variable's Russian label.
                Assert.Equal("Скорость", Grid(main).Rows[0].HeaderCell.Value);

                Ui.Click(main, "shortToolStripMenuItem");
                List<DEV_VARS.VAR_ID> shortSet = DEV_VARS.GetVarset(DEV_VARS.VAR_SET.SHORT);
                shortSet.Add(DEV_VARS.VAR_ID.EXTENDED_VIEW);
                Assert.Equal(shortSet, Ui.Field<List<DEV_VARS.VAR_ID>>(main, "vars"));
                Assert.Equal(shortSet.Count, Grid(main).Rows.Count);
            });
        }

        [Fact]
        public void PortErrorsShowAndSettingsReconnect()
        {
            Repo.NewWorkDir();
            using (SensorStub stub = new SensorStub("1"))
            {
                File.WriteAllLines("PelviVio.conf", new[] { "com_port = /dev/ttyUSB_missing", "lang = ru" });
                RunProgram(main =>
                {
                    ToolStripStatusLabel status = Ui.Field<ToolStripStatusLabel>(main, "toolStripStatusLabelCom");
                    string message = null;
                    Ui.AnswerMessageBox(DialogResult.OK, text => message = text);
                    Ui.Click(main, "connectToolStripMenuItem");
                    Ui.Check();
                    // The error text starts with the port name and a colon, the same form
                    // Modbus.Open gives its errMsg, and the status bar shows the port as
                    // disconnected.
                    Assert.StartsWith("/dev/ttyUSB_missing: ", message);
                    Assert.StartsWith("/dev/ttyUSB_missing Отключено", status.Text);

                    // The settings dialog picks the stub's port and 19200 baud; its OK alone must
                    // reconnect, with no separate connect click.
                    Ui.Answer<FormComPort>(form =>
                    {
                        Ui.Field<ComboBox>(form, "comboBoxPortName").SelectedItem = stub.Path;
                        Ui.Field<ComboBox>(form, "comboBoxBaudrate").SelectedItem = "19200";
                        Ui.Click(form, "buttonOk");
                    });
                    Ui.Click(main, "settingToolStripMenuItem");
                    Ui.Check();
                    Assert.StartsWith(stub.Path + " Подключено Baudrate=19200", status.Text);
                    Assert.Equal("19200", Ui.Field<ToolStripComboBox>(main, "toolStripComboBoxBaudrate").SelectedItem);

                    Ui.Click(main, "disconnectToolStripMenuItem");
                    Assert.StartsWith(stub.Path + " Отключено", status.Text);
                });
            }
        }

        [Fact]
        public void FoundSensorsFillTheTableFromThePollingThreadAndAnswerClicks()
        {
            Repo.NewWorkDir();
            using (SensorStub stub = new SensorStub("1", "2:2=35"))
            {
                File.WriteAllLines("PelviVio.conf", new[] { "com_port = " + stub.Path, "lang = ru" });
                RunProgram(main =>
                {
                    // The scan starts when the find dialog opens; once its progress reaches 3, a
                    // click on Find stops it, and OK then takes the sensors found.
                    Ui.Answer<FormFind>(find =>
                    {
                        Ui.WaitFor(() => Ui.Field<ProgressBar>(find, "progressBarFind").Value >= 3);
                        Ui.Click(find, "buttonFind");
                        Ui.Click(find, "buttonOk");
                    });
                    Ui.Click(main, "findToolStripMenuItem");
                    Ui.Check();
                    DataGridView grid = Grid(main);
                    Assert.Equal(3, grid.Columns.Count);
                    int conc = Row(main, DEV_VARS.VAR_ID.SENS_CONCENTRATION);
                    string lel = " " + txt.GetStr(txt.STR_ID.UNITS_LEL, txt.Language.RU);
                    // Cells are written from the polling thread, so the test waits until both
                    // concentrations show, each followed by a space and the unit text from txt.
                    Ui.WaitFor(() => ("35" + lel).Equals(grid[2, conc].Value) && ("0" + lel).Equals(grid[1, conc].Value));
                    Assert.Equal("ГСО-Р1 2", grid.Columns[2].HeaderText);
                    Ui.WaitFor(() => grid.Columns[2].HeaderCell.Style.ForeColor == Color.Green);

                    // A right click on a value cell opens a color dialog; its window is matched by
                    // type name and reaches the ColorDialog through its owner field.
                    Ui.Answer(f => f.GetType().Name == "DialogForm", f =>
                    {
                        ((ColorDialog)Ui.Field(f, "owner")).Color = Color.Magenta;
                        f.DialogResult = DialogResult.OK;
                    });
                    CellClick(grid, 2, conc, MouseButtons.Right);
                    Ui.Check();
                    // Colors are compared as ARGB because Color equality also compares names, so a
                    // named Magenta differs from the same color built from values.
                    Assert.Equal(Color.Magenta.ToArgb(), grid[2, conc].Style.BackColor.ToArgb());
                    PictureBox graph = Ui.Field<PictureBox>(main, "pictureBoxGraph");
                    // The chosen color must also appear in the graph bitmap, which is redrawn
                    // asynchronously.
                    Ui.WaitFor(() => HasColor((Bitmap)graph.Image, Color.Magenta));

                    string title = null;
                    // A left click on a limit cell opens an InputBox titled with the variable's
                    // name; it is cancelled here, so only the title is checked.
                    Ui.Answer<InputBox>(box => { title = box.Text; box.DialogResult = DialogResult.Cancel; });
                    CellClick(grid, 1, Row(main, DEV_VARS.VAR_ID.LIMIT1), MouseButtons.Left);
                    Ui.Check();
                    Assert.Equal("Порог 1", title);

                    int gas = Row(main, DEV_VARS.VAR_ID.SENS_GAS);
                    title = null;
                    // For the gas variable the InputBox uses its combo box; the chosen item
                    // reaches the cell only later, so the cell is awaited.
                    Ui.Answer<InputBox>(box => { title = box.Text; box.comboBoxValue.SelectedItem = "12 - Метанол"; box.DialogResult = DialogResult.OK; });
                    CellClick(grid, 1, gas, MouseButtons.Left);
                    Ui.Check();
                    Assert.Equal("Газ", title);
                    Ui.WaitFor(() => "12 - Метанол".Equals(grid[1, gas].Value));

                    Ui.Click(main, "disconnectToolStripMenuItem");
                });
            }
        }

        [Fact]
        public void FindListsTheSensorsOnTheBusAndRefusesABadAddress()
        {
            using (SensorStub stub = new SensorStub("1", "3", "12"))
            {
                // FormFind is used on its own here with English texts, so the button text and the
                // message expected below are the English ones.
                txt.ProgLang = txt.Language.EN;
                FormFind find = new FormFind();
                find.SetPort(stub.Port);
                find.SetDevList(new List<DEVICE_STRUCT>());
                string message = null;
                Ui.Answer<FormFind>(form =>
                {
                    CheckedListBox list = Ui.Field<CheckedListBox>(form, "checkedListBoxDevices");
                    Ui.WaitFor(() => Ui.Field<ProgressBar>(form, "progressBarFind").Value >= 5);
                    // An address added while the scan runs leaves the scan its port.
                    Ui.Answer<InputBox>(box => { box.textBoxValue.Text = "200"; box.DialogResult = DialogResult.OK; });
                    Ui.Click(form, "buttonAdd");
                    Ui.WaitFor(() => list.Items.Contains("12: BELMEVAN-R1"));

                    // Stop and Find again before the old scan sees the stop: the old scan ends and the new one goes on alone.
                    Thread old = Ui.Field<Thread>(form, "threadFind");
                    // Both clicks run while this thread holds FormFind's static locker field.
                    lock (typeof(FormFind).GetField("locker", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                    {
                        Ui.Click(form, "buttonFind");
                        Ui.Click(form, "buttonFind");
                    }
                    // The old thread must end by itself, and the new scan must again find address
                    // 12.
                    Ui.WaitFor(() => !old.IsAlive);
                    Ui.WaitFor(() => list.Items.Contains("12: BELMEVAN-R1"));
                    Ui.Click(form, "buttonFind");
                    Ui.WaitFor(() => Ui.Field<Button>(form, "buttonFind").Text == "Find");
                    // Only the three stub sensors are listed; no entry appears for the address 200
                    // added above.
                    Assert.Equal(new object[] { "1: BELMEVAN-R1", "3: BELMEVAN-R1", "12: BELMEVAN-R1" }, list.Items.Cast<object>());

                    // 200 was accepted but 300 is refused with a message box and no new entry;
                    // DEVICE_STRUCT.adr is a byte, as the comparison at the end shows.
                    Ui.Answer<InputBox>(box => { box.textBoxValue.Text = "300"; box.DialogResult = DialogResult.OK; });
                    Ui.AnswerMessageBox(DialogResult.OK, text => message = text);
                    Ui.Click(form, "buttonAdd");
                    Assert.Equal(3, list.Items.Count);
                    Ui.Click(form, "buttonOk");
                });
                // ShowDialog blocks while the queued script drives the form, and OK from buttonOk
                // becomes its result.
                DialogResult result = find.ShowDialog();
                Ui.Check();
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal("Enter address", message);
                Assert.Equal(new byte[] { 1, 3, 12 }, find.GetDevList().ConvertAll(d => d.adr));
            }
        }

        static bool HasColor(Bitmap bitmap, Color color)
        {
            // Reads every second column and every row, so a mark narrower than two columns may be
            // missed.
            for (int x = 0; x < bitmap.Width; x += 2)
                for (int y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb()) return true;
            return false;
        }
    }
}
