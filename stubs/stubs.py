#!/usr/bin/env python3
"""Stand-in for the servers the programs call and that are not part of them: the SelsaNor master, partner
and transaction services, the CellDe transaction service (Warehouse_x dashboard figures), the VAS API and MCollect. It answers only the paths the code
calls, computes each answer from what it holds, and keeps its data in a JSON file (seeded from data.json).

Also the carriers: the AusPost-style shipping API (shipments with their items' tracking numbers, pickups, tracking,
labels and their PDFs), IDT's docket images and labels of its consignments, and EPICORE's identity dockets, as PDFs.

Usage: stubs.py PORT DATAFILE
"""
import datetime, json, os, re, shutil, sys, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote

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


# Warehouse X Lite dashboard (partner service): enterprise clients, their back-office users, licences, logos,
# inspection types and the user ids behind the volume consumed; answers in the ResponseMessage1 envelope
def reply(ok, message, data=None):
    return {'IsSuccess': ok, 'Message': message, 'Data': data, 'Error': None}


def next_id(rows, key):
    return max([r[key] for r in rows] + [0]) + 1


def lite_client(client_id):
    return next((c for c in DATA['lite_clients'] if c['EnterPriseClientID'] == client_id), None)


def lite_user_view(u):
    return {k: v for k, v in u.items() if k != 'Password'}


def lite_consumption(c):
    ids = [str(u['UserID']) for u in DATA['lite_users'] if u['EnterPriseClientID'] == c['EnterPriseClientID']]
    total = sum(l['TotalVolume'] for l in DATA['lite_licences'] if l['EnterPriseClientID'] == c['EnterPriseClientID'])
    return {'EnterPriseClientID': c['EnterPriseClientID'], 'EnterPriseClientName': c['EnterPriseClientName'],
            'TotalVolume': total, 'UserIds': ','.join(ids), 'VolumeConsumed': 0}


@route('POST', r'/partner/api/getEnterpriseClientData')
def lite_client_data(body):
    rows = [c for c in DATA['lite_clients'] if body.get('EnterPriseClientID') in (0, None, c['EnterPriseClientID'])]
    return reply(True, 'Success', rows) if rows else reply(False, 'No Record found', [])


# the rows of the clients that already hold the name or mail address, as JSON text; none means the client was created
@route('POST', r'/partner/api/createEnterpriseClient')
def lite_create_client(body):
    name, mail, login = body.get('EnterPriseClientName'), body.get('EmailAddress'), body.get('Username')
    if not (name and mail and login and body.get('Password')):
        return reply(False, 'Client name, e-mail address, user name and password are required')
    same = [c for c in DATA['lite_clients']
            if c['EnterPriseClientName'].lower() == name.lower() or c['EmailAddress'].lower() == mail.lower()]
    if same:
        return reply(True, 'Enterprise client already exists', json.dumps(same))
    if any(u['UserName'].lower() == login.lower() for u in DATA['lite_users']):
        return reply(False, 'User name already taken')
    client = {'EnterPriseClientID': next_id(DATA['lite_clients'], 'EnterPriseClientID'), 'EnterPriseClientName': name,
              'EmailAddress': mail}
    DATA['lite_clients'].append(client)
    DATA['lite_users'].append({'UserID': next_id(DATA['lite_users'], 'UserID'), 'EnterPriseClientID': client['EnterPriseClientID'],
                               'FirstName': name, 'LastName': '', 'EmailAddress': mail, 'UserName': login, 'Password': body['Password']})
    save()
    return reply(True, 'Enterprise client %d created' % client['EnterPriseClientID'], '[]')


@route('POST', r'/partner/api/updateEnterpriseClient')
def lite_update_client(body):
    client = lite_client(body.get('EnterPriseClientID'))
    if client is None:
        return reply(False, 'No Record found')
    for key in ('EnterPriseClientName', 'EmailAddress'):
        if body.get(key):
            client[key] = body[key]
    save()
    return reply(True, 'Enterprise client updated', [client])


@route('GET', r'/partner/api/GetAll_Users/(-?\d+)')
def lite_users(body, client_id):
    if lite_client(int(client_id)) is None:
        return reply(False, 'No Record found')
    return reply(True, 'Success', [lite_user_view(u) for u in DATA['lite_users'] if u['EnterPriseClientID'] == int(client_id)])


