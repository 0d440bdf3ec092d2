#!/usr/bin/env python3
# Stand-in for the weather server (www.syrorel.go.kr) and the cell location service
# (www.google.com/glm/mmap). It runs as the HTTP proxy that the program's requests go through:
#   python3 stubs/weather_server.py PORT      (binds 127.0.0.1; the program gets
#                                              http_proxy=http://127.0.0.1:PORT)
# The host part of the URL is ignored and requests are routed on the path. Every answer is built
# from the request, the small data set in stubs/server_data/weather.json and the clock. Unknown
# grid points, stations, cities, image names and paths answer 404; an unknown cell answers status 1.
import datetime as dt
import hashlib
import json
import math
import os
import re
import signal
import struct
import sys
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape, quoteattr

HERE = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(HERE, 'server_data', 'weather.json'), encoding='utf-8') as f:
    DATA = json.load(f)
STN, GRID, WEEK = DATA['stations'], DATA['grids'], DATA['weekly']

SKY = [None, ('맑음', 'Clear'), ('구름 조금', 'Partly Cloudy'), ('구름 많음', 'Mostly Cloudy'), ('흐림', 'Cloudy')]
PTY = [None, ('비', 'Rain'), ('비/눈', 'Rain/Snow'), ('눈', 'Snow')]
WD = [('북', 'N'), ('북동', 'NE'), ('동', 'E'), ('남동', 'SE'), ('남', 'S'), ('남서', 'SW'), ('서', 'W'), ('북서', 'NW')]
XML = 'text/xml; charset=UTF-8'
DAY = dt.timedelta(days=1)
HOUR = dt.timedelta(hours=1)


def rnd(*parts):
    """A repeatable number in [0, 1) for the given parts."""
    return int.from_bytes(hashlib.md5('|'.join(map(str, parts)).encode()).digest()[:6], 'big') / 2.0 ** 48


def stamp(t):
    return t.strftime('%Y%m%d%H%M')


def E(tag, value):
    return '<%s>%s</%s>' % (tag, escape(str(value)), tag)


def doc(body):
    return (XML, ('<?xml version="1.0" encoding="UTF-8"?>\n' + body + '\n').encode('utf-8'))


