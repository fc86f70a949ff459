DROP TABLE IF EXISTS tbUser, tbDataType, tbAuditData;

CREATE TABLE tbUser (
    UserId INT AUTO_INCREMENT PRIMARY KEY,
    UserName VARCHAR(50) NOT NULL UNIQUE,
    UserPassword VARCHAR(100) NOT NULL, -- Base64 salt:hash, PBKDF2-SHA256 of 10000 rounds
    UserRole VARCHAR(20) NOT NULL
);
INSERT INTO tbUser (UserName, UserPassword, UserRole) VALUES ('admin', 'g/JYzo/y39xW1z8qmeHx4Q==:j6pH1g0o5TIjBFdCNa/SVuQDV6hwO642SlK1T+Ub5Zo=', 'Admin');

CREATE TABLE tbDataType (
    DataTypeId INT AUTO_INCREMENT PRIMARY KEY,
    DataTypeNm VARCHAR(150) NOT NULL,
    DataTypeDescription VARCHAR(500)
);

CREATE TABLE tbAuditData (
    AuditId INT AUTO_INCREMENT PRIMARY KEY,
    UserId INT NOT NULL,
    ActionDate VARCHAR(20) NOT NULL,
    ActionCategory INT NOT NULL,
    ItemId INT NOT NULL,
    TableName VARCHAR(150) NOT NULL,
    ActionComment INT NOT NULL,
    Remark VARCHAR(150) NOT NULL
);

DELIMITER //
DROP PROCEDURE IF EXISTS sp_tbDataType //
CREATE PROCEDURE sp_tbDataType(IN flag INT, IN DataTypeId INT, IN DataTypeNm VARCHAR(150), IN DataTypeDescription VARCHAR(500),
    OUT ResultId VARCHAR(150), OUT OutParaID VARCHAR(150), OUT OutParaTable VARCHAR(150))
BEGIN
    SET OutParaID = DataTypeId, OutParaTable = 'tbDataType';
    IF flag = 1 THEN
        IF EXISTS (SELECT 1 FROM tbDataType t WHERE t.DataTypeNm = DataTypeNm) THEN
            SET ResultId = '2';
        ELSE
            INSERT INTO tbDataType (DataTypeNm, DataTypeDescription) VALUES (DataTypeNm, DataTypeDescription);
            SET ResultId = '1', OutParaID = LAST_INSERT_ID();
        END IF;
    ELSEIF flag = 2 THEN
        SELECT t.DataTypeId, t.DataTypeNm, t.DataTypeDescription FROM tbDataType t;
    ELSEIF flag = 3 THEN
        SELECT t.DataTypeId, t.DataTypeNm, t.DataTypeDescription FROM tbDataType t WHERE t.DataTypeId = DataTypeId;
    ELSEIF flag = 4 THEN
        UPDATE tbDataType t SET t.DataTypeNm = DataTypeNm, t.DataTypeDescription = DataTypeDescription WHERE t.DataTypeId = DataTypeId;
        SET ResultId = '1';
    ELSEIF flag = 5 THEN
        DELETE FROM tbDataType WHERE tbDataType.DataTypeId = DataTypeId;
        SET ResultId = IF(ROW_COUNT() > 0, '0', '1');
    END IF;
END //
DELIMITER ;