@route('POST', r'/partner/api/AddUpdate_Users')
def lite_add_update_user(body):
    users, login = DATA['lite_users'], body.get('UserName') or ''
    user = next((u for u in users if u['UserID'] == body.get('UserID')), None)
    if body.get('UserID') and user is None:
        return reply(False, 'No user %s' % body['UserID'])
    if any(u['UserName'].lower() == login.lower() and u is not user for u in users):
        return reply(False, 'User name already taken')
    if user is not None:
        user.update({k: body[k] for k in ('FirstName', 'LastName', 'EmailAddress', 'UserName') if body.get(k)})
        save()
        return reply(True, 'Success', 'User %d updated' % user['UserID'])
    if lite_client(body.get('EnterPriseClientID')) is None or not (login and body.get('Password')):
        return reply(False, 'An existing enterprise client, a user name and a password are required')
    user = {k: body.get(k) for k in ('EnterPriseClientID', 'FirstName', 'LastName', 'EmailAddress', 'UserName', 'Password')}
    user['UserID'] = next_id(users, 'UserID')
    users.append(user)
    save()
    return reply(True, 'Success', 'User %d added' % user['UserID'])


@route('POST', r'/partner/api/update-user-password')
def lite_user_password(body):
    user = next((u for u in DATA['lite_users'] if u['UserName'].lower() == (body.get('UserName') or '').lower()), None)
    if user is None or user['Password'] != body.get('Password'):
        return reply(False, 'Wrong user name or password')
    if not body.get('NewPassword'):
        return reply(False, 'The new password is empty')
    user['Password'] = body['NewPassword']
    save()
    return reply(True, 'Password updated')


@route('GET', r'/partner/api/GetEnterpriseClientLicence/(-?\d+)')
def lite_licences(body, client_id):
    if lite_client(int(client_id)) is None:
        return reply(False, 'No Record found')
    types = {t['LicenceTypeID']: t['LicenceType'] for t in DATA['lite_licence_types']}
    categories = {c['LicenceCategoryID']: c['LicenceCategory'] for c in DATA['lite_licence_categories']}
    return reply(True, 'Success', [dict(l, LicenceType=types.get(l['LicenceTypeID']), LicenceCategory=categories.get(l['LicenceCategoryID']))
                                   for l in DATA['lite_licences'] if l['EnterPriseClientID'] == int(client_id)])


@route('POST', r'/partner/api/CreateUpdateEnterPriseClientLicence')
def lite_save_licence(body):
    keys = ('EnterPriseClientID', 'LicenceTypeID', 'LicenceCategoryID', 'TotalVolume', 'StartDate', 'EndDate')
    licence = next((l for l in DATA['lite_licences'] if l['LicenceID'] == body.get('LicenceID')), None)
    if body.get('LicenceID') and licence is None:
        return reply(False, 'No licence %s' % body['LicenceID'])
    if (lite_client(body.get('EnterPriseClientID')) is None
            or body.get('LicenceTypeID') not in [t['LicenceTypeID'] for t in DATA['lite_licence_types']]
            or body.get('LicenceCategoryID') not in [c['LicenceCategoryID'] for c in DATA['lite_licence_categories']]
            or (body.get('TotalVolume') or 0) <= 0):
        return reply(False, 'A licence needs an existing client, licence type and category and a volume above 0')
    if licence is None:
        licence = {'LicenceID': next_id(DATA['lite_licences'], 'LicenceID')}
        DATA['lite_licences'].append(licence)
    licence.update({k: body.get(k) for k in keys})
    save()
    return reply(True, 'Licence %d saved' % licence['LicenceID'], licence)


@route('GET', r'/partner/api/GetEnterPriseClientLicenceType')
def lite_licence_types(body):
    return reply(True, 'Success', DATA['lite_licence_types'])


@route('GET', r'/partner/api/GetEnterPriseClientLicenceCategory')
def lite_licence_categories(body):
    return reply(True, 'Success', DATA['lite_licence_categories'])


@route('GET', r'/partner/api/GetEnterpriseClientLogo')
def lite_logos(body):
    return reply(True, 'Success', [dict(l, EnterPriseClientName=lite_client(l['EnterPriseClientID'])['EnterPriseClientName'])
                                   for l in DATA['lite_logos']])


@route('POST', r'/partner/api/CreateEnterPriseClientLogo')
def lite_save_logo(body):
    if lite_client(body.get('EnterPriseClientID')) is None or not body.get('LogoImage'):
        return reply(False, 'A logo needs an existing client and an image')
    DATA['lite_logos'] = [l for l in DATA['lite_logos'] if l['EnterPriseClientID'] != body['EnterPriseClientID']]
    DATA['lite_logos'].append({k: body.get(k) for k in ('EnterPriseClientID', 'LogoName', 'LogoImage')})
    save()
    return reply(True, 'Logo saved')


@route('GET', r'/partner/api/GETEnterPriseClientInspectionType')
def lite_inspection_types(body):
    return reply(True, 'Success', DATA['lite_inspection_types'])


