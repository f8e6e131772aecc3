# Debian's pyftpdlib on 127.0.0.1 with one user and one folder: python3 ftpd.py PORT USER PASS DIR.
# Sessions start in binary mode (TYPE I), as with most servers: Mono's FtpWebRequest sends SIZE
# without a TYPE command first, and pyftpdlib refuses SIZE in ASCII mode.
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

port, user, password, folder = sys.argv[1:5]


class Handler(FTPHandler):
    def on_login(self, username):
        self._current_type = 'i'


Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_user(user, password, folder, perm='elradfmwMT')
FTPServer(('127.0.0.1', int(port)), Handler).serve_forever()
