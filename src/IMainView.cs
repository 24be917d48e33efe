/*
 * Keeps the presenter apart from the main window's controls: the presenter reacts to the events
 * below and answers through the methods, naming a device by its int id wherever a member concerns
 * one device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelviVio
{
    /// <summary>
    /// The main window as the presenter sees it: user actions come out as events, model changes go
    /// in through the methods.
    /// </summary>
    public interface IMainView
    {
        event Action ConnectCom;
        event Action DisconnectCom;
        event Action UpdateComList;
        event Action<string> ComNameChanged;
        event Action<int> ComBaudChanged;
        event Action ShowConfig;
        event Action FindDevices;
        /// <summary>
        /// Has the same signature as IDeviceView.DeviceClicked, so a click in the main table and
        /// one in a device's own window arrive in one shape.
        /// </summary>
        event Action<int, DEV_VARS.VAR_ID, MouseButtons, int> DeviceClicked;
        event Action<txt.Language> ChangedProgramLanguage;
        event Action ClosingApp;
        /// <summary>
        /// VarSetClicked and UpdateVarset both pair a variable set with a list of variable ids.
        /// </summary>
        event Action<DEV_VARS.VAR_SET, List<DEV_VARS.VAR_ID>> VarSetClicked;
        event Action<int, int> GraphSizeChanged;
        event Action GraphClear;
        event Action<string> TryUnlock;

        void UpdateGraphColors(DictGraphColorDev graphColors);
        void UpdateLanguage();
        void UpdateExtendedViewState(int devId, bool isVisible);
        void UpdateData(int devId, IDeviceData data);
        void UpdateDevComStatus(int devId, bool isConnected);
        void SetDevList(List<int> devId);
        void UpdateComStatus(bool isConnected, string comStatus);
        void UpdateComPort(COM_PORT_SETTINGS comPort);
        void UpdateVarset(DEV_VARS.VAR_SET varset, List<DEV_VARS.VAR_ID> vars);
        void UpdateGraph(Bitmap graph);
        void Display(bool visible);
    }
}