# the user ids of a client with users (none: an empty list), and of every client for the report
@route('POST', r'/partner/api/GetEnterpriseClientUserDetails')
def lite_client_user_ids(body):
    client = lite_client(body.get('EnterPriseClientID'))
    row = lite_consumption(client) if client else None
    return [row] if row and row['UserIds'] else []


@route('POST', r'/partner/api/GetEnterpriseVolumeConsumeReport')
def lite_consumption_report(body):
    return [lite_consumption(c) for c in DATA['lite_clients'] if body.get('EnterPriseClientID') in (0, None, c['EnterPriseClientID'])]


# Transaction service: the volume consumed is the number of inspections the given users made
@route('POST', r'/transaction/api/GetEnterpriseClientVolumeConsumeStatus')
def lite_volume_consumed(body):
    ids = {int(i) for i in (body.get('UserIds') or '').split(',') if i.strip()}
    return dict(body, VolumeConsumed=sum(1 for t in DATA['lite_inspections'] if t['UserID'] in ids))


# Firmware releases of the subscriber products and their download paths (partner service)
def firmware(firmware_id):
    return next((f for f in DATA['firmware_info'] if f['FirmwareInfoID'] == firmware_id), None)


def firmware_path(firmware_id):
    return next((p['FirmwarePath'] for p in DATA['firmware_paths'] if p['FirmwareInfoID'] == firmware_id), None)


@route('POST', r'/partner/api/InsertFirmwareInfo')
def firmware_insert(body):
    product, version = body.get('SubscriberProductID') or 0, body.get('FirmwareVersion')
    if product <= 0 or not version:
        return reply(False, 'A subscriber product and a firmware version are required')
    if any(f['SubscriberProductID'] == product and f['FirmwareVersion'] == version for f in DATA['firmware_info']):
        return reply(False, 'Firmware version %s of product %d already recorded' % (version, product))
    row = {k: body.get(k) for k in ('SubscriberProductID', 'FirmwareName', 'FirmwareVersion', 'ReleaseNotes')}
    row['FirmwareInfoID'] = next_id(DATA['firmware_info'], 'FirmwareInfoID')
    DATA['firmware_info'].append(row)
    save()
    return reply(True, 'Firmware information inserted', row)


@route('POST', r'/partner/api/DeleteFirmwareInfo')
def firmware_delete(body):
    row = firmware(body.get('FirmwareInfoID'))
    if row is None:
        return reply(False, 'No firmware %s' % body.get('FirmwareInfoID'))
    DATA['firmware_info'].remove(row)
    DATA['firmware_paths'] = [p for p in DATA['firmware_paths'] if p['FirmwareInfoID'] != row['FirmwareInfoID']]
    save()
    return reply(True, 'Firmware information deleted')


@route('POST', r'/partner/api/GetFirmwareInfo')
def firmware_list(body):
    return reply(True, 'Success', [f for f in DATA['firmware_info'] if f['SubscriberProductID'] == body.get('SubscriberProductID')])


@route('POST', r'/partner/api/AddUpdateFirmwarePath')
def firmware_save_path(body):
    row = firmware(body.get('FirmwareInfoID'))
    if row is None or not body.get('FirmwarePath'):
        return reply(False, 'A path needs an existing firmware and the path')
    path = next((p for p in DATA['firmware_paths'] if p['FirmwareInfoID'] == row['FirmwareInfoID']), None)
    if path is None:
        path = {'FirmwarePathID': next_id(DATA['firmware_paths'], 'FirmwarePathID'), 'FirmwareInfoID': row['FirmwareInfoID']}
        DATA['firmware_paths'].append(path)
    path.update(SubscriberProductID=row['SubscriberProductID'], FirmwarePath=body['FirmwarePath'])
    save()
    return reply(True, 'Firmware path saved', path)


# the device app gets the path of the product's latest firmware that has one; the dashboard lists every release
@route('GET', r'/partner/api/GetFirmWareDownloadPath/(-?\d+)')
def firmware_download_path(body, product):
    rows = [dict(f, FirmwarePath=firmware_path(f['FirmwareInfoID'])) for f in DATA['firmware_info'] if f['SubscriberProductID'] == int(product)]
    rows = [f for f in rows if f['FirmwarePath']]
    return reply(True, 'Success', rows[-1]) if rows else reply(False, 'No firmware download path for product %s' % product)


@route('GET', r'/partner/api/WarehouseGetFirmWareDownloadPathDashboard/(-?\d+)')
def firmware_dashboard_paths(body, product):
    return reply(True, 'Success', [dict(f, FirmwarePath=firmware_path(f['FirmwareInfoID']))
                                   for f in DATA['firmware_info'] if f['SubscriberProductID'] == int(product)])


