#!/usr/bin/env python3
"""Stand-in for a GPS receiver on a serial port, written for the program's GPS tab.

Makes a pseudo-terminal, links its device file to the path given as the first argument, and
writes NMEA 0183 sentences (GGA, RMC, GSA, GSV, with computed checksums) once a second for a
position that moves at --speed along the points given as lat,lon (decimal degrees), from the last
point back to the first. One point keeps the position still.

    python3 stubs/gps/gpsstandin.py /tmp/gps0 45.3730,-121.6960 45.3800,-121.6900
"""
import argparse, datetime, math, os, select, signal, sys, time, tty

EARTH_M = 6371008.8
# PRN, elevation, azimuth, signal-to-noise; the first six are used in the fix.
SATELLITES = [(2, 71, 40, 44), (5, 52, 130, 41), (12, 38, 220, 39), (15, 27, 305, 36),
              (21, 18, 95, 33), (25, 44, 175, 40), (29, 9, 260, 21)]


def checksum(body):
    c = 0
    for ch in body.encode('ascii'):
        c ^= ch
    return '$%s*%02X\r\n' % (body, c)


def nmea_angle(value, width):
    a = abs(value)
    deg = int(a)
    return '%0*d%07.4f' % (width, deg, (a - deg) * 60.0)


def bearing(p, q):
    la1, lo1, la2, lo2 = map(math.radians, (p[0], p[1], q[0], q[1]))
    y = math.sin(lo2 - lo1) * math.cos(la2)
    x = math.cos(la1) * math.sin(la2) - math.sin(la1) * math.cos(la2) * math.cos(lo2 - lo1)
    return (math.degrees(math.atan2(y, x)) + 360.0) % 360.0


def distance(p, q):
    la1, lo1, la2, lo2 = map(math.radians, (p[0], p[1], q[0], q[1]))
    h = math.sin((la2 - la1) / 2) ** 2 + math.cos(la1) * math.cos(la2) * math.sin((lo2 - lo1) / 2) ** 2
    return 2 * EARTH_M * math.asin(math.sqrt(h))


def route_position(points, travelled):
    """Position and course after travelled metres along the closed route."""
    legs = [(points[i], points[(i + 1) % len(points)]) for i in range(len(points))]
    total = sum(distance(p, q) for p, q in legs)
    if total == 0:
        return points[0], 0.0
    travelled %= total
    for p, q in legs:
        d = distance(p, q)
        if travelled <= d and d > 0:
            f = travelled / d
            return (p[0] + (q[0] - p[0]) * f, p[1] + (q[1] - p[1]) * f), bearing(p, q)
        travelled -= d
    return points[0], bearing(points[0], points[1 % len(points)])


def sentences(pos, course, knots, altitude, now):
    hms = now.strftime('%H%M%S') + '.00'
    lat = '%s,%s' % (nmea_angle(pos[0], 2), 'N' if pos[0] >= 0 else 'S')
    lon = '%s,%s' % (nmea_angle(pos[1], 3), 'E' if pos[1] >= 0 else 'W')
    used = [s[0] for s in SATELLITES[:6]]
    out = [
        'GPGGA,%s,%s,%s,1,%02d,1.2,%.1f,M,-19.6,M,,' % (hms, lat, lon, len(used), altitude),
        'GPRMC,%s,A,%s,%s,%.1f,%.1f,%s,15.2,E' % (hms, lat, lon, knots, course, now.strftime('%d%m%y')),
        'GPGSA,A,3,%s,2.1,1.2,1.8' % ','.join(['%02d' % n for n in used] + [''] * (12 - len(used))),
    ]
    groups = [SATELLITES[i:i + 4] for i in range(0, len(SATELLITES), 4)]
    for i, group in enumerate(groups):
        fields = ','.join('%02d,%02d,%03d,%02d' % s for s in group)
        out.append('GPGSV,%d,%d,%02d,%s' % (len(groups), i + 1, len(SATELLITES), fields))
    return ''.join(checksum(s) for s in out)


def point(text):
    lat, lon = (float(v) for v in text.split(','))
    return lat, lon


def main():
    ap = argparse.ArgumentParser(description=__doc__.split('\n\n')[0])
    ap.add_argument('link', help='path to link to the pseudo-terminal, e.g. /tmp/gps0')
    ap.add_argument('points', nargs='+', type=point, help='lat,lon in decimal degrees')
    ap.add_argument('--speed', type=float, default=20.0, help='km/h along the points (default 20)')
    ap.add_argument('--altitude', type=float, default=1200.0, help='metres (default 1200)')
    args = ap.parse_args()

    master, slave = os.openpty()
    tty.setraw(slave)  # kept by the pseudo-terminal after the slave side is closed
    device = os.ttyname(slave)
    os.close(slave)
    os.set_blocking(master, False)
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(device, args.link)

    def stop(*_):
        if os.path.islink(args.link):
            os.remove(args.link)
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    print('%s -> %s' % (args.link, device), flush=True)
    poll = select.poll()
    poll.register(master, select.POLLOUT)

    start = time.monotonic()
    speed = args.speed / 3.6 if len(args.points) > 1 else 0.0
    while True:
        pos, course = route_position(args.points, speed * (time.monotonic() - start))
        now = datetime.datetime.now(datetime.timezone.utc)
        data = sentences(pos, course, speed * 3600 / 1852.0, args.altitude, now).encode('ascii')
        # Writes only while a reader has the device open (no hang-up), so none gets stale data;
        # a reader that does not read loses sentences instead of blocking the stand-in.
        if not any(event & select.POLLHUP for _, event in poll.poll(0)):
            try:
                os.write(master, data)
            except BlockingIOError:
                pass
        time.sleep(1.0 - (time.monotonic() - start) % 1.0)


if __name__ == '__main__':
    main()
