# Stand-in for SQL Server: speaks the part of TDS that System.Data.SqlClient uses for this program
# and runs each SQL batch on a SQLite file. Usage: python3 stubs/sqlserver.py FILE.db (listens on 127.0.0.1:1433)
import socket, sqlite3, struct, sys

db = sqlite3.connect(sys.argv[1], isolation_level=None)
server = socket.create_server(('127.0.0.1', 1433))


def done(status, count):
    return struct.pack('<BHHQ', 0xFD, status, 0, count)


def token(kind, body):
    return struct.pack('<BH', kind, len(body)) + body


def serve(client):
    stream = client.makefile('rb')
    while True:
        message = b''
        while True:
            header = stream.read(8)
            if len(header) < 8:
                return
            kind, status, length = struct.unpack('>BBH', header[:4])
            message += stream.read(length - 8)
            if status & 1:
                break
        if kind == 0x12:  # PRELOGIN: VERSION, ENCRYPTION = not supported
            reply = bytes([0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF]) + bytes(6) + b'\2'
        elif kind == 0x10:  # LOGIN7: credentials are not checked
            reply = token(0xAD, bytes([1, 0x74, 0, 0, 4, 4]) + 'stub'.encode('utf-16le') + bytes(4)) + done(0, 0)
        elif kind == 0x01:  # SQL batch after ALL_HEADERS
            sql = message[struct.unpack('<I', message[:4])[0]:].decode('utf-16le')
            try:
                reply = done(0x10, db.execute(sql).rowcount)
            except sqlite3.Error as error:
                text = str(error)
                reply = token(0xAA, struct.pack('<iBBH', 50000, 1, 16, len(text)) + text.encode('utf-16le')
                              + bytes(2) + struct.pack('<i', 1)) + done(2, 0)
        client.sendall(struct.pack('>BBHHBB', 4, 1, len(reply) + 8, 0, 1, 0) + reply)


while True:
    client = server.accept()[0]
    with client:
        serve(client)
