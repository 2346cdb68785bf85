#!/usr/bin/env python3
# Writes the editor's language dictionary (src/garneLix/HyRes/zh-CN.xaml) with every key that the code passes to RF.T:
# each RF.T(...) argument made of string literals, string constants and string-blob reads (kgbOBx7BanbFa22Hp9 offsets),
# joined by + or chosen by ?: . Text: rfkeys-text.json where a key is not its own text, else the key itself.
# Usage: python3 003_garneLix/tools/rfkeys.py .   (from the repository root; prints the arguments it cannot read)
import os, re, sys, json
root = sys.argv[1]
src = os.path.join(root, '003_garneLix/src')
LIT = r'@?"(?:[^"\\]|\\.|"")*"'
def val(l):
    if l.startswith('@'): return l[2:-1].replace('""', '"')
    return json.loads(l.replace("\\'", "'")) if '\\' in l else l[1:-1]
def args(s, inRF=False):  # inside class RF its own calls read T(...)
    for m in re.finditer(r'\bRF\.T\(' + (r'|(?<![\w.])T\(' if inRF else ''), s):
        i = j = m.end(); d = 1; q = None
        while d:
            c = s[j]
            if q == '"' and c == '\\': j += 2; continue
            if q:
                if c == '"':
                    if q == '@' and s[j+1:j+2] == '"': j += 2; continue
                    q = None
            elif c == '@' and s[j+1:j+2] == '"': q = '@'; j += 1
            elif c == '"': q = '"'
            elif c == '(': d += 1
            elif c == ')': d -= 1
            j += 1
        yield s[i:j-1].strip()
files = []
for dp, dn, fn in sorted(os.walk(src)):
    dn.sort()
    files += [os.path.join(dp, f) for f in sorted(fn) if f.endswith(('.cs', '.xaml')) and f != 'zh-CN.xaml']
text = {f: open(f, encoding='utf-8-sig', errors='replace').read() for f in files}
# the obfuscator's blob: {offset, "text"}; its readers ol99ukmDA/Strings.Get/StringPool.Get/EncodedText.Get/DV.GTT
BLOB = {int(n): json.loads(v) for f, s in text.items() if f.endswith('kgbOBx7BanbFa22Hp9.cs')
        for n, v in re.findall(r'\{(\d+),\s*("(?:[^"\\]|\\.)*")\}', s)}
CONST = {}
for s in text.values():
    for decl in re.findall(r'const\s+string\s+([^;]+);', s):
        for n, v in re.findall(r'(\w+)\s*=\s*(' + LIT + ')', decl): CONST.setdefault(n, val(v))
def ev(e):  # value of a string expression made of literals, blob calls and string constants, else None
    e = e.strip()
    parts = re.split(r'\s*\+\s*(?=(?:[^"]*"[^"]*")*[^"]*$)', e)
    if len(parts) > 1:
        vs = [ev(x) for x in parts]
        return None if None in vs else ''.join(vs)
    if re.fullmatch(LIT, e): return val(e)
    m = re.fullmatch(r'(?:[\w.]*\.)?(?:ol99ukmDA|Get|GTT)\((\d+)\)', e)
    if m: return BLOB.get(int(m.group(1)))
    m = re.fullmatch(r'(?:[\w.]*\.)?(\w+)', e)
    return CONST.get(m.group(1)) if m and not e.isdigit() else None
keys, unresolved = {}, []
for f, s in text.items():
    for a in args(s, f.endswith('RF.cs')):
        m = re.fullmatch(r'[^?"]*\?(.*)', a)
        alts = re.split(r'\s:\s', m.group(1)) if m else [a]
        vs = [ev(x) for x in alts]
        if None in vs: unresolved.append(a)
        else: [keys.setdefault(v, 1) for v in vs]
TEXT = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'rfkeys-text.json'), encoding='utf-8'))
for k in ('音乐4', '音乐5', '音乐6', '道具'): keys.setdefault(k, 1)  # ResPlane: RF.T("音乐" + (index+1)), index 3..5; TEShop: RF.T(new[] { "道具", "武器", "防具" }[..])
def esc(t, attr):
    t = t.replace('&', '&amp;').replace('<', '&lt;').replace('>', '&gt;').replace('\n', '&#10;').replace('\r', '&#13;').replace('\t', '&#9;')
    if attr: t = t.replace('"', '&quot;')
    return ('{}' + t) if attr and t.startswith('{') else t
out = ['<ResourceDictionary xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"',
       '                    xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml"',
       '                    xmlns:sys="clr-namespace:System;assembly=mscorlib">',
       '    <!-- 编辑器的界面文字：RF.T(key) 读取 (Application.Resources.MergedDictionaries[0])。 -->']
for k in keys:
    t = TEXT.get(k, k)
    sp = ' xml:space="preserve"' if (t != t.strip() or '\n' in t or '  ' in t) else ''
    out.append(f'    <sys:String x:Key="{esc(k, True)}"{sp}>{esc(t, False)}</sys:String>')
out.append('</ResourceDictionary>')
open(os.path.join(src, 'garneLix/HyRes/zh-CN.xaml'), 'w', encoding='utf-8').write('\n'.join(out) + '\n')
print(len(keys), 'keys; not resolved (int ids go to RF.T(int), others by hand):', sorted(set(unresolved)))
