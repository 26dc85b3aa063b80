CREATE TABLE profile (id INTEGER PRIMARY KEY, coin INTEGER, diamond INTEGER, bonus_item_unlock_to INTEGER, collection_unlock_to INTEGER, prize_unlock_to INTEGER, bonusnumber INTEGER, total_xp_count INTEGER, max_coin_count INTEGER, cointime INTEGER, maxbonusnumber INTEGER);
INSERT INTO profile VALUES (1, 60, 50, -1, -1, -1, 0, 0, 100, 20, 20);
CREATE TABLE mapinfo (scene INTEGER, level INTEGER, xp INTEGER, step INTEGER, unlock INTEGER, maxcollection INTEGER);
CREATE TABLE prize (id INTEGER PRIMARY KEY, count INTEGER);
CREATE TABLE collection (number INTEGER PRIMARY KEY, count INTEGER);
CREATE TABLE positions (category INTEGER, number INTEGER, type INTEGER, px REAL, py REAL, pz REAL, rx REAL, ry REAL, rz REAL);
