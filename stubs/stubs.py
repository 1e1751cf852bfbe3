#!/usr/bin/env python3
"""Stand-in for the servers the programs call and that are not part of them: the SelsaNor master, partner
and transaction services, the CellDe transaction service, the VAS API and MCollect. It answers only the paths the code
calls, computes each answer from what it holds, and keeps its data in a JSON file (seeded from data.json).
Also the carriers: the AusPost-style shipping API (shipments, labels and their PDFs), IDT's docket images and labels of
its consignments, and EPICORE's identity dockets, as PDFs.

Usage: stubs.py PORT DATAFILE
"""
import datetime, json, os, re, shutil, sys, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
PORT, DATAFILE = int(sys.argv[1]), sys.argv[2]
if not os.path.exists(DATAFILE):
    shutil.copy(os.path.join(HERE, 'data.json'), DATAFILE)
with open(DATAFILE) as f:
    DATA = json.load(f)
LOCK = threading.Lock()
ROUTES = []


def route(method, pattern):
    def add(fn):
        ROUTES.append((method, re.compile('^' + pattern + '$', re.I), fn))
        return fn
    return add


def save():
    with open(DATAFILE, 'w') as f:
        json.dump(DATA, f, indent=1)


@route('GET', r'/master/api/IWatchList')
def iwatch_list(body):
    return DATA['iwatch_models']


@route('GET', r'/master/api/IWatchSizeBandList/(-?\d+)')
def iwatch_size_bands(body, model_id):
    return [b for b in DATA['iwatch_size_bands'] if b['ModelID'] == int(model_id)]


@route('GET', r'/partner/api/GetIWatchTestList/(-?\d+)/(-?\d+)')
def iwatch_tests(body, subscriber_product_id, test_type_id):
    return [t for t in DATA['iwatch_tests']
            if t['SubscriberProductID'] == int(subscriber_product_id) and t['TestTypeID'] == int(test_type_id)]


# MCollect: the device information it collected; the code asks for the latest
@route('GET', r'/mcollect/api/GetDeviceInfo')
def mcollect_device_info(body):
    return DATA['mcollect_devices'][-1]


def pdf(*lines):
    """A one-page PDF that shows the lines of text."""
    esc = lambda t: str(t).replace('\\', '\\\\').replace('(', '\\(').replace(')', '\\)')
    text = 'BT /F1 11 Tf 20 270 Td 14 TL ' + ' '.join('(%s) Tj T*' % esc(l) for l in lines) + ' ET'
    objs = ['<< /Type /Catalog /Pages 2 0 R >>', '<< /Type /Pages /Kids [3 0 R] /Count 1 >>',
            '<< /Type /Page /Parent 2 0 R /MediaBox [0 0 420 298] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>',
            '<< /Length %d >>\nstream\n%s\nendstream' % (len(text), text), '<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>']
    out, offsets = '%PDF-1.4\n', []
    for i, o in enumerate(objs, 1):
        offsets.append(len(out))
        out += '%d 0 obj\n%s\nendobj\n' % (i, o)
    xref = len(out)
    out += 'xref\n0 %d\n0000000000 65535 f \n%s' % (len(objs) + 1, ''.join('%010d 00000 n \n' % o for o in offsets))
    return (out + 'trailer\n<< /Size %d /Root 1 0 R >>\nstartxref\n%d\n%%%%EOF\n' % (len(objs) + 1, xref)).encode('latin-1', 'replace')


# AusPost-style carrier: books shipments (a tracking number an item) and makes their labels
def now():
    return datetime.datetime.utcnow().strftime('%Y-%m-%dT%H:%M:%S')


def errors(*messages):
    return {'errors': [{'code': 'VALIDATION_ERROR', 'message': m} for m in messages]}


@route('POST', r'/auspost/shipments')
def auspost_shipments(body):
    store, made, missing = DATA.setdefault('auspost_shipments', []), [], []
    for s in (body or {}).get('shipments') or []:
        missing += ['%s is required' % f for f in ('shipment_reference', 'from', 'to', 'items') if not s.get(f)]
        missing += ['items[%d].weight is required' % i for i, item in enumerate(s.get('items') or []) if not item.get('weight')]
        made.append(s)
    if missing or not made:
        return errors(*(missing or ['shipments is required']))
    for s in made:
        s.update(shipment_id='SH%06d' % (len(store) + 1), shipment_creation_date=now())
        for item in s['items']:
            DATA['auspost_articles'] = DATA.get('auspost_articles', 0) + 1
            item['tracking_details'] = {'article_id': 'CP%09dAU' % DATA['auspost_articles'], 'consignment_id': s['shipment_id']}
        store.append(s)
    save()
    return {'shipments': made}


