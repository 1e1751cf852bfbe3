#!/usr/bin/env python3
"""Stand-in for the mail server (EmailHost/EmailPort): a plain SMTP server that accepts every mail and writes it, as
the SMTP pickup folder would, to FOLDER/<time>-<n>.eml (the envelope's sender and recipients as X-Sender/X-Receiver).

Usage: smtp.py PORT FOLDER
"""
import itertools, os, socketserver, sys, time

PORT, FOLDER = int(sys.argv[1]), sys.argv[2]
COUNT = itertools.count(1)


class Session(socketserver.StreamRequestHandler):
    def reply(self, text):
        self.wfile.write((text + '\r\n').encode())

    def handle(self):
        sender, receivers = '', []
        self.reply('220 127.0.0.1 stand-in SMTP')
        for line in self.rfile:
            verb = line.decode('latin-1').strip()
            word = verb.split(' ')[0].upper()
            if word in ('EHLO', 'HELO'):
                self.reply('250 127.0.0.1')
            elif word == 'MAIL':
                sender, receivers = verb.split(':', 1)[1].strip(), []
                self.reply('250 OK')
            elif word == 'RCPT':
                receivers.append(verb.split(':', 1)[1].strip())
                self.reply('250 OK')
            elif word == 'DATA':
                self.reply('354 End data with <CR><LF>.<CR><LF>')
                lines = []
                for data in self.rfile:
                    if data.rstrip(b'\r\n') == b'.':
                        break
                    lines.append(data[1:] if data.startswith(b'..') else data)
                name = os.path.join(FOLDER, '%d-%d.eml' % (time.time() * 1000, next(COUNT)))
                with open(name, 'wb') as f:
                    f.write(('X-Sender: %s\r\nX-Receiver: %s\r\n' % (sender, ', '.join(receivers))).encode() + b''.join(lines))
                self.reply('250 OK queued')
            elif word == 'QUIT':
                self.reply('221 Bye')
                return
            else:
                self.reply('250 OK')


os.makedirs(FOLDER, exist_ok=True)
socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', PORT), Session).serve_forever()
