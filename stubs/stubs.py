#!/usr/bin/env python3
"""Stand-in for the servers the programs call and that are not part of them: the SelsaNor master, partner
and transaction services, the CellDe transaction service, the VAS API and MCollect. It answers only the paths the code
calls, computes each answer from what it holds, and keeps its data in a JSON file (seeded from data.json).

Usage: stubs.py PORT DATAFILE
"""
import json, os, re, shutil, sys, threading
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


# VAS API: the SKUs of the warehouse it holds
@route('GET', r'/vas/api/getWarehouseSKUList')
def vas_warehouse_skus(body):
    skus = DATA['warehouse_skus']
    return {'IsSuccess': True, 'Code': '200', 'Message': '%d SKUs' % len(skus), 'Data': skus}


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
