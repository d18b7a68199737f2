-- RsnK.mdb の SQLite 版スキーマ(Access データベースの代わり)
-- 作り方: sqlite3 RsnK.mdb < RsnK.sql
CREATE TABLE MAP_INSTALL (Identity TEXT);
-- インストールされた地図(MAP_VIEW<Identity> の表名の末尾)
CREATE TABLE AttMdb (Identity TEXT);
INSERT INTO AttMdb (Identity) VALUES ('1');
-- 市区町村の座標系と登録範囲(m単位)
CREATE TABLE MAP_VIEW1 (
	CODE INT,
	統廃合CODE INT,
	座標系 SMALLINT,
	登録範囲LEFT INT,
	登録範囲TOP INT,
	登録範囲RIGHT INT,
	登録範囲BOTTOM INT
);
