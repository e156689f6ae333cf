-- The table MessageHelper.SaveSendMsg writes, for MariaDB, which stands in for SQL Server here.
-- GETDATE() is SQL Server's clock function; this one lets the given SQL run unchanged.
DROP FUNCTION IF EXISTS GETDATE;
CREATE FUNCTION GETDATE() RETURNS DATETIME(3) NOT DETERMINISTIC RETURN NOW(3);

CREATE TABLE IF NOT EXISTS HL7_SendMessage (
    ID           VARCHAR(50)  NOT NULL PRIMARY KEY,
    ScanID       VARCHAR(50),
    MessageType  VARCHAR(50),
    SendTime     DATETIME(3),
    TaskStatus   INT,
    RepeatTimes  INT,
    MsgContent   LONGTEXT,
    ReplyContent LONGTEXT
) DEFAULT CHARSET = utf8mb4;
