# Stand-in for the Internet check (GUtils.CheckForInternetConnection opens http://www.google.com):
# a tiny HTTP responder on 127.0.0.1 that answers 200 to every request. The program reaches it
# through http_proxy. Usage: python3 internet.py <port>
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

class Risposta(BaseHTTPRequestHandler):
    def do_GET(self):
        self.send_response(200)
        self.send_header('Content-Type', 'text/html')
        self.send_header('Content-Length', '2')
        self.end_headers()
        self.wfile.write(b'ok')

    def log_message(self, *args):
        pass

HTTPServer(('127.0.0.1', int(sys.argv[1])), Risposta).serve_forever()
