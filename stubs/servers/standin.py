#!/usr/bin/env python3
"""Stand-in for the imagery, places, elevation and licence servers that the program calls by their
internet host names; it does their work on 127.0.0.1.

It is run as the program's HTTP proxy (http_proxy=http://127.0.0.1:PORT), so each request comes with
its full URL and is dispatched on host and path:
  terraserver-usa.com /terraservice2.asmx   SOAP GetAreaFromRect, GetAreaFromPt, GetTileMetaFromTileId,
                                            ConvertLonLatPtToUtmPt, GetPlaceFacts (an empty answer)
  www.terraserver-usa.com /tile.ashx        a 200x200 PNG drawn for tile t, s, x, y, z
  www.places.example .../places.php         places.txt filtered by box or by state and name prefix
  gisdata.usgs.net .../TNM_Elevation_service.asmx   SOAP getElevation, feet from elevation.txt
  www.outdoor-maps.example (a GET with a query or of a non-page path)  licence activation: always refused
Usage: python3 standin.py [PORT]   (else STANDIN_PORT, else 8089)
"""
import math, os, struct, sys, zlib
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
SOAP_ENV = 'http://schemas.xmlsoap.org/soap/envelope/'
TERRA_NS = 'http://terraservice-usa.com/'
ELEV_NS = 'http://gisdata.usgs.gov/XMLWebServices/'
SCALES = {'Scale250mm': 8, 'Scale500mm': 9, 'Scale1m': 10, 'Scale2m': 11, 'Scale4m': 12,
          'Scale8m': 13, 'Scale16m': 14, 'Scale32m': 15, 'Scale64m': 16}
SCALE_NAMES = {v: k for k, v in SCALES.items()}
THEMES = {1: (10, (70, 105, 55)), 2: (11, (232, 222, 186)), 4: (8, (150, 150, 155))}  # finest scale, colour


class Fault(Exception):
    pass


# --- imagery: WGS84 UTM (northern hemisphere) and tiles of 200 pixels of 2^(scale-10) metres ---
def utm(lon, lat, zone):
    a, f, k0 = 6378137.0, 1 / 298.257223563, 0.9996
    e2 = f * (2 - f)
    ep2 = e2 / (1 - e2)
    phi, dlam = math.radians(lat), math.radians(lon - (zone * 6 - 183))
    n = a / math.sqrt(1 - e2 * math.sin(phi) ** 2)
    t, c = math.tan(phi) ** 2, ep2 * math.cos(phi) ** 2
    A = math.cos(phi) * dlam
    m = a * ((1 - e2 / 4 - 3 * e2 ** 2 / 64 - 5 * e2 ** 3 / 256) * phi
             - (3 * e2 / 8 + 3 * e2 ** 2 / 32 + 45 * e2 ** 3 / 1024) * math.sin(2 * phi)
             + (15 * e2 ** 2 / 256 + 45 * e2 ** 3 / 1024) * math.sin(4 * phi)
             - (35 * e2 ** 3 / 3072) * math.sin(6 * phi))
    x = k0 * n * (A + (1 - t + c) * A ** 3 / 6 + (5 - 18 * t + t * t + 72 * c - 58 * ep2) * A ** 5 / 120) + 500000
    y = k0 * (m + n * math.tan(phi) * (A * A / 2 + (5 - t + 9 * c + 4 * c * c) * A ** 4 / 24
                                       + (61 - 58 * t + t * t + 600 * c - 330 * ep2) * A ** 6 / 720))
    return x, y


