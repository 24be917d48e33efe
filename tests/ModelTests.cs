using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using Xunit;

namespace PelviVio.Tests
{
    public class ModelTests
    {
        [Fact]
        public void WriteConfigThenReadConfigKeepsEverySetting()
        {
            string dir = Repo.NewWorkDir();
            string file = Path.Combine(dir, "PelviVio.conf");
            Model model = new Model();
            model.SetCom(new COM_PORT_SETTINGS("/dev/ttyUSB9", 19200, Parity.Even, StopBits.One, Handshake.RequestToSend));
            model.PollInterval = 350;
            txt.ProgLang = txt.Language.EN;
            Dbg.LogLevel = Dbg.LVL.WAR;
            model.WriteConfig(file);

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
            Dbg.LogLevel = Dbg.LVL.NONE;
        }
    }
}
