#!/usr/bin/env python3
# Stand-in for the Contoso Aware server that OmrWebService talks to ({server URL}/OMR/...).
# A small HTTPS server on 127.0.0.1 that answers from the files in its data folder and keeps
# what is uploaded as files in its output folder:
#   GET  /OMR/Status               version numbers (no login needed)
#   GET  /OMR/Login                "Success" for a user of data/aware.xml (HTTP Basic)
#   GET  /OMR/ScannerProfile       the ScannerProfiles element of data/aware.xml
#   GET  /OMR/Document/{barcode}   <Document TemplateHash="..."/> of a printed page
#   GET  /OMR/Template/{barcode}   that page's laid-out template, data/templates/{hash}.xml
#   POST /OMR/Result               the OmrResponses XML, kept as output/result-N.xml
#   POST /OMR/Attachment/{barcode} a JPEG, kept as output/attachment-N-{barcode}-{element}.jpg
# Every route but Status needs a known user; others get 401 with a Basic challenge.
import argparse, base64, itertools, os, ssl, threading
import xml.etree.ElementTree as ET
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler

parser = argparse.ArgumentParser()
parser.add_argument('--port', type=int, default=8443)
parser.add_argument('--data', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'data'))
parser.add_argument('--output', default='aware-output')
parser.add_argument('--cert', required=True)
parser.add_argument('--key', required=True)
parser.add_argument('--required', default='1.0.0')
parser.add_argument('--recommended', default='2.0.0')
parser.add_argument('--latest', default='2.0.0')
args = parser.parse_args()

counter = itertools.count(1)
counter_lock = threading.Lock()


def load():
    return ET.parse(os.path.join(args.data, 'aware.xml')).getroot()


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body, content_type='text/xml', headers=()):
        data = body.encode('utf-8') if isinstance(body, str) else body
        self.send_response(status)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(data)))
        for name, value in headers:
            self.send_header(name, value)
        self.end_headers()
        self.wfile.write(data)

    def user(self, aware):
        auth = self.headers.get('Authorization', '')
        if not auth.startswith('Basic '):
            return None
        try:
            name, _, password = base64.b64decode(auth[6:]).decode('utf-8').partition(':')
        except ValueError:
            return None
        for user in aware.iter('User'):
            if user.get('Name') == name and user.get('Password') == password:
                return name
        return None

    def route(self):
        parts = self.path.split('?')[0].strip('/').split('/')
        if len(parts) < 2 or parts[0] != 'OMR':
            self.reply(404, '<Error>Not found</Error>')
            return None, None
        aware = load()
        if parts[1] != 'Status' and self.user(aware) is None:
            self.reply(401, '<Error>Login required</Error>', headers=[('WWW-Authenticate', 'Basic realm="Aware"')])
            return None, None
        return parts[1:], aware

    def template_hash(self, aware, barcode):
        for document in aware.iter('Document'):
            if document.get('Barcode') == barcode:
                return document.get('TemplateHash')
        return None

    def do_GET(self):
        parts, aware = self.route()
        if parts is None:
            return
        name = parts[0]
        barcode = parts[1] if len(parts) > 1 else ''
        if name == 'Status':
            self.reply(200, '<Aware Status="Success"><RequiredVersionNumber64>%s</RequiredVersionNumber64>'
                            '<RecommendedVersionNumber64>%s</RecommendedVersionNumber64>'
                            '<LatestVersionNumber64>%s</LatestVersionNumber64></Aware>'
                       % (args.required, args.recommended, args.latest))
        elif name == 'Login':
            self.reply(200, '<Login Status="Success"/>')
        elif name == 'ScannerProfile':
            profiles = aware.find('ScannerProfiles')
            self.reply(200, ET.tostring(profiles, encoding='unicode') if profiles is not None else '<ScannerProfiles/>')
        elif name in ('Document', 'Template') and self.template_hash(aware, barcode):
            template_hash = self.template_hash(aware, barcode)
            if name == 'Document':
                self.reply(200, '<Document Barcode="%s" TemplateHash="%s"/>' % (barcode, template_hash))
            else:
                with open(os.path.join(args.data, 'templates', template_hash + '.xml'), 'rb') as template:
                    self.reply(200, template.read())
        else:
            self.reply(404, '<Error>Not found</Error>')

    def do_POST(self):
        parts, aware = self.route()
        if parts is None:
            return
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        with counter_lock:
            number = next(counter)
        if parts[0] == 'Result':
            file_name = 'result-%d.xml' % number
        elif parts[0] == 'Attachment' and len(parts) > 1:
            element = ''.join(c for c in self.headers.get('SOAttachmentLocation', '') if c.isalnum() or c in '-_')
            file_name = 'attachment-%d-%s-%s.jpg' % (number, parts[1], element)
        else:
            self.reply(404, '<Error>Not found</Error>')
            return
        with open(os.path.join(args.output, file_name), 'wb') as stored:
            stored.write(body)
        self.reply(200, '<Upload Status="Success"/>')


os.makedirs(args.output, exist_ok=True)
server = ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(args.cert, args.key)
server.socket = context.wrap_socket(server.socket, server_side=True)
print('Aware stand-in on https://127.0.0.1:%d' % args.port, flush=True)
server.serve_forever()