def wx(key, stn, t):
    """Weather at key (a grid point, station or weekly city) for the hour t. Sky and rain follow the
    region of station stn, as does the climate; temperature and wind vary with key."""
    mean, amp = STN[stn][4], STN[stn][5]
    d = t.date()
    blk = (d, t.hour // 6)
    temp = (mean - amp * math.cos(2 * math.pi * (d.timetuple().tm_yday - 16) / 365.25)
            + 6 * (rnd(stn, 'day', d) - 0.5) + 4.5 * math.cos(2 * math.pi * (t.hour - 15) / 24)
            + rnd(key, 'hour', d, t.hour) - 0.5)
    sky = 1 + int(rnd(stn, 'sky', blk) * 4)
    pty = 0
    if sky >= 3 and rnd(stn, 'pty', blk) < 0.3 * (sky - 2):
        pty = 3 if temp < 0 else 2 if temp < 2 else 1
    return {'temp': round(temp, 1), 'sky': sky, 'pty': pty,
            'rn1': round(0.1 + 3 * rnd(stn, 'rn', d, t.hour), 1) if pty else 0.0,
            'ws': round(0.5 + 4 * rnd(key, 'ws', blk) + 1.5 * rnd(key, 'wsh', d, t.hour), 1),
            'wd': int(rnd(key, 'wd', blk) * 8),
            'reh': min(99, int(40 + 8 * sky + (20 if pty else 0) + 10 * rnd(key, 'reh', d, t.hour))),
            'pop': 60 + 10 * int(4 * rnd(key, 'pop', blk)) if pty else (sky - 1) * 10 + 10 * int(2 * rnd(key, 'pop', blk))}


def midnight(d):
    return dt.datetime.combine(d, dt.time())


def minmax(key, stn, d):
    temps = [wx(key, stn, midnight(d) + h * HOUR)['temp'] for h in range(24)]
    return min(temps), max(temps)


def rain_sum(key, stn, start, hours, snow):
    """Rain (or snow when snow is set) in the given hours from start."""
    total = 0.0
    for h in range(hours):
        w = wx(key, stn, start + h * HOUR)
        if w['pty'] and (w['pty'] == 3) == snow:
            total += w['rn1']
    return round(total, 1)


def rain_kor(v):
    for limit, text in ((0.1, '-'), (1, '1mm미만'), (5, '1~4mm'), (10, '5~9mm'), (20, '10~19mm')):
        if v < limit:
            return text
    return '20mm이상'


def wf(w):
    return PTY[w['pty']] if w['pty'] else SKY[w['sky']]


# --- digital forecasts: /wid/queryODAM.jsp, queryVSDFS.jsp, queryNewDFS.jsp ----------------------

def digital(kind, q, now):
    try:
        x, y = int(q['gridx']), int(q['gridy'])
    except (KeyError, ValueError):
        return None
    key = '%d,%d' % (x, y)
    stn = GRID.get(key)
    if stn is None:
        return None
    hr = now.replace(minute=0, second=0, microsecond=0)
    today = hr.date()
    if kind == 'odam':
        tm, slots = hr, [hr]
    elif kind == 'vsdfs':
        tm, slots = hr, [hr + i * HOUR for i in range(1, 5)]
    else:
        # Issued at 02, 05, ..., 23 h (00 h before the first issue of the day, so that tm is always
        # today); three-hour steps up to hour 24 of the day after tomorrow.
        tm = max(hr - ((hr.hour + 1) % 3) * HOUR, midnight(today))
        slots = [s for s in (midnight(today) + h * HOUR for h in range(3, 73, 3)) if s > hr]
    days = {}
    rows = []
    for seq, s in enumerate(slots):
        day, hour = (s.date() - today).days, s.hour
        if kind == 'dfs' and hour == 0:
            day, hour = day - 1, 24
        if day not in days:
            days[day] = minmax(key, stn, today + day * DAY)
        w = wx(key, stn, s)
        half = midnight(today + day * DAY) + (1 if hour <= 12 else 13) * HOUR
        rows.append('<data seq="%d">' % seq + ''.join(E(*p) for p in (
            ('hour', hour), ('day', day), ('temp', w['temp']), ('tmx', days[day][1]), ('tmn', days[day][0]),
            ('sky', w['sky']), ('pty', w['pty']), ('wfKor', wf(w)[0]), ('wfEn', wf(w)[1]), ('pop', w['pop']),
            ('r12', rain_sum(key, stn, half, 12, False)), ('s12', rain_sum(key, stn, half, 12, True)),
            ('ws', w['ws']), ('wd', w['wd']), ('wdKor', WD[w['wd']][0]), ('wdEn', WD[w['wd']][1]),
            ('reh', w['reh']), ('rn1', w['rn1']), ('rn1Kor', rain_kor(w['rn1'])))) + '</data>')
    head = E('tm', stamp(tm)) + E('ts', stamp(now)) + E('x', x) + E('y', y)
    return doc('<wid><header>%s</header><body>%s</body></wid>' % (head, ''.join(rows)))


# --- observations: /repositary/xml/weather/sfc_web_map.xml and sfc_web_now.xml ---------------------

ICON, PTY_ICON, WW = {1: '01', 2: '02', 3: '03', 4: '04'}, {1: '08', 2: '12', 3: '11'}, {1: '61', 2: '68', 3: '71'}


def observations(named, now):
    hr = now.replace(minute=0, second=0, microsecond=0)
    rows = []
    for sid, (ko, en, *_rest) in STN.items():
        w = wx(sid, sid, hr)
        if not named:
            extra = ''
            if w['pty'] in (1, 2):
                extra = ' rn_hr1="%s"' % w['rn1']
            elif w['pty'] == 3:
                extra = ' sd_day="%s"' % rain_sum(sid, sid, midnight(hr.date()), hr.hour + 1, True)
            rows.append('<stn stn_id="%s" icon="%s" desc=%s ta="%s"%s>%s</stn>' % (
                sid, PTY_ICON.get(w['pty']) or ICON[w['sky']], quoteattr(wf(w)[0]), w['temp'], extra, escape(ko)))
        else:
            rows.append('<stn stn_id="%s" stn_ko=%s stn_en=%s ww="%s" ww_ko=%s vs="%s" ca_tot="%d" wd="%s" ws="%s" '
                        'hm="%d" rn_day="%s" ps="%.1f" wh="-"/>' % (
                            sid, quoteattr(ko), quoteattr(en), WW.get(w['pty'], '0'), quoteattr(wf(w)[0]),
                            5 if w['pty'] else 20 - 3 * w['sky'], (0, 3, 6, 9, 10)[w['sky']], WD[w['wd']][1],
                            w['ws'], w['reh'], rain_sum(sid, sid, midnight(hr.date()), hr.hour + 1, False),
                            1022 - 3 * w['sky'] - 4 * w['pty'] + 3 * rnd(sid, 'ps', hr)))
    block = '<observe year="%04d" month="%02d" day="%02d" hour="%02d">%s</observe>' % (
        hr.year, hr.month, hr.day, hr.hour, ''.join(rows))
    root = 'sfc_now' if named else 'sfc_map'
    return doc('<%s>%s</%s>' % (root, block, root))


# --- warnings: /repositary/xml/wrn/wrn_web_str.xml, wrn_web_now.xml and the map image -------------

def warnings(d):
    """Warnings in effect on day d: [(name, level, station ids)]."""
    out = []
    for kind, months, stns in DATA['warnings']:
        if d.month in months and rnd('wrn', kind, d) < 0.35:
            areas = [s for s in stns if rnd('area', kind, d, s) < 0.6] or stns[:1]
            out.append((kind, '경보' if rnd('level', kind, d) < 0.25 else '주의보', areas))
    return out


def announced(now):
    """The latest announcement time (04, 10, 16 or 22 h, else 00 h) at or before now."""
    return midnight(now.date()) + [h for h in (0, 4, 10, 16, 22) if h <= now.hour][-1] * HOUR


def warn_lines(wrns, prefix=''):
    return '\n'.join('o %s%s : %s%s' % (k, lv, prefix, ', '.join(STN[s][0] for s in areas))
                     for k, lv, areas in wrns) or 'o 없음'


def warn_str(now):
    fc = announced(now)
    wrns = warnings(fc.date())
    return doc('<wrn_web_str>%s%s%s</wrn_web_str>' % (
        E('now', 1 if wrns else 0), E('str', warn_lines(wrns)), E('img', 'WRN_%s.png' % stamp(fc))))


def warn_now(now):
    fc = announced(now)
    d = fc.date()
    wrns = warnings(d)
    kinds = set(k for k, _lv, _a in wrns)
    tomorrow = d + DAY
    pre = [w for w in warnings(tomorrow) if w[0] not in kinds]
    seq = (d.day - 1) * 5 + (0, 4, 10, 16, 22).index(fc.hour) + 1
    hot = sorted(((minmax(s, s, d)[1], v[0]) for s, v in STN.items()), reverse=True)
    inf = ['\t(1) 특보 현황 : %s' % (', '.join('%s%s' % (k, lv) for k, lv, _a in wrns) or '없음'),
           '\t(2) 오늘(%d일) 낮 최고기온 : %s' % (d.day, ', '.join('%s %d도' % (n, round(t)) for t, n in hot[:5])),
           '\t(3) 예비특보 : %s' % (', '.join('%s%s' % (k, lv) for k, lv, _a in pre) or '없음')]
    parts = [
        ('wrn-now-tm', [('tm', stamp(now)), ('stn_name', '기상청')]),
        ('wrn-now-ann', [('ann-tm_fc', stamp(fc)),
                         ('ann-str', '기상특보 발표 현황 (%s)\n%s' % (fc.strftime('%Y년 %m월 %d일 %H시'), warn_lines(wrns)))]),
        ('wrn-now-met1', [('met-tm_fc', stamp(fc)), ('met-tm_seq', seq), ('met-tm_ef', stamp(fc)),
                          ('met-str', warn_lines(wrns)), ('met-other', 'o 없음'),
                          ('met-img', 'WRN_%s.png' % stamp(fc))]),
        ('wrn-now-pwn', [('pwn-tm_fc', stamp(fc)), ('pwn-str', warn_lines(pre, '내일(%d일) ' % tomorrow.day)),
                         ('pwn-rem', 'o 없음'), ('pwn-img', '')]),
        ('wrn-now-inf', [('inf-tm_fc', stamp(fc)), ('inf-str', '\n'.join(inf))]),
    ]
    return doc('<wrn_web_now>%s</wrn_web_now>' % ''.join(
        '<%s>%s</%s>' % (tag, ''.join(E(*p) for p in items), tag) for tag, items in parts))


# A rough outline of the southern half of the peninsula (lon, lat) and Jeju as an ellipse.
LAND = [(126.6, 37.75), (126.55, 37.2), (126.15, 36.8), (126.5, 36.4), (126.55, 36.0), (126.65, 35.6),
        (126.3, 35.2), (126.3, 34.7), (126.5, 34.3), (127.0, 34.5), (127.6, 34.7), (128.1, 34.85),
        (128.6, 34.9), (129.0, 35.05), (129.3, 35.3), (129.45, 35.7), (129.55, 36.05), (129.4, 36.5),
        (129.4, 37.0), (129.1, 37.5), (128.6, 38.2), (128.35, 38.6), (127.5, 38.3), (127.0, 38.0)]
W, H = 240, 300
SEA, GROUND, DOT = (170, 200, 230), (236, 232, 214), (60, 60, 60)
COLOUR = {'주의보': (255, 200, 0), '경보': (230, 30, 30)}


def px(lon, lat):
    return (lon - 124.5) * W / 6, (38.8 - lat) * H / 6


def warn_png(d):
    """The warning map of day d, a small RGBA PNG."""
    img = [[SEA] * W for _ in range(H)]
    poly = [px(*p) for p in LAND]
    jx, jy = px(126.55, 33.38)
    for y in range(H):
        c = y + 0.5
        xs = sorted(x0 + (c - y0) * (x1 - x0) / (y1 - y0)
                    for (x0, y0), (x1, y1) in zip(poly, poly[1:] + poly[:1]) if (y0 <= c) != (y1 <= c))
        spans = list(zip(xs[::2], xs[1::2]))
        if abs(c - jy) < 8:
            half = 20 * math.sqrt(1 - ((c - jy) / 8) ** 2)
            spans.append((jx - half, jx + half))
        for a, b in spans:
            for x in range(max(0, int(a)), min(W, int(b) + 1)):
                img[y][x] = GROUND

    def disc(cx, cy, r, colour, blend):
        for y in range(max(0, int(cy - r)), min(H, int(cy + r) + 1)):
            for x in range(max(0, int(cx - r)), min(W, int(cx + r) + 1)):
                if (x - cx) ** 2 + (y - cy) ** 2 <= r * r:
                    old = img[y][x]
                    img[y][x] = tuple((o + n) // 2 for o, n in zip(old, colour)) if blend else colour

    for _kind, level, areas in warnings(d):
        for s in areas:
            disc(*px(STN[s][3], STN[s][2]), 12, COLOUR[level], True)
    for s in STN.values():
        disc(*px(s[3], s[2]), 2, DOT, False)
    raw = b''.join(b'\0' + bytes(v for p in row for v in p + (255,)) for row in img)

    def chunk(kind, body):
        return struct.pack('>I', len(body)) + kind + body + struct.pack('>I', zlib.crc32(kind + body))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', W, H, 8, 6, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw, 9)) + chunk(b'IEND', b''))


def warn_image(name):
    m = re.fullmatch(r'WRN_(\d{12})\.png', name)
    try:
        t = dt.datetime.strptime(m.group(1), '%Y%m%d%H%M')
    except (AttributeError, ValueError):
        return None
    return 'image/png', warn_png(t.date())


# --- weekly forecast: /weather/forecast/mid-term-xml.jsp?stnId= ----------------------------------

def week_wf(w):
    if w['pty'] == 1:
        return '흐리고 비' if w['sky'] == 4 else '구름많고 비'
    if w['pty'] == 2:
        return '비 또는 눈'
    if w['pty'] == 3:
        return '흐리고 눈' if w['sky'] == 4 else '구름많고 눈'
    return ('맑음', '구름조금', '구름많음', '흐림')[w['sky'] - 1]


def week(q, now):
    stn = q.get('stnId')
    cities = [c for c, v in WEEK.items() if stn == '108' or v[0] == stn]
    if not cities:
        return None
    hr = now.replace(minute=0, second=0, microsecond=0)
    tm = midnight(hr.date()) + (18 if hr.hour >= 18 else 6 if hr.hour >= 6 else 0) * HOUR  # 06 and 18 h issues
    locs, lows, highs, rainy = [], [], [], {}
    for c in cities:
        prov, name, clim = WEEK[c][1:]
        rows = []
        for n in range(3, 8):
            d = tm.date() + n * DAY
            lo, hi = minmax(c, clim, d)
            w = wx(c, clim, midnight(d) + 12 * HOUR)
            lows.append(lo)
            highs.append(hi)
            if w['pty']:
                rainy.setdefault(d.day, []).append(name)
            rel = ('높음', '보통', '낮음')[min(2, int((n - 3) / 2 + rnd(c, 'rel', d)))]
            rows.append('<data>%s</data>' % ''.join(E(*p) for p in (
                ('numEf', n), ('tmEf', d.strftime('%Y-%m-%d')), ('wf', week_wf(w)),
                ('tmn', round(lo)), ('tmx', round(hi)), ('reliability', rel))))
        locs.append('<location city="%s" province="%s"><province code="%s">%s</province><city code="%s">%s</city>%s'
                    '</location>' % (c, prov, prov, escape(DATA['provinces'][prov]), c, escape(name), ''.join(rows)))
    rain = ' '.join('%d일은 %s에 비 또는 눈이 오겠습니다.' % (day, ', '.join(names)) for day, names in sorted(rainy.items()))
    text = '○ (강수) %s\n○ (기온) 이번 예보기간 아침 최저기온은 %d~%d도, 낮 최고기온은 %d~%d도가 되겠습니다.' % (
        rain or '예보기간 동안 비 소식이 없겠습니다.', round(min(lows)), round(max(lows)), round(min(highs)), round(max(highs)))
    title = '전국' if stn == '108' else DATA['provinces'][WEEK[cities[0]][1]]
    head = E('title', title + ' 육상 중기예보') + E('tm', stamp(tm)) + E('wf', text)
    return doc('<rss version="2.0"><channel><item><description><header>%s</header><body>%s</body></description>'
               '</item></channel></rss>' % (head, ''.join(locs)))


# --- cell location: POST /glm/mmap ------------------------------------------------------------------

def mmap(body):
    """Reads cell id, LAC, MNC and MCC (big-endian words at 31..46 of the 55-byte request) and answers
    0x0000, 0x1b, then status, latitude and longitude (millionths of a degree) and accuracy, big-endian."""
    if body is None or len(body) < 47:
        return None
    cell, lac, mnc, mcc = struct.unpack('>4I', body[31:47])
    pos = DATA['cells'].get('%d,%d,%d,%d' % (mcc, mnc, lac, cell))
    return 'application/binary', struct.pack('>hBiiii', 0, 27, 0 if pos else 1, *(pos or (0, 0)), 800 if pos else 0)


ROUTES = {
    '/repositary/xml/weather/sfc_web_map.xml': lambda q, now: observations(False, now),
    '/repositary/xml/weather/sfc_web_now.xml': lambda q, now: observations(True, now),
    '/repositary/xml/wrn/wrn_web_str.xml': lambda q, now: warn_str(now),
    '/repositary/xml/wrn/wrn_web_now.xml': lambda q, now: warn_now(now),
    '/wid/queryODAM.jsp': lambda q, now: digital('odam', q, now),
    '/wid/queryVSDFS.jsp': lambda q, now: digital('vsdfs', q, now),
    '/wid/queryNewDFS.jsp': lambda q, now: digital('dfs', q, now),
    '/weather/forecast/mid-term-xml.jsp': week,
}
IMAGES = '/repositary/image/wrn/img/'


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def do_GET(self):
        self.answer(None)

    def do_POST(self):
        self.answer(self.rfile.read(int(self.headers.get('Content-Length') or 0)))

    def answer(self, body):
        url = urlsplit(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        res = None
        if self.command == 'POST':
            res = mmap(body) if url.path == '/glm/mmap' else None
        elif url.path in ROUTES:
            res = ROUTES[url.path](q, dt.datetime.now())
        elif url.path.startswith(IMAGES):
            res = warn_image(url.path[len(IMAGES):])
        code, (ctype, data) = (200, res) if res else (404, ('text/plain', b'not found\n'))
        self.send_response(code)
        self.send_header('Content-Type', ctype)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    server = ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler)
    server.daemon_threads = True
    # SIGINT is set too: a shell script's background jobs start with it ignored.
    for sig in (signal.SIGTERM, signal.SIGINT):
        signal.signal(sig, lambda *_: sys.exit(0))
    sys.stderr.write('weather_server: listening on 127.0.0.1:%d\n' % server.server_address[1])
    try:
        server.serve_forever()
    finally:
        server.server_close()


if __name__ == '__main__':
    main()
