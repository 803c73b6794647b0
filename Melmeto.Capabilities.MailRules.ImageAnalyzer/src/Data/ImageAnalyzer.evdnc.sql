-- Creates the image analyzer's evidence database (ImageAnalyzer.evdnc in the declaration's Data
-- folder): the five tables the typed DataSet (DataSetSuspiciousMail2) and its table adapters
-- read and write. Run once, e.g.: sqlite3 ImageAnalyzer.evdnc < ImageAnalyzer.evdnc.sql
-- IllicitLevel and MailDirection hold the values of the IllicitLevel (Melmeto.Common.Imaging)
-- and MailDirection enums. AttachmentCount and FirstAttachmentID (the thumbnail the persistent
-- SuspiciousMail class shows) are kept by the triggers.

CREATE TABLE IllicitLevel (
    ID INTEGER NOT NULL PRIMARY KEY,
    IllicitLevel VARCHAR(20) NOT NULL
);
INSERT INTO IllicitLevel (ID, IllicitLevel) VALUES (0, 'Nothing');
INSERT INTO IllicitLevel (ID, IllicitLevel) VALUES (1, 'Clean');
INSERT INTO IllicitLevel (ID, IllicitLevel) VALUES (2, 'Suspect');
INSERT INTO IllicitLevel (ID, IllicitLevel) VALUES (3, 'Porn');
INSERT INTO IllicitLevel (ID, IllicitLevel) VALUES (4, 'ScanningNotSupported');
INSERT INTO IllicitLevel (ID, IllicitLevel) VALUES (5, 'Unmatched');
INSERT INTO IllicitLevel (ID, IllicitLevel) VALUES (6, 'Illicit');
INSERT INTO IllicitLevel (ID, IllicitLevel) VALUES (7, 'Criminal');

CREATE TABLE MailDirection (
    ID INTEGER NOT NULL PRIMARY KEY,
    Direction VARCHAR(25) NOT NULL
);
INSERT INTO MailDirection (ID, Direction) VALUES (0, 'Unknown');
INSERT INTO MailDirection (ID, Direction) VALUES (1, 'InternalInternal');
INSERT INTO MailDirection (ID, Direction) VALUES (2, 'InternalExternal');
INSERT INTO MailDirection (ID, Direction) VALUES (3, 'InternalBoth');
INSERT INTO MailDirection (ID, Direction) VALUES (4, 'ExternalInternal');

CREATE TABLE SuspiciousMail (
    ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    AddedWhen DATETIME NOT NULL DEFAULT (datetime('now', 'localtime')),
    SentDate DATETIME NOT NULL,
    Subject TEXT,
    BodyText TEXT,
    MailDirectionID INTEGER NOT NULL REFERENCES MailDirection (ID),
    Size INTEGER NOT NULL,
    RecipientList TEXT NOT NULL,
    IsQuarantined BOOLEAN NOT NULL DEFAULT 0,
    [From] VARCHAR(500),
    AttachmentCount INTEGER NOT NULL DEFAULT 0,
    FirstAttachmentID INTEGER
);
CREATE INDEX IX_SuspiciousMail_SentDate ON SuspiciousMail (SentDate);

CREATE TABLE SuspiciousMailAttachment (
    ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    AddedWhen DATETIME NOT NULL DEFAULT (datetime('now', 'localtime')),
    SuspiciousMailID INTEGER REFERENCES SuspiciousMail (ID),
    OriginalFileName TEXT,
    ContentType TEXT,
    IllicitLevelID INTEGER REFERENCES IllicitLevel (ID),
    Score SMALLINT NOT NULL DEFAULT 0,
    Size INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_SuspiciousMailAttachment_SuspiciousMailID ON SuspiciousMailAttachment (SuspiciousMailID);

CREATE TRIGGER TR_SuspiciousMailAttachment_Insert AFTER INSERT ON SuspiciousMailAttachment
BEGIN
    UPDATE SuspiciousMail SET AttachmentCount = AttachmentCount + 1, FirstAttachmentID = COALESCE(FirstAttachmentID, NEW.ID) WHERE ID = NEW.SuspiciousMailID;
END;

CREATE TRIGGER TR_SuspiciousMailAttachment_Delete AFTER DELETE ON SuspiciousMailAttachment
BEGIN
    UPDATE SuspiciousMail SET AttachmentCount = AttachmentCount - 1 WHERE ID = OLD.SuspiciousMailID;
END;

CREATE TABLE MailStatistics (
    ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    Sender VARCHAR(100) NOT NULL UNIQUE,
    TodayCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    TodayCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    TodayCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    TodayCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    TodaySuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    TodaySuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    TodaySuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    TodaySuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    YesterdayCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    YesterdayCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    YesterdayCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    YesterdayCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    YesterdaySuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    YesterdaySuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    YesterdaySuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    YesterdaySuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    ThisWeekCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    ThisWeekCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    ThisWeekCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    ThisWeekCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    ThisWeekSuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    ThisWeekSuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    ThisWeekSuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    ThisWeekSuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    LastWeekCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    LastWeekCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    LastWeekCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    LastWeekCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    LastWeekSuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    LastWeekSuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    LastWeekSuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    LastWeekSuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    ThisMonthCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    ThisMonthCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    ThisMonthCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    ThisMonthCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    ThisMonthSuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    ThisMonthSuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    ThisMonthSuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    ThisMonthSuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    LastMonthCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    LastMonthCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    LastMonthCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    LastMonthCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    LastMonthSuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    LastMonthSuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    LastMonthSuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    LastMonthSuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    ThisQuarterCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    ThisQuarterCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    ThisQuarterCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    ThisQuarterCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    ThisQuarterSuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    ThisQuarterSuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    ThisQuarterSuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    ThisQuarterSuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    LastQuarterCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    LastQuarterCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    LastQuarterCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    LastQuarterCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    LastQuarterSuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    LastQuarterSuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    LastQuarterSuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    LastQuarterSuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    ThisYearCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    ThisYearCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    ThisYearCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    ThisYearCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    ThisYearSuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    ThisYearSuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    ThisYearSuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    ThisYearSuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    LastYearCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    LastYearCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    LastYearCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    LastYearCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    LastYearSuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    LastYearSuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    LastYearSuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    LastYearSuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    TotalCleanImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    TotalCleanImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    TotalCleanImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    TotalCleanImagesReceivedExternal INTEGER NOT NULL DEFAULT 0,
    TotalSuspectImagesSentInternal INTEGER NOT NULL DEFAULT 0,
    TotalSuspectImagesSentExternal INTEGER NOT NULL DEFAULT 0,
    TotalSuspectImagesReceivedInternal INTEGER NOT NULL DEFAULT 0,
    TotalSuspectImagesReceivedExternal INTEGER NOT NULL DEFAULT 0
);
