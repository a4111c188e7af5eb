#!/usr/bin/env python3
"""Writes the placeholder XACT files beside it: audio.xgs (categories Global, Default, Music),
Wave Bank.xwb (one short silent 16-bit mono wave) and Sound Bank.xsb (the cues title, music,
dalsaza, click, nav and ding, each a simple sound playing that wave; title and music in Music).
The layout is the one that MonoGame's AudioEngine, WaveBank and SoundBank read.
Run: python3 src/Content/xact.py"""
import os
import struct

HERE = os.path.dirname(os.path.abspath(__file__))
CATEGORIES = ["Global", "Default", "Music"]
CUES = [("title", 2), ("music", 2), ("dalsaza", 1), ("click", 1), ("nav", 1), ("ding", 1)]
VOLUME_0DB = 0xB4
RATE = 22050


def settings():
    header_size = 77
    cats = b"".join(struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0, VOLUME_0DB, 0) for _ in CATEGORIES)
    names = b"".join(n.encode() + b"\0" for n in CATEGORIES)
    cats_at, names_at = header_size, header_size + len(cats)
    end = names_at + len(names)
    head = b"XGSF" + struct.pack("<HHHIIB", 46, 42, 0, 0, 0, 3)
    head += struct.pack("<HHHHHHH", len(CATEGORIES), 0, 0x16, 0x16, 0, 0, 0)
    head += struct.pack("<11I", cats_at, end, 0, 0, 0, 0, names_at, end, 0, 0, 0)
    assert len(head) == header_size
    return head + cats + names


def wave_bank():
    data = bytes(RATE // 5 * 2)
    header_size, bank_size, entry_size = 52, 96, 24
    meta_at = header_size + bank_size
    data_at = meta_at + entry_size
    segments = [(header_size, bank_size), (meta_at, entry_size), (0, 0), (0, 0), (data_at, len(data))]
    head = b"WBND" + struct.pack("<II", 46, 44) + b"".join(struct.pack("<ii", *s) for s in segments)
    bank = struct.pack("<ii", 0, 1) + b"Wave Bank".ljust(64, b"\0") + struct.pack("<iiiiQ", entry_size, 64, 4, 0, 0)
    # PCM, one channel, RATE samples a second, two bytes a block, 16 bits.
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)
    entry = struct.pack("<iIiiii", 0, fmt, 0, len(data), 0, 0)
    return head + bank + entry + data


def sound_bank():
    header_size = 74
    bank_names = b"Wave Bank".ljust(64, b"\0")
    cue_names = b"".join(n.encode() + b"\0" for n, _ in CUES)
    names_at = header_size + len(bank_names)
    cues_at = names_at + len(cue_names)
    sounds_at = cues_at + 5 * len(CUES)
    cues = b"".join(struct.pack("<BI", 0, sounds_at + 12 * i) for i in range(len(CUES)))
    sounds = b"".join(struct.pack("<BHBhBHHB", 0, cat, VOLUME_0DB, 0, 0, 0, 0, 0) for _, cat in CUES)
    head = b"SDBK" + struct.pack("<HHHIIB", 46, 43, 0, 0, 0, 3)
    head += struct.pack("<HHHHBHHH", len(CUES), 0, 0, len(CUES), 1, len(CUES), len(cue_names), 0)
    head += struct.pack("<10I", cues_at, 0, names_at, 0, 0, 0, header_size, 0, 0, sounds_at)
    assert len(head) == header_size
    return head + bank_names + cue_names + cues + sounds


for name, content in [("audio.xgs", settings()), ("Wave Bank.xwb", wave_bank()), ("Sound Bank.xsb", sound_bank())]:
    with open(os.path.join(HERE, name), "wb") as f:
        f.write(content)
