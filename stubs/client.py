#!/usr/bin/env python3
"""Stand-in for a regional monitoring centre (not part of the program): sends one
request line to the server's client port from a given source address and prints
the answer.

usage: client.py SOURCE_IP REQUEST [SERVER [PORT]]
  e.g. client.py 127.0.0.1 "izmer;;BLR03;;;;"
"""
import socket
import sys


def main():
    source, request = sys.argv[1], sys.argv[2]
    server = sys.argv[3] if len(sys.argv) > 3 else '127.0.0.1'
    port = int(sys.argv[4]) if len(sys.argv) > 4 else 25002
    sock = socket.create_connection((server, port), timeout=30, source_address=(source, 0))
    sock.sendall((request + '\r\n').encode('cp1251'))
    answer = b''
    while True:
        data = sock.recv(4096)
        if not data:
            break
        answer += data
    sock.close()
    sys.stdout.write(answer.decode('cp1251'))


if __name__ == '__main__':
    main()
