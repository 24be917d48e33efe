/*
 * Holds the serial-port settings for one COM connection as a plain value type, filled in through
 * one constructor.
 */
namespace PelviVio
{
    public struct COM_PORT_SETTINGS
    {
        public string portName;
        public int baudrate;
        public System.IO.Ports.Parity parity;
        public System.IO.Ports.StopBits stopBits;
        public System.IO.Ports.Handshake handshake;
        /// <summary>
        /// Stores every argument as given, with no range or name checks.
        /// </summary>
        public COM_PORT_SETTINGS(string portName, int baudrate,
            System.IO.Ports.Parity parity,
            System.IO.Ports.StopBits stopBits,
            System.IO.Ports.Handshake handshake
            )
        {
            this.portName = portName;
            this.baudrate = baudrate;
            this.parity = parity;
            this.stopBits = stopBits;
            this.handshake = handshake;
        }
    }

}
