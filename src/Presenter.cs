/*
 * Presenter mediates between the model and the main, find and config views. The constructor
 * subscribes to the model's events and the main view's events, loads the saved port settings and
 * requests a default set of variables. User actions then arrive as view events and become model
 * calls, and model events come back as view updates. Three pieces of state are shared across the
 * handlers: the list of per-device windows, the main graph area, and curGraphs, which records
 * which graphs are drawn and in what colour. Run must be called after construction to show the
 * main window.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PelviVio
{
    class Presenter
    {
        /// <summary>
        /// Per-device windows, found by their Id in GetView. AddDevView fills the list when the
        /// model reports a new device, and ClearDevView empties it before a new device list is
        /// applied.
        /// </summary>
        private List<IDeviceView> devView;
        private IMainView mainView;
        private IFindView findView;
        private IComConfigView configView;
        private Model model;

        // графическая область главного окна
        private GraphArea mainGraphArea = new GraphArea();

        // словарь графиков, определяющий какие графики сейчас выводятся на графическую область главного окна
        // (devID, VAR_ID, sensNum) -> graph_color
        DictGraphColorDev curGraphs = new DictGraphColorDev();

        /// <summary>
        /// All handlers are subscribed before ReadConfig and UpdateVarset run, so any events those
        /// calls raise already reach the main view.
        /// </summary>
        public Presenter(IMainView viewMain, IComConfigView viewConfig, IFindView viewFind)
        {
            // The string language starts as Russian. MainView_ChangedProgramLanguage can switch it
            // later.
            txt.ProgLang = txt.Language.RU;

            devView = new List<IDeviceView>();

            mainView = viewMain;
            findView = viewFind;
            configView = viewConfig;

            model = new Model();
            model.ErrorOccured += OnErrorOccured;
            model.ComStatusChanged += Model_ComStatusChanged;
            model.DeviceDataChanged += Model_DeviceDataChanged;
            model.DeviceConnectionStatusChanged += Model_DeviceConnectionStatusChanged;
            model.NumVisibleDeviceChanged += Model_NumVisibleDeviceChanged;
            model.NewDeviceAdded += Model_NewDeviceAdded;
            model.ComPortChanged += Model_ComPortChanged;
            model.VarsetChanged += Model_VarsetChanged;
            model.PollCycleCompleted += Model_PollCycleCompleted;

            mainView.ConnectCom += MainView_ConnectCom;
            mainView.DisconnectCom += MainView_DisconnectCom;
            mainView.UpdateComList += MainView_UpdateComList;
            mainView.ComNameChanged += MainView_ComNameChanged;
            mainView.ComBaudChanged += MainView_ComBaudChanged;
            mainView.ShowConfig += MainView_ShowConfig;
            mainView.FindDevices += MainView_FindDevices;
            mainView.DeviceClicked += View_DeviceClicked;
            mainView.ChangedProgramLanguage += MainView_ChangedProgramLanguage;
            mainView.ClosingApp += MainView_ClosingApp;
            mainView.VarSetClicked += MainView_VarSetClicked;
            mainView.GraphSizeChanged += MainView_GraphSizeChanged;
            mainView.GraphClear += MainView_GraphClear;
            mainView.TryUnlock += MainView_TryUnlock;

            // curGraphs is still empty here. Entries are added per device in Model_NewDeviceAdded.
            mainView.UpdateGraphColors(curGraphs);

            // If the config file cannot be read, only the port name is set to the first serial port,
            // /dev/ttyS0 on Linux and COM1 elsewhere, a name that ReadConfig accepts when the file
            // written on closing is read back. The other port fields keep whatever the model returns.
            if (!model.ReadConfig("PelviVio.conf"))
            {
                COM_PORT_SETTINGS tmp = model.GetCom();

                tmp.portName = Model.IsLinux() ? "/dev/ttyS0" : "COM1";

                model.SetCom(tmp);
            }

            // This is the default list of variables requested from the model at startup.
            // MainView_VarSetClicked can replace it later.
            List<DEV_VARS.VAR_ID> vl = new List<DEV_VARS.VAR_ID>();

            vl.Add(DEV_VARS.VAR_ID.BASE_ADR);
            vl.Add(DEV_VARS.VAR_ID.BASE_BAUDRATE);
            vl.Add(DEV_VARS.VAR_ID.DEVICE_STATUS);
            vl.Add(DEV_VARS.VAR_ID.SENS_GAS);
            vl.Add(DEV_VARS.VAR_ID.SENS_CONCENTRATION);
            vl.Add(DEV_VARS.VAR_ID.LIMIT1);
            vl.Add(DEV_VARS.VAR_ID.LIMIT2);

            vl.Add(DEV_VARS.VAR_ID.SENS_D);
            vl.Add(DEV_VARS.VAR_ID.SENS_DI);
            vl.Add(DEV_VARS.VAR_ID.SENS_WORK);
            vl.Add(DEV_VARS.VAR_ID.SENS_REF);
            vl.Add(DEV_VARS.VAR_ID.SET_FACTORY);
            vl.Add(DEV_VARS.VAR_ID.BASE_SERIAL_NUMBER);
            vl.Add(DEV_VARS.VAR_ID.CALIB_ZERO);
            vl.Add(DEV_VARS.VAR_ID.CALIB_MED);
            vl.Add(DEV_VARS.VAR_ID.CALIB_MAX);

            model.UpdateVarset(vl);
        }

        /// <summary>
        /// The dialog is filled from the model's current state, and the port and poll interval are
        /// written back only on OK. ConnectCom runs in both cases, so cancelling still reconnects
        /// with the unchanged settings.
        /// </summary>
        private void MainView_ShowConfig()
        {
            configView.SetPort(model.GetCom());
            configView.SetInterval(model.PollInterval);
            configView.SetComList(model.GetComList());

            if (configView.ShowDialog() == DialogResult.OK)
            {
                // A new settings object is filled from the dialog rather than edited from GetCom,
                // so only these five fields come from the dialog and any others keep their
                // defaults.
                COM_PORT_SETTINGS port = new COM_PORT_SETTINGS();

                port.portName = configView.GetPortName();
                port.baudrate = configView.GetBaudrade();
                port.parity = configView.GetParity();
                port.stopBits = configView.GetStopBits();
                port.handshake = configView.GetHandshake();

                model.SetCom(port);

                model.PollInterval = configView.GetInterval();
            }

            model.ConnectCom();
        }

        /// <summary>
        /// The port is disconnected while the dialog is open and reconnected afterwards, whatever
        /// the result. The dialog starts from the model's current devices. On cancel the device
        /// list is kept.
        /// </summary>
        private void MainView_FindDevices()
        {
            findView.SetPort(model.GetCom());

            model.DisconnectCom();

            findView.SetDevList(model.GetDevices());
            if (findView.ShowDialog() == DialogResult.OK)
            {
                model.ClearDevices();
                // The old windows are hidden and unsubscribed first, so windows for replaced
                // devices stop sending clicks.
                ClearDevView();

                int cnt = 0;
                foreach(DEVICE_STRUCT g in findView.GetDevList())
                {
                    // Devices get indexes in the dialog's order: with three devices chosen, they
                    // are added with 0, 1 and 2.
                    model.AddDevice(g, cnt);
                    cnt++;
                }
            }

            model.ConnectCom();
        }

        private void MainView_DisconnectCom()
        {
            model.DisconnectCom();
        }

        private void MainView_ConnectCom()
        {
            model.ConnectCom();
        }

        private void MainView_UpdateComList()
        {
            model.RequestComChanged();
        }

        /// <summary>
        /// The new baud rate is applied at once and followed by a reconnect, with no confirmation
        /// step.
        /// </summary>
        private void MainView_ComBaudChanged(int baudrate)
        {
            COM_PORT_SETTINGS tmp = model.GetCom();

            tmp.baudrate = baudrate;

            model.SetCom(tmp);
            model.ConnectCom();
        }

        /// <summary>
        /// Like the baud rate handler, a new port name is applied immediately and the port is
        /// reconnected.
        /// </summary>
        private void MainView_ComNameChanged(string comName)
        {
            COM_PORT_SETTINGS tmp = model.GetCom();

            tmp.portName = comName;

            model.SetCom(tmp);
            model.ConnectCom();
        }

        // пользователь сменил языки набора символьных строк
        private void MainView_ChangedProgramLanguage(txt.Language lang)
        {
            // The language is a static setting, so the views only need to be told to refresh their
            // text.
            txt.ProgLang = lang;

            mainView.UpdateLanguage();
            foreach(IDeviceView view in devView)
            {
                view.UpdateLanguage();
            }
        }

        // главное окно закрывается
        private void MainView_ClosingApp()
        {
            // This writes the same file name that the constructor reads, so the settings are
            // restored on the next start.
            model.WriteConfig("PelviVio.conf");
        }

        // пользователь запросил отображения набора переменных
        private void MainView_VarSetClicked(DEV_VARS.VAR_SET varset, List<DEV_VARS.VAR_ID> vars = null)
        {
            model.UpdateVarset(varset, vars);
        }

        // пользователь изменил размер графической области на главном окне
        private void MainView_GraphSizeChanged(int width, int height)
        {
            // A zero or negative size, for example 0 x 300, is ignored, and the graph area keeps
            // its previous size.
            if((width > 0) && (height > 0))
            {
                mainGraphArea.SetSize(width, height);
            }
        }

        // пользователь очищает графическую область на главном окне
        private void MainView_GraphClear()
        {
            mainGraphArea.Clear();
        }

        // пробуем открыть скрытые возможности по ключу
        private void MainView_TryUnlock(string key)
        {
            // This calls a static method on Model, not the presenter's model instance.
            Model.TryUnlock(key);
        }

        // действия пользователя с графическими элементами отображения переменных
        // var_id - идентификатор переменной
        // sensNum - есть подэлементы для отображения варианта данных с разных датчиков, его номер
        private void View_DeviceClicked(int devId, DEV_VARS.VAR_ID var, MouseButtons button, int sensNum)
        {
            // A left click on EXTENDED_VIEW toggles the device window, and a left click on any
            // other variable goes to the model. Any other button toggles a graph. For example, a
            // right click on a variable of device 2, sensor 1, with no graph opens a colour dialog
            // and adds the graph. A second right click removes it.
            if(button == MouseButtons.Left)       // левой кнопкой мыши
            {
                if(var == DEV_VARS.VAR_ID.EXTENDED_VIEW)
                {
                    IDeviceView dev = GetView(devId);
                    if(dev == null)
                    {
                        return;
                    }

                    // Visible is read after Display, so the main view receives the new state.
                    dev.Display(!dev.Visible);  // инвертируем состояние видимости
                    mainView.UpdateExtendedViewState(devId, dev.Visible);
                }
                else
                {
                    model.VarButtonClicked(devId, sensNum, var);
                }
            }
            else                            // другой кнопкой мыши - отображаем график
            {
                // Variables the model does not mark as graphable ignore non-left clicks entirely.
                if(model.IsVarGraph(devId, var) == true)    // если переменной должен соответствовать график
                {
                    if(curGraphs.IsContains(devId, var, sensNum))   // если график уже существует, то удаляем его
                    {
                        // The graph is removed from the drawing area and from curGraphs together,
                        // so the two stay in step.
                        mainGraphArea.RemoveGraph(model.GetGraph(devId, var, sensNum));
                        curGraphs.Kill(devId, var, sensNum);
                    }
                    else                                            // если графика нет, то создаем
                    {
                        ColorDialog picker = new ColorDialog();

                        // Cancelling the colour dialog adds nothing. A null graph from the model
                        // is also skipped, so curGraphs never holds an entry without a drawn
                        // graph.
                        if(picker.ShowDialog() == DialogResult.OK)
                        {
                            Graph tmp = model.GetGraph(devId, var, sensNum);

                            if(tmp != null)
                            {
                                mainGraphArea.AddGraph(tmp, picker.Color);
                                curGraphs.Add(devId, var, sensNum, picker.Color);
                            }
                        }
                        // The dialog is disposed whether or not a colour was chosen.
                        picker.Dispose();
                    }
                }
            }
        }

        private void OnErrorOccured(string error)
        {
            // Model errors are shown as a modal message box on the calling thread.
            MessageBox.Show(error);
        }

        // модель сообщает об обновлении данных какого-либо прибора
        private void Model_DeviceDataChanged(int devId, IDeviceData data)
        {
            // The main view is updated even for devices that have no own window. In that case
            // GetView logs an error and returns null, and the handler stops there.
            mainView.UpdateData(devId, data);

            IDeviceView view = GetView(devId);
            if(view == null)
            {
                return;
            }

            // The visibility state is re-sent on every data update, not only on clicks.
            mainView.UpdateExtendedViewState(devId, view.Visible);
            view.UpdateData(data);
        }

        // модель сообщает об обновлении состояния связи с прибором
        private void Model_DeviceConnectionStatusChanged(int devId, bool newStatus)
        {
            // Connection status goes to the main view first, then to the device window if one
            // exists.
            mainView.UpdateDevComStatus(devId, newStatus);

            IDeviceView view = GetView(devId);
            if(view == null)
            {
                return;
            }

            view.UpdateDevComStatus(newStatus);
        }

        // модель сообщает об изменении списка отображаемых приборов
        private void Model_NumVisibleDeviceChanged(List<int> devId)
        {
            mainView.SetDevList(devId);
        }

        // модель сообщает о дополнительном подключеннии нового прибора
        private void Model_NewDeviceAdded(int devId, DEVICE_TYPE type)
        {
            // The empty colour dictionary must be registered before AddDevView, which looks it up.
            // In the other order, AddDevView would log an error and skip setting the colours.
            curGraphs.Add(devId, new DictGraphColorVar());

            AddDevView(devId, type);
        }

        private void Model_ComStatusChanged(bool isConnected, string comStatus)
        {
            mainView.UpdateComStatus(isConnected, comStatus);
        }

        private void Model_ComPortChanged(COM_PORT_SETTINGS comPort)
        {
            mainView.UpdateComPort(comPort);
        }

        private void Model_VarsetChanged(DEV_VARS.VAR_SET varset, List<DEV_VARS.VAR_ID> vars)
        {
            mainView.UpdateVarset(varset, vars);
        }

        // закончился цикл опроса, обновляем графики
        private void Model_PollCycleCompleted()
        {
            // The whole graph area is redrawn once per poll cycle, not on each device's data
            // update.
            mainView.UpdateGraph(mainGraphArea.Draw());
        }

        /// <summary>
        /// Call this only after the constructor has wired all events.
        /// </summary>
        public void Run()
        {
            // отображаем главное окно
            mainView.Display(true);
        }

        // ищем представление прибора, девайса, у которого есть свой индивидуальное окно, по идентификатору
        private IDeviceView GetView(int devId)
        {
            // This is a linear search by Id and returns the first match.
            int idxView = devView.FindIndex(delegate(IDeviceView v) { return (v.Id == devId); });

            if(idxView >= 0)
            {
                return devView[idxView];
            }

            // A missing window is logged as an error, and callers treat null as "nothing to
            // update".
            Dbg.Print(Dbg.LVL.ERR, "Presenter: GetView() return null");

            return null;
        }

        // добавляем представление прибора, девайса, создаем для него отдельное окно
        private void AddDevView(int devId, DEVICE_TYPE type)
        {
            // Only DEVICE_TYPE.UNKNOWN gets a window here. Devices of other types get none, so
            // their updates reach only the main view.
            if(type == DEVICE_TYPE.UNKNOWN)
            {
                FormUnknown dev = new FormUnknown(devId);
                
                // The window's clicks go to the same handler as the main view's, so left and right
                // clicks work the same in both places.
                dev.DeviceClicked += View_DeviceClicked;
                
                devView.Add(dev);

                if(curGraphs.ContainsKey(devId))
                {
                    // The window receives the per-device colour dictionary created in
                    // Model_NewDeviceAdded.
                    dev.SetDevGraphColors(curGraphs[devId]);
                }
                else
                {
                    Dbg.Print(Dbg.LVL.ERR, "Presenter: AddDevView() no graph for devId = " + devId);
                }
            }
        }

        private void ClearDevView()
        {
            foreach(IDeviceView view in devView)
            {
                // The handler is detached before the list is cleared, so hidden windows no longer
                // reach View_DeviceClicked.
                view.DeviceClicked -= View_DeviceClicked;
                view.Display(false);
            }
            devView.Clear();
        }

        public void ClearDevices()
        {
            // This clears only the model's devices. The device windows and curGraphs are not
            // touched here.
            model.ClearDevices();
        }
    }
}
