DROP TABLE IF EXISTS tbUser;

CREATE TABLE tbUser (
    UserId INT AUTO_INCREMENT PRIMARY KEY,
    UserName VARCHAR(50) NOT NULL UNIQUE,
    UserPassword VARCHAR(50) NOT NULL,
    UserRole VARCHAR(20) NOT NULL
);
INSERT INTO tbUser (UserName, UserPassword, UserRole) VALUES ('admin', 'admin123', 'Admin');
