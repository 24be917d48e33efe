using System.Collections.Generic;
using System.Windows.Forms;

namespace PelviVio
{
    /// <summary>
    /// The search dialog that lists the devices found on the bus.
    /// </summary>
    public interface IFindView
    {
        void SetPort(COM_PORT_SETTINGS port);
        DialogResult ShowDialog();
        void SetDevList(List<DEVICE_STRUCT> dev);
        List<DEVICE_STRUCT> GetDevList();
    }
}