def zone_of(lon):
    return int((lon + 180) // 6) % 60 + 1


def tile_metres(scale):
    return 200 * 2.0 ** (scale - 10)


def tile_exists(theme, scale, zone, x, y):
    size = tile_metres(scale)
    return (theme in THEMES and THEMES[theme][0] <= scale <= 16 and 1 <= zone <= 60
            and 0 <= x * size < 1000000 and 0 <= y * size < 9330000)


def tile_meta(theme, scale, zone, x, y):
    return ('<Id><Theme>%d</Theme><Scale>%s</Scale><Scene>%d</Scene><X>%d</X><Y>%d</Y></Id>'
            '<TileExists>%s</TileExists>' % (theme, SCALE_NAMES[scale], zone, x, y,
                                             str(tile_exists(theme, scale, zone, x, y)).lower()))


def area(theme, scale, zone, west, east, south, north):
    """AreaBoundingBox of the tiles that cover the UTM extent; corners name their corner tile."""
    size = tile_metres(scale)
    wx, ex = int(math.floor(west / size)), int(math.floor(east / size))
    sy, ny = int(math.floor(south / size)), int(math.floor(north / size))
    corners = [('NorthWest', wx, ny), ('NorthEast', ex, ny), ('SouthWest', wx, sy), ('SouthEast', ex, sy),
               ('Center', (wx + ex) // 2, (sy + ny) // 2)]
    return ''.join('<%s><TileMeta>%s</TileMeta></%s>' % (n, tile_meta(theme, scale, zone, x, y), n)
                   for n, x, y in corners)


def pt(el):
    return float(el.find('{%s}Lon' % TERRA_NS).text), float(el.find('{%s}Lat' % TERRA_NS).text)


def terraservice(op, args):
    def scale_arg(name):
        s = args[name].text.strip()
        if s not in SCALES:
            raise Fault('unknown scale ' + s)
        return SCALES[s]

    if op == 'GetAreaFromRect':
        (w, n), (e, s) = pt(args['upperLeft']), pt(args['lowerRight'])
        zone = zone_of((w + e) / 2)
        xs, ys = zip(*[utm(lon, lat, zone) for lon in (w, e) for lat in (n, s)])
        return area(int(args['theme'].text), scale_arg('scale'), zone, min(xs), max(xs), min(ys), max(ys))
    if op == 'GetAreaFromPt':
        lon, lat = pt(args['center'])
        scale, zone = scale_arg('scale'), zone_of(lon)
        x, y = utm(lon, lat, zone)
        hw = int(args['displayPixWidth'].text) * 2.0 ** (scale - 10) / 2
        hh = int(args['displayPixHeight'].text) * 2.0 ** (scale - 10) / 2
        return area(int(args['theme'].text), scale, zone, x - hw, x + hw, y - hh, y + hh)
    if op == 'GetTileMetaFromTileId':
        tid = {child.tag.split('}')[1]: child.text.strip() for child in args['id']}
        if tid['Scale'] not in SCALES:
            raise Fault('unknown scale ' + tid['Scale'])
        return tile_meta(int(tid['Theme']), SCALES[tid['Scale']], int(tid['Scene']), int(tid['X']), int(tid['Y']))
    if op == 'ConvertLonLatPtToUtmPt':
        lon, lat = pt(args['point'])
        return '<Zone>%d</Zone><X>%r</X><Y>%r</Y>' % ((zone_of(lon),) + utm(lon, lat, zone_of(lon)))
    if op == 'GetPlaceFacts':
        return ''  # no facts of any place
    raise Fault('operation not served: ' + op)


# --- tile images: a palette PNG with the theme colour, a 50-pixel grid and the tile's numbers ---
DIGITS = {'0': '75557', '1': '26227', '2': '71747', '3': '71717', '4': '55711',
          '5': '74717', '6': '74757', '7': '71111', '8': '75757', '9': '75717', ' ': '00000'}


def png(width, height, palette, pixels):
    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data))
    raw = b''.join(b'\0' + bytes(pixels[r * width:(r + 1) * width]) for r in range(height))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', width, height, 8, 3, 0, 0, 0))
            + chunk(b'PLTE', b''.join(bytes(c) for c in palette))
            + chunk(b'IDAT', zlib.compress(raw, 9)) + chunk(b'IEND', b''))


