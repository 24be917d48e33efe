#!/usr/bin/env python3
"""Stand-in for BELMEVAN-R1 gas sensors on an RS-485 bus: a Modbus RTU slave on a pseudo-terminal.

It is not the device; it holds the device's registers so that the program's own serial code can
talk to it. The pty's slave end is linked at PATH (e.g. /dev/ttyUSB9, which Mono's port list
shows) and kept open here, so the program can close and reopen it.

Each sensor answers at its address: function 4 reads the ten read registers, function 6 writes
the write map; any other request gets a Modbus exception reply. A frame is what arrives between
two pauses on the line, and one with a bad CRC is not answered.

Read registers: 0 address<<8 | baud/1200, 1 gas<<8 | status, 2 concentration, 3 threshold1<<8 |
threshold2, 4 D, 5 R, 6 W, 7 Di, 8 temperature, 9 serial number.
Write registers: 0 address<<8 | baud/1200, 1..3 calibration (kept), 4 0x0100 | gas, 5 threshold
1, 6 threshold 2, 7 serial number.

usage: belmevan_r1.py PATH ADDRESS[:REG=VALUE,...] ...
e.g.   belmevan_r1.py /dev/ttyUSB9 1 2:2=35,8=-5
"""
import os
import select
import signal
import sys
import tty

READ_REGS = 10
WRITE_REGS = 8
FRAME_GAP = 0.01  # seconds of silence that end a frame


def crc16(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return crc


def with_crc(frame):
    crc = crc16(frame)
    return bytes(frame) + bytes([crc & 0xFF, crc >> 8])


class Sensor:
    def __init__(self, address):
        # Plain defaults: 9600 bps, methane, healthy, thresholds 10 and 20.
        self.regs = [address << 8 | 8, 1 << 8 | 0x01, 0, 10 << 8 | 20,
                     1000, 2000, 1900, 100, 23, 1000 + address]
        self.calib = [0, 0, 0]

    @property
    def address(self):
        return self.regs[0] >> 8

    def write(self, reg, value):
        if reg == 0:
            self.regs[0] = value
        elif reg <= 3:
            self.calib[reg - 1] = value
        elif reg == 4:
            self.regs[1] = (value & 0xFF) << 8 | (self.regs[1] & 0xFF)
        elif reg == 5:
            self.regs[3] = (value & 0xFF) << 8 | (self.regs[3] & 0xFF)
        elif reg == 6:
            self.regs[3] = (self.regs[3] & 0xFF00) | (value & 0xFF)
        else:
            self.regs[9] = value


def answer(sensors, frame):
    """The reply to one frame, or None when no sensor is to answer it."""
    if len(frame) < 4 or crc16(frame[:-2]) != (frame[-2] | frame[-1] << 8):
        return None
    sensor = next((s for s in sensors if s.address == frame[0]), None)
    if sensor is None:
        return None
    function = frame[1]

    def exception(code):
        return with_crc([frame[0], function | 0x80, code])

    if function not in (4, 6):
        return exception(1)
    if len(frame) != 8:
        return exception(3)
    word1 = frame[2] << 8 | frame[3]
    word2 = frame[4] << 8 | frame[5]
    if function == 4:
        if word2 < 1 or word1 + word2 > READ_REGS:
            return exception(2)
        data = []
        for value in sensor.regs[word1:word1 + word2]:
            data += [value >> 8 & 0xFF, value & 0xFF]
        return with_crc([frame[0], 4, 2 * word2] + data)
    if word1 >= WRITE_REGS:
        return exception(2)
    sensor.write(word1, word2)
    return with_crc(frame[:6])


def parse_sensor(arg):
    address, _, values = arg.partition(":")
    sensor = Sensor(int(address))
    for item in filter(None, values.split(",")):
        reg, value = item.split("=")
        sensor.regs[int(reg)] = int(value, 0) & 0xFFFF
    return sensor


def main():
    if len(sys.argv) < 3:
        sys.exit(__doc__)
    path = sys.argv[1]
    sensors = [parse_sensor(a) for a in sys.argv[2:]]
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(path):
        os.remove(path)
    os.symlink(os.ttyname(slave), path)
    print("BELMEVAN-R1 stand-in at %s (%s), addresses %s" % (
        path, os.ttyname(slave), " ".join(str(s.address) for s in sensors)), flush=True)
    try:
        frame = b""
        while True:
            ready, _, _ = select.select([master], [], [], FRAME_GAP if frame else None)
            if ready:
                frame += os.read(master, 512)
                continue
            reply = answer(sensors, frame)
            frame = b""
            if reply:
                os.write(master, reply)
    except KeyboardInterrupt:
        pass
    finally:
        if os.path.islink(path):
            os.remove(path)


if __name__ == "__main__":
    main()
