/*
 * Implements the main view: public update methods take model data and apply it on the UI thread
 * through OnUi, while menu, toolbar, grid and graph actions are raised as events. The vars list is
 * shared state: grid row i shows vars[i], and UpdateData and the click handler both index it by
 * row. Device columns come from SetDevList and are found by the device id's string. Each
 * per-device update for an id with no column does nothing. UpdateData stores each cell's
 * writability in its Tag, and a left click raises DeviceClicked only for a writable cell or the
 * extended view row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace PelviVio {
    /// <summary>
    /// The main window: a column per device, a row per variable, the graph area below. Column 0 is
    /// hidden and holds no device; it lets the rows exist while there are no devices.
    /// </summary>
    public partial class FormMain : Form, IMainView {
        /// <summary>
        /// Each event starts with an empty handler, so raising one needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public event Action ConnectCom = () => { };
        public event Action DisconnectCom = () => { };
        public event Action UpdateComList = () => { };
        public event Action<string> ComNameChanged = (d) => { };
        public event Action<int> ComBaudChanged = (d) => { };
        public event Action ShowConfig = () => { };
        public event Action FindDevices = () => { };
        /// <summary>
        /// Arguments are device id, variable, mouse button and an int that this form always passes
        /// as 0.
        /// </summary>
        public event Action<int, DEV_VARS.VAR_ID, MouseButtons, int> DeviceClicked = (d, e, g, v) => { };
        public event Action<txt.Language> ChangedProgramLanguage = (d) => { };
        public event Action ClosingApp = () => { };
        /// <summary>
        /// The list is null for SHORT and a new list of chosen ids for USER.
        /// </summary>
        public event Action<DEV_VARS.VAR_SET, List<DEV_VARS.VAR_ID>> VarSetClicked = (d, e) => { };
        /// <summary>
        /// Width and height of the graph area, raised once at load and again on each resize.
        /// </summary>
        public event Action<int, int> GraphSizeChanged = (d, e) => { };
        public event Action GraphClear = () => { };
        public event Action<string> TryUnlock = (d) => { };

        /// <summary>
        /// Replaced whole by UpdateGraphColors and read by PaintGraphColor with index 0.
        /// </summary>
        private DictGraphColorDev graphColors = new DictGraphColorDev();
        /// <summary>
        /// Row order of the grid. It is empty until UpdateVarset, so the grid has no rows before
        /// then.
        /// </summary>
        private List<DEV_VARS.VAR_ID> vars = new List<DEV_VARS.VAR_ID>();
        /// <summary>
        /// Underlined copy of the grid font for writable cells, created once and shared by them
        /// all.
        /// </summary>
        private Font fontWritable;

        public FormMain() {
            InitializeComponent();
            fontWritable = new Font(dataGridViewDevices.Font, FontStyle.Underline);
            // Items are stored as strings. UpdateComPort selects by baudrate.ToString() and the
            // handler parses back with Convert.ToInt32, so both sides must use the same text form.
            foreach (int baudrate in DEVICE.baudrates) {
                toolStripComboBoxBaudrate.Items.Add(baudrate.ToString());
            }
            // SelectionChangeCommitted fires only on a user's choice, so SelectedItem set in code
            // by UpdateComPort does not echo back as ComNameChanged or ComBaudChanged.
            toolStripComboBoxPort.ComboBox.SelectionChangeCommitted += toolStripComboBoxPort_SelectionChangeCommitted;
            toolStripComboBoxBaudrate.ComboBox.SelectionChangeCommitted += toolStripComboBoxBaudrate_SelectionChangeCommitted;
        }

        /// <summary>
        /// Model events come on the polling thread, so they are passed to the UI thread. Before the
        /// window has a handle there is nothing to pass to, and the action runs at once.
        /// </summary>
        private void OnUi(Action action) {
            // BeginInvoke queues the action without waiting, so it may run after this method has
            // returned.
            if (InvokeRequired) {
                BeginInvoke(action);
                return;
            }
            action();
        }

        /// <summary>
        /// Assigned directly, without OnUi. Cell backgrounds take the new colours only when
        /// UpdateData or a click next repaints them.
        /// </summary>
        public void UpdateGraphColors(DictGraphColorDev graphColors) {
            this.graphColors = graphColors;
        }

        public void UpdateLanguage() {
            OnUi(() => {
                txt.Language lang = txt.ProgLang;
                // Name and version are joined with no separator between them.
                Text = Model.PROG_NAME + Model.PROG_VERSION;
                fileToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_FILE, lang);
                logToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_LOG, lang);
                exitToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_EXIT, lang);
                connectionToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_CONNECTION, lang);
                connectToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_CONNECT, lang);
                disconnectToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_DISCONNECT, lang);
                findToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.FIND, lang);
                configurationToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_CONFIGURATION, lang);
                settingToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_SETTING, lang);
                languageToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_LANGUAGE, lang);
                russianToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_RUSSIAN, lang);
                russianToolStripMenuItem.Checked = (lang == txt.Language.RU);
                englishToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_ENGLISH, lang);
                englishToolStripMenuItem.Checked = (lang == txt.Language.EN);
                variablesToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_VARIABLES, lang);
                shortToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_VAR_SET_SHORT, lang);
                userToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_VAR_SET_USER, lang);
                graphToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_GRAPH, lang);
                clearToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_GRAPH_CLEAR, lang);
                helpToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_HELP, lang);
                lockToolStripMenuItem.Text = txt.GetStr(txt.STR_ID.MENU_LOCK, lang);
                toolStripLabelPort.Text = txt.GetStr(txt.STR_ID.PORT, lang);
                toolStripLabelBaudrate.Text = txt.GetStr(txt.STR_ID.BAUDRATE, lang);
                // Row headers are rebuilt from the VAR_ID stored in each row's Tag by
                // UpdateVarset. Cell values keep their old language until the next update call
                // rewrites them.
                foreach (DataGridViewRow row in dataGridViewDevices.Rows) {
                    row.HeaderCell.Value = DEV_VARS.GetName((DEV_VARS.VAR_ID)row.Tag, lang);
                }
            });
        }

        public void UpdateExtendedViewState(int devId, bool isVisible) {
            OnUi(() => {
                // Columns[name] gives null for an id that SetDevList did not add.
                DataGridViewColumn column = dataGridViewDevices.Columns[devId.ToString()];
                // -1 when the current set has no EXTENDED_VIEW row, as in the SHORT set.
                int row = vars.IndexOf(DEV_VARS.VAR_ID.EXTENDED_VIEW);
                if ((column == null) || (row < 0)) return;
                dataGridViewDevices[column.Index, row].Value = txt.GetStr(isVisible ? txt.STR_ID.ON : txt.STR_ID.OFF, txt.ProgLang);
            });
        }

        /// <summary>
        /// The EXTENDED_VIEW row is left to UpdateExtendedViewState.
        /// </summary>
        public void UpdateData(int devId, IDeviceData data) {
            OnUi(() => {
                DataGridViewColumn column = dataGridViewDevices.Columns[devId.ToString()];
                if (column == null) return;
                // Header is the device name, a space and its address text; for example, name N and
                // address 5 give "N 5".
                column.HeaderText = data.GetName(txt.ProgLang) + " " + data.GetStr(DEV_VARS.VAR_ID.BASE_ADR, 0);
                for (int row = 0; row < vars.Count; row++) {
                    if (vars[row] == DEV_VARS.VAR_ID.EXTENDED_VIEW) continue;
                    DataGridViewCell cell = dataGridViewDevices[column.Index, row];
                    cell.Value = data.GetStr(vars[row], 0);
                    bool writable = data.IsVarWritable(vars[row]);
                    // Stores a bool that the click handler tests with true.Equals, so a cell whose
                    // Tag was never set counts as not writable.
                    cell.Tag = writable;
                    cell.Style.ForeColor = writable ? Color.Blue : Color.Empty;
                    // A null font makes the cell fall back to the grid's font.
                    cell.Style.Font = writable ? fontWritable : null;
                    PaintGraphColor(cell, devId, vars[row]);
                }
                dataGridViewDevices.Invalidate();
            });
        }

        private void PaintGraphColor(DataGridViewCell cell, int devId, DEV_VARS.VAR_ID var) {
            // Color.Empty restores the default background when the variable has no graph colour.
            cell.Style.BackColor = graphColors.IsContains(devId, var, 0) ? graphColors.GetColor(devId, var, 0) : Color.Empty;
        }

        public void UpdateDevComStatus(int devId, bool isConnected) {
            OnUi(() => {
                DataGridViewColumn column = dataGridViewDevices.Columns[devId.ToString()];
                if (column == null) return;
                // Mono draws no header background from the style, so the text takes the colour; nor
                // does it repaint a header by itself when its text or style changes.
                column.HeaderCell.Style.ForeColor = isConnected ? Color.Green : Color.Red;
                dataGridViewDevices.Invalidate();
            });
        }

        public void SetDevList(List<int> devId) {
            OnUi(() => {
                // Column 0 is kept and every later column removed, so each call rebuilds the
                // device columns. For example, columns [none, 3, 7] and a new list [7, 9] become
                // [none, 7, 9], and the new cells stay empty until UpdateData fills them.
                while (dataGridViewDevices.Columns.Count > 1) {
                    dataGridViewDevices.Columns.RemoveAt(1);
                }
                foreach (int id in devId) {
                    int col = dataGridViewDevices.Columns.Add(id.ToString(), id.ToString());
                    // The int id is read back from this Tag by the click handler's cast.
                    dataGridViewDevices.Columns[col].Tag = id;
                    // Sorting would reorder rows so that they no longer match the indices of vars.
                    dataGridViewDevices.Columns[col].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            });
        }

        public void UpdateComStatus(bool isConnected, string comStatus) {
            OnUi(() => { toolStripStatusLabelCom.Text = comStatus; });
        }

        public void UpdateComPort(COM_PORT_SETTINGS comPort) {
            OnUi(() => {
                toolStripComboBoxPort.Items.Clear();
                // Port names are re-read from the system on each call, so ports that appeared or
                // went away are reflected.
                toolStripComboBoxPort.Items.AddRange(SerialPort.GetPortNames());
                toolStripComboBoxPort.SelectedItem = comPort.portName;
                toolStripComboBoxBaudrate.SelectedItem = comPort.baudrate.ToString();
            });
        }

        /// <summary>
        /// The rows are built on the UI thread from a copy taken here, as the set was sent.
        /// </summary>
        public void UpdateVarset(DEV_VARS.VAR_SET varset, List<DEV_VARS.VAR_ID> vars) {
            List<DEV_VARS.VAR_ID> copy = new List<DEV_VARS.VAR_ID>(vars);
            OnUi(() => {
                // vars and the rows are replaced in the same UI step, which keeps row index equal
                // to list index.
                this.vars = copy;
                // Clearing the rows drops all cell values; they come back with the next UpdateData
                // for each device.
                dataGridViewDevices.Rows.Clear();
                foreach (DEV_VARS.VAR_ID var in copy) {
                    DataGridViewRow row = dataGridViewDevices.Rows[dataGridViewDevices.Rows.Add()];
                    row.Tag = var;
                    row.HeaderCell.Value = DEV_VARS.GetName(var, txt.ProgLang);
                }
                shortToolStripMenuItem.Checked = (varset == DEV_VARS.VAR_SET.SHORT);
                userToolStripMenuItem.Checked = (varset == DEV_VARS.VAR_SET.USER);
            });
        }

        public void UpdateGraph(Bitmap graph) {
            OnUi(() => {
                // The new image is set before the old one is disposed, so the picture box never
                // holds a disposed bitmap. From here on the form owns the bitmap and disposes it
                // on the next call.
                Image old = pictureBoxGraph.Image;
                pictureBoxGraph.Image = graph;
                if (old != null) old.Dispose();
            });
        }

        public void Display(bool visible) {
            OnUi(() => { Visible = visible; });
        }

        private void FormMain_Load(object sender, EventArgs e) {
            UpdateLanguage();
            // Reports the graph area's size once at load, so a graph can be sized before any
            // resize happens.
            GraphSizeChanged(pictureBoxGraph.Width, pictureBoxGraph.Height);
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e) {
            // Raised on every close, including the one from the Exit menu item, which calls Close.
            ClosingApp();
        }

        private void pictureBoxGraph_SizeChanged(object sender, EventArgs e) {
            GraphSizeChanged(pictureBoxGraph.Width, pictureBoxGraph.Height);
        }

        /// <summary>
        /// A left click acts on a writable variable or on the extended view switch; a right click
        /// on any cell asks for its graph.
        /// </summary>
        private void dataGridViewDevices_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            // Row -1 is the header row and column 0 the hidden placeholder; the row header column
            // gives -1. All three are ignored.
            if ((e.RowIndex < 0) || (e.ColumnIndex < 1)) return;
            DataGridViewCell cell = dataGridViewDevices[e.ColumnIndex, e.RowIndex];
            int devId = (int)dataGridViewDevices.Columns[e.ColumnIndex].Tag;
            DEV_VARS.VAR_ID var = vars[e.RowIndex];
            if (e.Button == MouseButtons.Left) {
                // A left click goes on only when the cell's Tag is the boolean true or the row is
                // EXTENDED_VIEW; otherwise it stops here.
                if (!true.Equals(cell.Tag) && (var != DEV_VARS.VAR_ID.EXTENDED_VIEW)) return;
            }
            else if (e.Button != MouseButtons.Right) {
                return;
            }
            DeviceClicked(devId, var, e.Button, 0);
            // Repaints the cell's background right after the event's handlers have run, so a
            // colour change they made through UpdateGraphColors shows at once.
            PaintGraphColor(cell, devId, var);
        }

        private void toolStripComboBoxPort_DropDown(object sender, EventArgs e) {
            // The port list is refreshed each time the drop-down opens.
            UpdateComList();
        }

        private void toolStripComboBoxPort_SelectionChangeCommitted(object sender, EventArgs e) {
            // SelectedItem is null when nothing is chosen, for example when the list is empty.
            if (toolStripComboBoxPort.SelectedItem != null) {
                ComNameChanged(toolStripComboBoxPort.SelectedItem.ToString());
            }
        }

        private void toolStripComboBoxBaudrate_SelectionChangeCommitted(object sender, EventArgs e) {
            if (toolStripComboBoxBaudrate.SelectedItem != null) {
                ComBaudChanged(Convert.ToInt32(toolStripComboBoxBaudrate.SelectedItem));
            }
        }

        private void logToolStripMenuItem_CheckedChanged(object sender, EventArgs e) {
            // CheckOnClick toggles the check, and logging follows that state.
            Log.Enable = logToolStripMenuItem.Checked;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e) {
            Close();
        }

        private void connectToolStripMenuItem_Click(object sender, EventArgs e) {
            ConnectCom();
        }

        private void disconnectToolStripMenuItem_Click(object sender, EventArgs e) {
            DisconnectCom();
        }

        private void findToolStripMenuItem_Click(object sender, EventArgs e) {
            FindDevices();
        }

        private void settingToolStripMenuItem_Click(object sender, EventArgs e) {
            ShowConfig();
        }

        private void russianToolStripMenuItem_Click(object sender, EventArgs e) {
            ChangedProgramLanguage(txt.Language.RU);
        }

        private void englishToolStripMenuItem_Click(object sender, EventArgs e) {
            ChangedProgramLanguage(txt.Language.EN);
        }

        private void shortToolStripMenuItem_Click(object sender, EventArgs e) {
            VarSetClicked(DEV_VARS.VAR_SET.SHORT, null);
        }

        /// <summary>
        /// The dialog starts from the variables shown now; the chosen ones go out as a new list.
        /// </summary>
        private void userToolStripMenuItem_Click(object sender, EventArgs e) {
            FormVariables form = new FormVariables();
            form.lang = txt.ProgLang;
            List<DEV_VARS.VAR> chosen = new List<DEV_VARS.VAR>();
            foreach (DEV_VARS.VAR_ID var in vars) {
                // DEV_VARS.Add skips a variable already in the list, so the dialog gets each
                // variable once.
                DEV_VARS.Add(var, ref chosen);
            }
            form.vars = chosen;
            if (form.ShowDialog() == DialogResult.OK) {
                // Nothing is raised on cancel. On OK the dialog's list is turned into a new list
                // of ids.
                VarSetClicked(DEV_VARS.VAR_SET.USER, form.vars.ConvertAll(v => v.Id));
            }
        }

        private void clearToolStripMenuItem_Click(object sender, EventArgs e) {
            GraphClear();
        }

        private void lockToolStripMenuItem_Click(object sender, EventArgs e) {
            InputBox form = new InputBox();
            form.Text = txt.GetStr(txt.STR_ID.MENU_LOCK, txt.ProgLang);
            form.labelInfo.Text = txt.GetStr(txt.STR_ID.ENTER_VALUE, txt.ProgLang);
            if (form.ShowDialog() == DialogResult.OK) {
                // The text goes out exactly as entered, and only when the dialog is closed with
                // OK.
                TryUnlock(form.textBoxValue.Text);
            }
        }
    }
}
