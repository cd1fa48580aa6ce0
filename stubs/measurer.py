#!/usr/bin/env python3
"""Stand-in for a measurer (not part of the program): answers UDP on <ip>:25001
the way Izmers expects.

  'l'      -> its alarm log: 756 bytes, 27 records of 28 bytes
  "get"    -> its 9 parameter bytes
  "strt"   -> 40 bytes; parameters 0..6 as digits at 26..32, 7 and 8 at 24 and 25
  9 bytes  -> become its parameters; answer 'k'

usage: measurer.py IP PARAMS [LOGFILE]
  PARAMS  nine digits, e.g. 123456781
  LOGFILE one alarm a line: CODE;DD.MM hh:mm[;DD.MM hh:mm] (the second time is
          the repair; without it the fault is not yet repaired), at most 27 lines
"""
import socket
import sys

RECORDS, SIZE = 27, 28


def record(line):
    fields = line.strip().split(';')
    rec = bytearray(b'\xff' * SIZE)
    rec[0:14] = (fields[0][:2].rjust(2, '0') + ' ' + fields[1]).encode('ascii')[:14].ljust(14)
    if len(fields) > 2 and fields[2]:
        rec[14:28] = ('   ' + fields[2]).encode('ascii')[:14].ljust(14)
    return rec


def log_bytes(path):
    log = bytearray(b'\xff' * (RECORDS * SIZE))
    if path:
        lines = [l for l in open(path, encoding='ascii') if l.strip()][:RECORDS]
        for i, line in enumerate(lines):
            log[i * SIZE:(i + 1) * SIZE] = record(line)
    return bytes(log)


def main():
    ip, params = sys.argv[1], bytearray(int(c) for c in sys.argv[2])
    log = log_bytes(sys.argv[3] if len(sys.argv) > 3 else None)
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.bind((ip, 25001))
    while True:
        data, peer = sock.recvfrom(1024)
        if data == b'l':
            sock.sendto(log, peer)
        elif data == b'get':
            sock.sendto(bytes(params), peer)
        elif data == b'strt':
            answer = bytearray(b' ' * 40)
            answer[24] = 48 + params[7]
            answer[25] = 48 + params[8]
            for i in range(7):
                answer[26 + i] = 48 + params[i]
            sock.sendto(bytes(answer), peer)
        elif len(data) == 9:
            params = bytearray(data)
            sock.sendto(b'k', peer)


if __name__ == '__main__':
    main()
