#!/usr/bin/env python3
"""Stand-in for the servers the programs call and that are not part of them: the SelsaNor master, partner
and transaction services, the CellDe transaction service, the VAS API and MCollect. It answers only the paths the code
calls, computes each answer from what it holds, and keeps its data in a JSON file (seeded from data.json).
Also the carriers: the AusPost-style shipping API (shipments with their items' tracking numbers, pickups, tracking).

Usage: stubs.py PORT DATAFILE
"""
import datetime, json, os, re, shutil, sys, threading
from urllib.parse import unquote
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


# AusPost-style carrier: books shipments (a tracking number an item), pickups of shipments, and answers their tracking events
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


@route('POST', r'/auspost/pickups')
def auspost_pickups(body):
    body = body or {}
    ids, date = body.get('shipment_ids') or [], body.get('pickup_date') or ''
    known = {s['shipment_id']: s for s in DATA.get('auspost_shipments', [])}
    problems = ['unknown shipment %s' % i for i in ids if i not in known] + ([] if ids else ['shipment_ids is required'])
    if not re.match(r'^\d{4}-\d{2}-\d{2}$', date):
        problems.append('pickup_date (YYYY-MM-DD) is required')
    elif date < now()[:10]:
        problems.append('pickup_date is in the past')
    if problems:
        return errors(*problems)
    DATA['auspost_pickups'] = DATA.get('auspost_pickups', 0) + 1
    pickup = {'pickup_id': 'PU%06d' % DATA['auspost_pickups'], 'pickup_date': date, 'booked': now(), 'shipment_ids': ids}
    for i in ids:
        known[i]['pickup'] = pickup
    save()
    return {'pickup': pickup}


@route('GET', r'/auspost/track/([^/]+)')
def auspost_track(body, ids):
    results = []
    for tid in unquote(ids).split(','):
        found = [s for s in DATA.get('auspost_shipments', []) for i in s['items'] if i['tracking_details']['article_id'] == tid]
        if not found:
            results.append({'tracking_id': tid, 'errors': [{'code': 'ESB-10001', 'message': 'Invalid tracking ID'}]})
            continue
        s, where = found[0], found[0]['from'].get('suburb')
        events = [{'date': s['shipment_creation_date'], 'location': where, 'description': 'Shipping information received'}]
        if s.get('pickup'):
            events.append({'date': s['pickup']['booked'], 'location': where, 'description': 'Pickup booked for ' + s['pickup']['pickup_date']})
        results.append({'tracking_id': tid, 'status': events[-1]['description'], 'events': events})
    return {'tracking_results': results}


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
                payload, status = json.dumps(result).encode(), 200
                break
        else:
            payload, status = b'{"Message":"No stand-in for this path"}', 404
        self.send_response(status)
        self.send_header('Content-Type', 'application/json')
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
