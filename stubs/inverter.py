#!/usr/bin/env python3
"""Stand-in for the plant's inverters on the RS-485 line (stubs/, not product code).

Python 3 standard library only. It opens a pseudo-terminal, links PATH to it, and
answers Modbus RTU frames for addresses 1..N the way SolarMonitor reads them:
function 3 for the live block (register 0, 34 registers), the serial number
(register 10000, 8 registers) and the maintenance block (register 0x3A98,
112 registers), and function 16 for the maintenance download.

Usage: inverter.py PATH [--count N] [--power W] [--fault BITS] [--alert CODE]
                        [--total kWh] [--day kWh] [--sn PREFIX] [--no-sn ADDRESS]
"""
import argparse
import os
import select
import signal
import struct
import sys
import time
import tty


def crc16(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return bytes([crc & 0xFF, crc >> 8])


def frame(body):
    return body + crc16(body)


class Inverter:
    def __init__(self, address, args, started):
        self.address = address
        self.args = args
        self.started = started
        # 维护参数块: 第3字节起的112个寄存器
        self.paras = bytearray(224)
        for offset, value in ((5, 60), (7, 300), (9, 2760), (11, 2640), (13, 1960), (15, 1840),
                              (17, 200), (19, 100), (21, 5150), (23, 5050), (25, 4950), (27, 4750),
                              (29, 200), (31, 200), (33, 100), (35, 1000), (63, 1), (85, 3)):
            struct.pack_into(">H", self.paras, offset - 3, value)

    def live(self):
        a = self.args
        power = a.power
        day = a.day + power * (time.time() - self.started) / 3600000.0
        phase = [power // 3 + power % 3, power // 3, power // 3]
        pv = [power - power // 2, power // 2]
        regs = [1, 2 if a.fault else 1]
        regs += divmod(int((a.total + day) * 10), 0x10000) + divmod(int(day * 10), 0x10000)
        regs += [3800, 3800]
        for p in phase:
            regs += [2300, p * 10 // 230, p]
        regs += [power, 5000, 10]
        regs += divmod(a.fault, 0x10000) + divmod(a.alert, 0x10000)
        regs += [350, 400, 101, 102]
        for p in pv:
            regs += [3500, p * 10 // 350, p]
        return struct.pack(">34H", *regs)

    def serial(self):
        return (self.args.sn + str(self.address)).encode("ascii")[:16].ljust(16, b"\0")

    def download(self, f):
        self.paras[0:2] = f[10:12]
        self.paras[2:58] = f[16:72]
        self.paras[60:62] = f[12:14]


def answer(inverters, f):
    if len(f) < 8 or f[0] not in inverters:
        return None
    inv = inverters[f[0]]
    if f[1] == 3 and f[6:8] == crc16(f[:6]):
        reg, count = struct.unpack(">HH", f[2:6])
        data = {(0, 34): inv.live, (10000, 8): inv.serial if f[0] != inv.args.no_sn else None, (0x3A98, 112): lambda: bytes(inv.paras)}.get((reg, count))
        if data:
            block = data()
            return frame(bytes([f[0], 3, len(block)]) + block)
    if f[1] == 16 and len(f) >= 74 and f[72:74] == crc16(f[:72]):
        inv.download(f)
        return frame(bytes([f[0], 16, 0, 0, 0, 0x21]))
    return None


def main():
    p = argparse.ArgumentParser(description="Stand-in inverters on a pseudo-terminal")
    p.add_argument("path", help="link to create for the serial port (Config.xml PortName)")
    p.add_argument("--count", type=int, default=1)
    p.add_argument("--power", type=int, default=3000, help="AC power of each inverter, W")
    p.add_argument("--fault", type=lambda s: int(s, 0), default=0, help="fault state bits")
    p.add_argument("--alert", type=lambda s: int(s, 0), default=0, help="alert code")
    p.add_argument("--total", type=float, default=1000.0, help="lifetime energy before today, kWh")
    p.add_argument("--day", type=float, default=0.0, help="energy today at start, kWh")
    p.add_argument("--sn", default="SN", help="serial number prefix, followed by the address")
    p.add_argument("--no-sn", type=int, default=0, help="address that answers no serial-number query")
    args = p.parse_args()

    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.path):
        os.remove(args.path)
    os.symlink(os.ttyname(slave), args.path)
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    started = time.time()
    inverters = {a: Inverter(a, args, started) for a in range(1, args.count + 1)}
    print("inverters 1..%d on %s -> %s" % (args.count, args.path, os.ttyname(slave)), flush=True)
    try:
        while True:
            select.select([master], [], [])
            f = b""
            while select.select([master], [], [], 0.02)[0]:
                f += os.read(master, 1024)
            reply = answer(inverters, f)
            if reply:
                os.write(master, reply)
                print("address %d function %d: %d bytes in, %d bytes out" % (f[0], f[1], len(f), len(reply)), flush=True)
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(args.path)


if __name__ == "__main__":
    main()
