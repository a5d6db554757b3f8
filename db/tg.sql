-- The data source tg: the tables that both sites read, and the sample map 6.
PRAGMA journal_mode = WAL;

CREATE TABLE szTypes (typeid INTEGER PRIMARY KEY, typename TEXT);
CREATE TABLE szNodes (nodeid INTEGER PRIMARY KEY, NodeName TEXT, NodeDescription TEXT, nodex INTEGER, nodey INTEGER, nodetype INTEGER, mapid INTEGER);
CREATE TABLE szPaths (pathid INTEGER PRIMARY KEY, pathname TEXT, pathdesc TEXT, nodefrom INTEGER, nodeto INTEGER, pathtype INTEGER, pathweight INTEGER, isaccessible INTEGER, isbothways INTEGER, xcoods TEXT, ycoods TEXT, mapid INTEGER);
CREATE TABLE szpathorientation (pathone INTEGER, pathtwo INTEGER, orientation TEXT);
CREATE TABLE szmapdata (mapid INTEGER PRIMARY KEY, mapname TEXT, mapfile TEXT, userid TEXT);

INSERT INTO szmapdata VALUES (6, 'Campus', 'Campusmap.gif', 'admin');
INSERT INTO szTypes VALUES (1, 'Building'), (2, 'Food'), (3, 'Walkway');
INSERT INTO szNodes VALUES
	(1, 'Gate', 'Main entrance', 50, 150, 1, 6),
	(2, 'Library', 'Books and study rooms', 200, 60, 1, 6),
	(3, 'Cafe', 'Coffee and snacks', 200, 240, 2, 6),
	(4, 'Hall', 'Lecture hall', 350, 150, 1, 6);
INSERT INTO szPaths VALUES
	(1, 'Gate Road', 'north road', 1, 2, 3, 5, 1, 1, '50 ,120 ,200 ', ' 150, 100, 60', 6),
	(2, 'Garden Walk', 'south walk', 1, 3, 3, 4, 0, 1, '50 ,120 ,200 ', ' 150, 200, 240', 6),
	(3, 'Library Lane', 'east lane', 2, 4, 3, 6, 1, 1, '200 ,280 ,350 ', ' 60, 80, 150', 6),
	(4, 'Cafe Steps', 'steps up to the hall', 3, 4, 3, 7, 0, 0, '200 ,280 ,350 ', ' 240, 220, 150', 6);
INSERT INTO szpathorientation VALUES (2, 4, 'turn left');