# SelsaNor transaction service: keeps the leads of devices a partner cannot trade; one IMEI is kept once
@route('POST', r'/transaction/api/InsertNonTradeAbleLeadDevice')
def insert_non_tradeable_lead(body):
    lead = body if isinstance(body, dict) else {}
    if not lead.get('IMEI') or not lead.get('EmailAddress'):
        return {'IsSuccess': False, 'Message': 'IMEI and EmailAddress are required', 'Data': None, 'Error': 'Invalid lead'}
    leads = DATA.setdefault('nontradeable_leads', [])
    if any(l['IMEI'] == lead['IMEI'] for l in leads):
        return {'IsSuccess': False, 'Message': 'A lead for the IMEI is kept already', 'Data': None, 'Error': 'Duplicate lead'}
    lead = dict(lead, LeadID=len(leads) + 1)
    leads.append(lead)
    save()
    return {'IsSuccess': True, 'Message': 'Lead saved', 'Data': lead, 'Error': None}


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


# AusPost-style carrier: books shipments (a tracking number an item) and pickups of shipments, answers their tracking
# events and makes their labels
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


# VAS API: the SKUs of the warehouse it holds
@route('GET', r'/vas/api/getWarehouseSKUList')
def vas_warehouse_skus(body):
    skus = DATA['warehouse_skus']
    return {'IsSuccess': True, 'Code': '200', 'Message': '%d SKUs' % len(skus), 'Data': skus}


# Warehouse_x devices the apps disconnected from (SelsaNor transaction service keeps them); the CellDe transaction
# service's dashboard figures are computed from the same list: a warehouse's and subscriber product's devices, of the
# user VendorId alone unless RoleID is 1 (admin)
def wx_day(t):
    return datetime.date.fromisoformat(t['DisconnectDate'][:10])


def wx_devices(body):
    return [t for t in DATA['wx_transactions'] if t['WarehouseID'] == body.get('WarehouseID')
            and body.get('SubscriberProductID') in (0, None, t['SubscriberProductID'])
            and (body.get('RoleID') == 1 or t['UserID'] == body.get('VendorId'))]


def wx_counts(rows):
    today = datetime.datetime.utcnow().date()
    return {'Today': sum(1 for t in rows if wx_day(t) == today),
            'Week': sum(1 for t in rows if today - datetime.timedelta(days=today.weekday()) <= wx_day(t) <= today),
            'Month': sum(1 for t in rows if wx_day(t).replace(day=1) == today.replace(day=1))}


@route('POST', r'/cellde/api/dashboard')
def wx_dashboard(body):
    rows = wx_devices(body or {})
    return reply(True, 'Success', dict(wx_counts(rows), TotalDevices=len(rows), Users=len({t['UserID'] for t in rows})))


@route('POST', r'/cellde/api/dashboard-linechart')
def wx_dashboard_linechart(body):
    rows, today = wx_devices(body or {}), datetime.datetime.utcnow().date()
    days = [today - datetime.timedelta(days=n) for n in range(6, -1, -1)]
    return reply(True, 'Success', [{'Date': d.isoformat(), 'Devices': sum(1 for t in rows if wx_day(t) == d)} for d in days])


# the latest ten devices of the users the gateway sends in info
@route('POST', r'/cellde/api/dashboard-recentActivity')
def wx_dashboard_recent(body):
    body = body or {}
    ids = {u.get('UserID') for u in body.get('info') or []}
    rows = [t for t in DATA['wx_transactions'] if t['UserID'] in ids and t['WarehouseID'] == body.get('WarehouseID')
            and body.get('SubscriberProductID') in (0, None, t['SubscriberProductID'])]
    rows = sorted(rows, key=lambda t: (t['DisconnectDate'], t['TransactionID']), reverse=True)[:10]
    return reply(True, '%d recent devices' % len(rows), rows)


@route('POST', r'/transaction/api/warehouseGetTodayWeekMonthData/')
def wx_today_week_month(body):
    body = body or {}
    return reply(True, 'Success', wx_counts(wx_devices(dict(body, VendorId=body.get('UserID'), RoleID=0))))


@route('POST', r'/transaction/api/InsertLastDisconnectDevice')
def wx_last_disconnect(body):
    body = body or {}
    if not body.get('UserID') or not body.get('UDI'):
        return reply(False, 'UserID and UDI are required')
    row = {k: body.get(k) for k in ('UserID', 'WarehouseID', 'SubscriberProductID', 'UDI', 'IMEI')}
    row.update(TransactionID=next_id(DATA['wx_transactions'], 'TransactionID'), DisconnectDate=datetime.datetime.utcnow().isoformat(timespec='seconds'))
    DATA['wx_transactions'].append(row)
    save()
    return reply(True, 'Last disconnected device saved', row)


# AusPost-style carrier: the labels of its shipments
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
