using System;
using System.Diagnostics;
using System.IO.Ports;

namespace PelviVio
{
    /// <summary>
    /// Register blocks of the device, by the function code that reads them.
    /// </summary>
    static class ADR_BLOCK
    {
        public const byte DSP = 4;
    }

    /// <summary>
    /// Modbus RTU master on a serial port. Every Send writes one request and waits for its reply;
    /// false means no good reply came, and modbusStatus then says why.
    /// </summary>
    class Modbus
    {
        /// <summary>
        /// Time a slave may take before its reply starts; the time the request and the reply take
        /// on the line at the port's baud rate is added to it.
        /// </summary>
        private const int REPLY_TIMEOUT_MS = 100;

        private SerialPort sp;
        public string modbusStatus = "";

        public bool Open(string portName, int baudRate, int databits, Parity parity, StopBits stopBits, Handshake handshake, out string errMsg)
        {
            errMsg = "";
            Close();
            try
            {
                sp = new SerialPort(portName, baudRate, parity, databits, stopBits);
                sp.Handshake = handshake;
                sp.Open();
                modbusStatus = portName + " opened";
                return true;
            }
            catch (Exception e)
            {
                sp = null;
                errMsg = portName + ": " + e.Message;
                modbusStatus = errMsg;
                return false;
            }
        }

        public bool Close()
        {
            try
            {
                if (sp != null && sp.IsOpen)
                {
                    sp.Close();
                }
                sp = null;
                return true;
            }
            catch (Exception e)
            {
                modbusStatus = e.Message;
                return false;
            }
        }

        public bool IsOpen()
        {
            return (sp != null) && sp.IsOpen;
        }

        /// <summary>
        /// Reads count registers from start with the given read function (3 or 4) into values.
        /// </summary>
        public bool SendFc3(byte address, byte function, ushort start, ushort count, ref ushort[] values)
        {
            byte[] reply = Transfer(Request(address, function, start, count, null), 5 + 2 * count);
            if (reply == null)
            {
                return false;
            }
            if (reply[2] != 2 * count)
            {
                modbusStatus = "Wrong byte count in reply";
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                values[i] = (ushort)((reply[3 + 2 * i] << 8) | reply[4 + 2 * i]);
            }
            modbusStatus = "Read successful";
            return true;
        }

        public bool SendFc6(byte address, ushort register, ushort value)
        {
            return Write(Request(address, 6, register, value, null));
        }

        public bool SendFc16(byte address, ushort start, ushort count, ushort[] values)
        {
            return Write(Request(address, 16, start, count, values));
        }

        /// <summary>
        /// Both write functions answer with the first six bytes of the request.
        /// </summary>
        private bool Write(byte[] request)
        {
            byte[] reply = Transfer(request, 8);
            if (reply == null)
            {
                return false;
            }
            for (int i = 2; i < 6; i++)
            {
                if (reply[i] != request[i])
                {
                    modbusStatus = "Reply does not match the request";
                    return false;
                }
            }
            modbusStatus = "Write successful";
            return true;
        }

        /// <summary>
        /// Address, function, two words and, for function 16, the byte count and the values;
        /// then the CRC.
        /// </summary>
        private static byte[] Request(byte address, byte function, ushort word1, ushort word2, ushort[] values)
        {
            int len = (values == null) ? 8 : 9 + 2 * word2;
            byte[] frame = new byte[len];
            frame[0] = address;
            frame[1] = function;
            frame[2] = (byte)(word1 >> 8);
            frame[3] = (byte)word1;
            frame[4] = (byte)(word2 >> 8);
            frame[5] = (byte)word2;
            if (values != null)
            {
                frame[6] = (byte)(2 * word2);
                for (int i = 0; i < word2; i++)
                {
                    frame[7 + 2 * i] = (byte)(values[i] >> 8);
                    frame[8 + 2 * i] = (byte)values[i];
                }
            }
            AddCrc(frame);
            return frame;
        }

        /// <summary>
        /// Sends the request and returns a reply of replyLen bytes from the same address to the
        /// same function with a good CRC, or null on an exception reply, a bad reply or time-out.
        /// </summary>
        private byte[] Transfer(byte[] request, int replyLen)
        {
            if (!IsOpen())
            {
                modbusStatus = "Port is not open";
                return null;
            }
            sp.DiscardInBuffer();
            sp.Write(request, 0, request.Length);
            // A character is 11 bits on the line at most.
            int timeout = REPLY_TIMEOUT_MS + (request.Length + replyLen) * 11 * 1000 / sp.BaudRate;
            byte[] reply = new byte[replyLen];
            // An exception reply is 5 bytes long, so the first 5 tell which kind of reply comes.
            if (!Read(reply, 0, 5, timeout))
            {
                return null;
            }
            if ((reply[0] != request[0]) || ((reply[1] & 0x7f) != request[1]))
            {
                modbusStatus = "Reply from another address or function";
                return null;
            }
            if ((reply[1] & 0x80) != 0)
            {
                modbusStatus = IsCrcOk(reply, 5) ? "Exception code " + reply[2] : "CRC error";
                return null;
            }
            if (!Read(reply, 5, replyLen - 5, timeout))
            {
                return null;
            }
            if (!IsCrcOk(reply, replyLen))
            {
                modbusStatus = "CRC error";
                return null;
            }
            return reply;
        }

        private bool Read(byte[] buffer, int offset, int count, int timeout)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (count > 0)
            {
                int left = timeout - (int)sw.ElapsedMilliseconds;
                if (left <= 0)
                {
                    modbusStatus = "Time-out";
                    return false;
                }
                sp.ReadTimeout = left;
                int n;
                try
                {
                    n = sp.Read(buffer, offset, count);
                }
                catch (TimeoutException)
                {
                    modbusStatus = "Time-out";
                    return false;
                }
                offset += n;
                count -= n;
            }
            return true;
        }

        private static ushort Crc(byte[] frame, int len)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= frame[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = ((crc & 1) != 0) ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// The CRC goes last, low byte first.
        /// </summary>
        private static void AddCrc(byte[] frame)
        {
            ushort crc = Crc(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
        }

        private static bool IsCrcOk(byte[] frame, int len)
        {
            ushort crc = Crc(frame, len - 2);
            return (frame[len - 2] == (byte)crc) && (frame[len - 1] == (byte)(crc >> 8));
        }
    }
}
