-- Схема базы данных сервера мониторинга (mydb.db).
-- Столбцы идут в порядке вставок DBOperations.
create table curmaxids (id integer primary key, curmaxid integer);
insert into curmaxids values (1, 1);
insert into curmaxids values (2, 1);

-- Станции, на которые ссылаются записи логов.
create table rtps (idrtps integer primary key, RTPS text, BLR text, oblast text);
insert into rtps values (1, 'РТПС Колодищи', 'BLR03', 'Брестская');
insert into rtps values (2, 'РТПС Радошковичи', 'BLR04', 'Брестская');
insert into rtps values (3, 'РТПС Новоселье', '', 'Брестская');

create table log_izmer (iderr integer, avariya text, errdate text, repdate text, idrtps integer);
create table log_analyze (idlog integer, state text, date_time text, class text, event text, detail text,
    pid text, service text, idrtps integer, vhod_vihod text);
create table eventjournal (id integer primary key autoincrement, name text, details text, date1 text, date2 text);
