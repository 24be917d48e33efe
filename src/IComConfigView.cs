/*
 * A caller fills the dialog with a port's settings, a poll interval and the list of port names,
 * shows it, then reads each chosen value back.
 */
using System.IO.Ports;
using System.Windows.Forms;

namespace PelviVio
{
    /// <summary>
    /// The port settings dialog.
    /// </summary>
    public interface IComConfigView
    {
        void SetPort(COM_PORT_SETTINGS port);
        void SetInterval(int interval);
        void SetComList(string[] coms);
        DialogResult ShowDialog();
        string GetPortName();
        int GetBaudrade();
        Parity GetParity();
        StopBits GetStopBits();
        Handshake GetHandshake();
        int GetInterval();
    }
}
