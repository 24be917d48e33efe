/*
 * A device window that reports clicks on its variables through DeviceClicked and takes its data,
 * connection state, visibility and language from outside.
 */
using System;
using System.Windows.Forms;

namespace PelviVio
{
    /// <summary>
    /// A device's own window.
    /// </summary>
    public interface IDeviceView
    {
        int Id { get; }
        bool Visible { get; }
        event Action<int, DEV_VARS.VAR_ID, MouseButtons, int> DeviceClicked;
        void UpdateData(IDeviceData data);
        void UpdateDevComStatus(bool isConnected);
        void Display(bool visible);
        void UpdateLanguage();
    }
}
