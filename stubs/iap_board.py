#!/usr/bin/env python3
"""Stand-in for the STM32 board's IAP bootloader, on a pseudo-terminal (no board on these machines).

python3 stubs/iap_board.py PORT IMAGE [PAGE_TIME]
Links a pseudo-terminal at PORT. Each time the host opens it (a real board is reset then),
it boots, says hello (EB A5 55 AA) and answers the host's frames: 01 handshake, 02 erase,
04 + page count (UInt32, little-endian) then raw 512-byte pages, F3 run firmware, which
writes the pages received to IMAGE. Writing a page takes PAGE_TIME seconds (default 0); bytes that
arrive meanwhile are lost, as on a board that doesn't serve its UART while it writes flash."""
import os, pty, select, struct, sys, time, tty

HEAD = b"\xEB\xA5"
PAGE_SIZE = 512
BOOT_TIME = 0.3


def main(port, image, page_time=0.0):
    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(port):
        os.remove(port)
    os.symlink(os.ttyname(slave), port)
    os.close(slave)
    print("IAP board ready on", port, flush=True)
    poller = select.poll()
    poller.register(master, select.POLLIN)
    opened, data, flash, pages = False, b"", b"", 0
    while True:
        events = dict(poller.poll(100)).get(master, 0)
        if events & select.POLLHUP:
            opened, data, pages = False, b"", 0
            time.sleep(0.05)
            continue
        if not opened:
            opened = True
            time.sleep(BOOT_TIME)
            os.write(master, HEAD + b"\x55\xAA")
        if not events & select.POLLIN:
            continue
        try:
            data += os.read(master, 4096)
        except OSError:
            continue
        while True:
            if pages:
                if len(data) < PAGE_SIZE:
                    break
                flash, data, pages = flash + data[:PAGE_SIZE], data[PAGE_SIZE:], pages - 1
                if page_time:
                    time.sleep(page_time)
                    data = b""
                    try:
                        while select.select([master], [], [], 0)[0] and os.read(master, 4096):
                            pass
                    except OSError:
                        pass
                os.write(master, HEAD + b"\x04\xFF")
                continue
            start = data.find(HEAD)
            if start < 0 or len(data) < start + 3:
                break
            command, data = data[start + 2], data[start + 3:]
            if command == 0x01:
                os.write(master, HEAD + b"\x01\xFF")
            elif command == 0x02:
                flash = b""
                os.write(master, HEAD + b"\x02\xFF")
            elif command == 0x04:
                if len(data) < 4:
                    data = HEAD + b"\x04" + data
                    break
                pages, data = struct.unpack("<I", data[:4])[0], data[4:]
            elif command == 0xF3:
                with open(image, "wb") as f:
                    f.write(flash)
                print("firmware written:", len(flash) // PAGE_SIZE, "pages", flush=True)


if __name__ == "__main__":
    main(sys.argv[1], sys.argv[2], float(sys.argv[3]) if len(sys.argv) > 3 else 0.0)