def auspost_shipment(shipment_id):
    return next((s for s in DATA.get('auspost_shipments', []) if s['shipment_id'] == shipment_id), None)


@route('POST', r'/auspost/labels')
def auspost_labels(body):
    ids = [s.get('shipment_id') for s in (body or {}).get('shipments') or []]
    unknown = ['unknown shipment %s' % i for i in ids if not auspost_shipment(i)]
    if unknown or not ids:
        return errors(*(unknown or ['shipments is required']))
    labels = DATA.setdefault('auspost_labels', {})
    request_id = 'LR%06d' % (len(labels) + 1)
    labels[request_id] = ids
    save()
    url = 'http://127.0.0.1:%d/auspost/labels/%s.pdf' % (PORT, request_id)
    return {'labels': [{'request_id': request_id, 'status': 'AVAILABLE', 'url': url, 'shipments': [{'shipment_id': i} for i in ids]}]}


@route('GET', r'/auspost/labels/(\w+)\.pdf')
def auspost_label_pdf(body, request_id):
    lines = []
    for s in map(auspost_shipment, DATA.get('auspost_labels', {}).get(request_id, [])):
        lines += ['Parcel Post %s, reference %s' % (s['shipment_id'], s['shipment_reference']),
                  'From: %s, %s' % (s['from'].get('name'), s['from'].get('suburb')), 'To: %s, %s %s' % (s['to'].get('name'), s['to'].get('suburb'), s['to'].get('postcode'))]
        lines += ['Article %s' % i['tracking_details']['article_id'] for i in s['items']]
    return pdf(*lines) if lines else None


# IDT: the docket images and labels of its consignments; EPICORE: the identity dockets of its orders
def idt_consignment(connote):
    return next((c for c in DATA['idt_consignments'] if c['connote'] == connote), None)


@route('GET', r'/idt/docketimages/(\w+)')
def idt_docket(body, connote):
    c = idt_consignment(connote)
    return c and pdf('IDT docket %s' % connote, 'Order %s' % c['order_no'], 'Sender: %s' % c['sender'], 'Items: %d' % c['items'])


@route('GET', r'/idt/labels/(\w+)')
def idt_label(body, connote):
    c = idt_consignment(connote)
    return c and pdf('IDT label %s' % connote, 'Order %s' % c['order_no'], 'Deliver to: %s' % c['receiver'], 'From: %s' % c['sender'])


@route('GET', r'/epicore/docket/(\w+)')
def epicore_docket(body, order_no):
    o = next((o for o in DATA['epicore_orders'] if o['order_no'] == order_no), None)
    return o and pdf('EPICORE identity docket', 'Order %s' % order_no, 'Recipient: %s' % o['name'], o['id_check'])


class Handler(BaseHTTPRequestHandler):
    def answer(self, method):
        length = int(self.headers.get('Content-Length') or 0)
        raw = self.rfile.read(length).decode('utf-8') if length else ''
        try:
            body = json.loads(raw) if raw.strip() else None
        except ValueError:
            body = raw
        path = self.path.split('?')[0]
        for m, pattern, fn in ROUTES:
            match = pattern.match(path)
            if m == method and match:
                with LOCK:
                    result = fn(body, *match.groups())
                payload, status = (result, 200) if isinstance(result, bytes) else (json.dumps(result).encode(), 200 if result is not None else 404)
                break
        else:
            payload, status = b'{"Message":"No stand-in for this path"}', 404
        self.send_response(status)
        self.send_header('Content-Type', 'application/pdf' if payload[:4] == b'%PDF' else 'application/json')
        self.send_header('Content-Length', str(len(payload)))
        self.end_headers()
        self.wfile.write(payload)

    def do_GET(self):
        self.answer('GET')

    def do_POST(self):
        self.answer('POST')

    def log_message(self, *args):
        pass


ThreadingHTTPServer(('127.0.0.1', PORT), Handler).serve_forever()
