-- The Ixmevia example's table and stored procedures, in MariaDB's dialect (the SQL Server stand-in runs them there)
CREATE TABLE IF NOT EXISTS oyuncu (
    id INT AUTO_INCREMENT PRIMARY KEY,
    ad NVARCHAR(50) NOT NULL,
    puan INT NOT NULL,
    kayit DATETIME NOT NULL
);

CREATE OR REPLACE PROCEDURE oyuncu_ekle(IN oyuncu_ad NVARCHAR(50), IN oyuncu_puan INT)
    INSERT INTO oyuncu (ad, puan, kayit) VALUES (oyuncu_ad, oyuncu_puan, NOW());

CREATE OR REPLACE PROCEDURE oyuncu_listele()
    SELECT id, ad, puan, kayit FROM oyuncu ORDER BY id DESC LIMIT 5;

CREATE OR REPLACE PROCEDURE oyuncu_sayisi(IN en_az_puan INT, OUT sayi INT)
    SELECT COUNT(*) INTO sayi FROM oyuncu WHERE puan >= en_az_puan;