def tile_image(t, s, x, y, z):
    base = THEMES[t][1]
    shade = ((x * 7 + y * 13 + z) % 5 - 2) * 8
    bg = tuple(max(0, min(255, v + shade)) for v in base)
    grid = tuple(v * 2 // 3 for v in bg)
    ink = (255, 255, 255) if sum(bg) < 384 else (0, 0, 0)
    px = bytearray(200 * 200)
    for i in range(200):
        for j in range(0, 200, 50):
            px[i * 200 + j] = 1
            px[j * 200 + i] = 1
    for line, text in enumerate(('%d %d' % (x, y), '%d %d %d' % (t, s, z))):
        for k, ch in enumerate(text):
            for r, bits in enumerate(DIGITS[ch]):
                for c in range(3):
                    if int(bits, 16) & (4 >> c):
                        for dy in range(3):
                            for dx in range(3):
                                px[(8 + line * 22 + r * 3 + dy) * 200 + 8 + k * 12 + c * 3 + dx] = 2
    return png(200, 200, [bg, grid, ink], px)


# --- places: places.txt (header line, then one pipe-separated line a place) ---
def places(query):
    with open(os.path.join(HERE, 'places.txt'), encoding='utf-8') as f:
        lines = [l.rstrip('\n') for l in f if l.strip() and not l.startswith('#')]
    header, rows = lines[0], [dict(zip(lines[0].split('|'), l.split('|'))) for l in lines[1:]]
    arg = lambda k: query.get(k, [''])[0]
    num = lambda k: float(arg(k).replace(',', '.'))
    if arg('query') == 'box':
        keep = [r for r in rows if num('minlon') <= float(r['X1']) <= num('maxlon')
                and num('minlat') <= float(r['Y1']) <= num('maxlat')]
    elif arg('query') == 'find':
        keep = [r for r in rows if r['State'].lower() == arg('state').lower()
                and r['NM'].lower().startswith(arg('name').lower())]
    else:
        return None
    names = header.split('|')
    return '\n'.join([header] + ['|'.join(r[n] for n in names) for r in keep]) + '\n'


# --- elevation: bilinear in elevation.txt (feet) ---
def elevation(lon, lat):
    with open(os.path.join(HERE, 'elevation.txt')) as f:
        lines = [l.split() for l in f if l.strip() and not l.startswith('#')]
    lat0, lon0, step, rows, cols = [float(v) for v in lines[0]]
    grid = [[float(v) for v in l] for l in lines[1:]]
    r, c = (lat0 - lat) / step, (lon - lon0) / step
    if not (0 <= r <= rows - 1 and 0 <= c <= cols - 1):
        raise Fault('No elevation data at this point')
    r0, c0 = min(int(r), int(rows) - 2), min(int(c), int(cols) - 2)
    fr, fc = r - r0, c - c0
    top = grid[r0][c0] * (1 - fc) + grid[r0][c0 + 1] * fc
    bottom = grid[r0 + 1][c0] * (1 - fc) + grid[r0 + 1][c0 + 1] * fc
    return top * (1 - fr) + bottom * fr


def elevation_service(op, args):
    if op != 'getElevation':
        raise Fault('operation not served: ' + op)
    feet = elevation(float(args['X_Value'].text.replace(',', '.')), float(args['Y_Value'].text.replace(',', '.')))
    return '%.1f' % feet


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def target(self):
        url = urlsplit(self.path if '://' in self.path else 'http://' + self.headers.get('Host', '') + self.path)
        host = (url.hostname or '').lower()
        return host[4:] if host.startswith('www.') else host, url.path.lower(), parse_qs(url.query)

    def reply(self, status, ctype, body):
        if isinstance(body, str):
            body = body.encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', ctype)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        host, path, query = self.target()
        try:
            if host == 'terraserver-usa.com' and path == '/tile.ashx':
                t, s, x, y, z = (int(query.get(k, ['-1'])[0]) for k in 'tsxyz')
                if tile_exists(t, s, z, x, y):
                    return self.reply(200, 'image/png', tile_image(t, s, x, y, z))
            elif host == 'places.example' and path == '/software/placefinder/places.php':
                text = places(query)
                if text is not None:
                    return self.reply(200, 'text/plain; charset=utf-8', text)
            elif host == 'outdoor-maps.example' and (query or path != '/' and not path.endswith(('.htm', '.html'))):
                return self.reply(200, 'text/plain', 'F:Activation code not recognised for this device')
        except ValueError as e:
            return self.reply(400, 'text/plain', 'Bad request: %s' % e)
        self.reply(404, 'text/plain', 'Not found')

    def do_POST(self):
        host, path, _ = self.target()
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        services = {('terraserver-usa.com', '/terraservice2.asmx'): (TERRA_NS, terraservice),
                    ('gisdata.usgs.net', '/xmlwebservices/tnm_elevation_service.asmx'): (ELEV_NS, elevation_service)}
        if (host, path) not in services:
            return self.reply(404, 'text/plain', 'Not found')
        ns, service = services[(host, path)]
        try:
            call = ET.fromstring(body).find('{%s}Body' % SOAP_ENV)[0]
            op = call.tag.split('}')[1]
            result = service(op, {child.tag.split('}')[1]: child for child in call})
            self.reply(200, 'text/xml; charset=utf-8', envelope(
                '<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse>' % (op, ns, op, result, op, op)))
        except Exception as e:
            kind = 'Client' if isinstance(e, (Fault, KeyError, ValueError, TypeError, ET.ParseError)) else 'Server'
            self.reply(500, 'text/xml; charset=utf-8', envelope(
                '<soap:Fault><faultcode>soap:%s</faultcode><faultstring>%s</faultstring><detail/></soap:Fault>'
                % (kind, escape(str(e) or type(e).__name__))))

    def log_message(self, fmt, *args):
        sys.stderr.write('standin: %s\n' % (fmt % args))


def envelope(body):
    return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s</soap:Body>'
            '</soap:Envelope>' % (SOAP_ENV, body))


if __name__ == '__main__':
    port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get('STANDIN_PORT', 8089))
    ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()
