-- The one schema of both programs, applied at start; tables are named after the model classes.
PRAGMA journal_mode=WAL;

-- Phone catalogue (shared by the support tool and the Common jobs)
CREATE TABLE IF NOT EXISTS DeviceVendor (
    DeviceVendorID INTEGER PRIMARY KEY AUTOINCREMENT,
    DeviceVendor TEXT NOT NULL UNIQUE COLLATE NOCASE
);
CREATE TABLE IF NOT EXISTS PhoneModel (
    DeviceModelID INTEGER PRIMARY KEY AUTOINCREMENT,
    DeviceVendorID INTEGER NOT NULL REFERENCES DeviceVendor(DeviceVendorID),
    DeviceModel TEXT NOT NULL,
    DeviceModelFullName TEXT,
    StandardisedFullName TEXT,
    StorageCapacity TEXT,
    SKUID INTEGER,
    MeasurementUnitType TEXT,
    IsMcheckDeviceAvailable BIT NOT NULL DEFAULT 0,
    StartDate DATETIME,
    EndDate DATETIME,
    IsActive BIT NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS ModelAlias (
    ModelAliasID INTEGER PRIMARY KEY AUTOINCREMENT,
    DeviceModelID INTEGER NOT NULL REFERENCES PhoneModel(DeviceModelID),
    Alias TEXT NOT NULL COLLATE NOCASE,
    UNIQUE (DeviceModelID, Alias)
);
CREATE TABLE IF NOT EXISTS StorageCapacity (
    StorageCapacityID INTEGER PRIMARY KEY,
    StorageCapacity TEXT NOT NULL UNIQUE
);
INSERT OR IGNORE INTO StorageCapacity (StorageCapacityID, StorageCapacity) VALUES
    (1, '16GB'), (2, '32GB'), (3, '64GB'), (4, '128GB'), (5, '256GB'), (6, '512GB'), (7, '1TB');

-- Enterprises, partners, stores and users
CREATE TABLE IF NOT EXISTS Enterprise (
    EnterpriseID INTEGER PRIMARY KEY AUTOINCREMENT,
    Enterprise TEXT NOT NULL UNIQUE COLLATE NOCASE,
    IsActive BIT NOT NULL DEFAULT 1,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS EnterprisePartner (
    EnterprisePartnerID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterpriseID INTEGER NOT NULL REFERENCES Enterprise(EnterpriseID),
    EnterprisePartner TEXT NOT NULL COLLATE NOCASE,
    IsActive BIT NOT NULL DEFAULT 1,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE (EnterpriseID, EnterprisePartner)
);
CREATE TABLE IF NOT EXISTS Store (
    StoreID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL REFERENCES EnterprisePartner(EnterprisePartnerID),
    Store TEXT NOT NULL COLLATE NOCASE,
    IsActive BIT NOT NULL DEFAULT 1,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE (EnterprisePartnerID, Store)
);
CREATE TABLE IF NOT EXISTS Users (
    UserID INTEGER PRIMARY KEY AUTOINCREMENT,
    StoreID INTEGER NOT NULL REFERENCES Store(StoreID),
    UserName TEXT NOT NULL UNIQUE COLLATE NOCASE,
    Password TEXT,
    EmailAddress TEXT,
    IsActive BIT NOT NULL DEFAULT 1,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Support tool: diagnostic tests of a subscriber product, test groups of a partner and of a warehouse
CREATE TABLE IF NOT EXISTS DiagnosticTest (
    DiagnosticTestID INTEGER PRIMARY KEY,
    SubscriberProductID INTEGER NOT NULL,
    TestName TEXT NOT NULL
);
INSERT OR IGNORE INTO DiagnosticTest (DiagnosticTestID, SubscriberProductID, TestName) VALUES
    (1, 1, 'Battery'), (2, 1, 'Display'), (3, 1, 'Touch screen'), (4, 1, 'Front camera'), (5, 1, 'Rear camera'),
    (6, 1, 'Speaker'), (7, 1, 'Microphone'), (8, 1, 'Wi-Fi'), (9, 1, 'Bluetooth'), (10, 1, 'Buttons'),
    (11, 2, 'Battery'), (12, 2, 'Display'), (13, 2, 'Touch screen'), (14, 2, 'Heart-rate sensor'), (15, 2, 'Bluetooth');
CREATE TABLE IF NOT EXISTS CellDeTestGroup (
    CellDeTestGroupID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL REFERENCES EnterprisePartner(EnterprisePartnerID),
    TestGroup TEXT NOT NULL COLLATE NOCASE,
    DiagnosticTestIDs TEXT,
    UNIQUE (EnterprisePartnerID, TestGroup)
);
CREATE TABLE IF NOT EXISTS WarehouseTestGroup (
    WarehouseTestGroupID INTEGER PRIMARY KEY AUTOINCREMENT,
    WarehouseID INTEGER NOT NULL,
    TestGroup TEXT NOT NULL COLLATE NOCASE,
    DiagnosticTestIDs TEXT,
    UNIQUE (WarehouseID, TestGroup)
);

-- Partner price lists, device locations, tradability requests and the mail queue (issue 4, part C)
CREATE TABLE IF NOT EXISTS PartnerPrice (
    PartnerPriceID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL REFERENCES EnterprisePartner(EnterprisePartnerID),
    DeviceModelID INTEGER NOT NULL REFERENCES PhoneModel(DeviceModelID),
    Grade TEXT NOT NULL COLLATE NOCASE,
    Price NUMERIC NOT NULL,
    UpdatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE (EnterprisePartnerID, DeviceModelID, Grade)
);
CREATE TABLE IF NOT EXISTS DeviceLocation (
    DeviceLocationID INTEGER PRIMARY KEY AUTOINCREMENT,
    UDI TEXT NOT NULL,
    Latitude REAL NOT NULL,
    Longitude REAL NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Tradebility (
    TradebilityID INTEGER PRIMARY KEY AUTOINCREMENT,
    UDI TEXT NOT NULL,
    DeviceMake TEXT,
    DeviceModel TEXT,
    DeviceCapacity TEXT,
    DeviceMarketingName TEXT,
    EmailID TEXT NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS EmailQueue (
    EmailQueueID INTEGER PRIMARY KEY AUTOINCREMENT,
    EmailTo TEXT NOT NULL,
    EmailSubject TEXT,
    EmailBodyContent TEXT,
    SubscriberId INTEGER,
    EventId INTEGER,
    IsSent BIT NOT NULL DEFAULT 0,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- TAC codes, device images, grading tests, mCheck results and tracked IPs (issue 4, part B)
CREATE TABLE IF NOT EXISTS PhoneModelTac (
    TAC TEXT NOT NULL,
    DeviceModelID INTEGER NOT NULL REFERENCES PhoneModel(DeviceModelID),
    PRIMARY KEY (TAC, DeviceModelID)
);
CREATE TABLE IF NOT EXISTS DeviceImage (
    DeviceModelID INTEGER PRIMARY KEY REFERENCES PhoneModel(DeviceModelID),
    ImageURL TEXT NOT NULL
);
CREATE TABLE IF NOT EXISTS Grading (
    GradingID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL REFERENCES EnterprisePartner(EnterprisePartnerID),
    TestTypeID INTEGER NOT NULL,
    TestType TEXT NOT NULL,
    TestID INTEGER NOT NULL,
    Test TEXT NOT NULL,
    TestDetail TEXT,
    TestImageID INTEGER,
    TestProfileID INTEGER,
    TestProfile TEXT,
    VisibleInFrontEnd BIT NOT NULL DEFAULT 1,
    TestSummaryDetail TEXT,
    TestSequenceID INTEGER,
    PercentageDeduction NUMERIC NOT NULL DEFAULT 0,
    TestToolTipDetail TEXT,
    LanguageID INTEGER NOT NULL DEFAULT 1,
    McheckTestID INTEGER REFERENCES DiagnosticTest(DiagnosticTestID)
);
CREATE TABLE IF NOT EXISTS McheckInformation (
    McheckInformationID INTEGER PRIMARY KEY AUTOINCREMENT,
    UDI TEXT NOT NULL,
    IMEI TEXT,
    DeviceModelID INTEGER REFERENCES PhoneModel(DeviceModelID),
    EnterprisePartnerID INTEGER,
    CacheManagerID INTEGER,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS MCheckResult (
    McheckInformationID INTEGER NOT NULL REFERENCES McheckInformation(McheckInformationID),
    McheckTestID INTEGER NOT NULL,
    TestResult BIT NOT NULL,
    PRIMARY KEY (McheckInformationID, McheckTestID)
);
CREATE TABLE IF NOT EXISTS TrackIP (
    TrackIPID INTEGER PRIMARY KEY AUTOINCREMENT,
    IPAddress TEXT NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
-- The reference catalogue: makers, models (5 is the zero-value model of the ZeroValueDeviceModelID setting), TACs, aliases, images
INSERT OR IGNORE INTO DeviceVendor (DeviceVendorID, DeviceVendor) VALUES (1, 'Apple'), (2, 'Samsung'), (3, 'ZeroValue');
INSERT OR IGNORE INTO PhoneModel (DeviceModelID, DeviceVendorID, DeviceModel, DeviceModelFullName, StandardisedFullName, StorageCapacity, SKUID, MeasurementUnitType, IsMcheckDeviceAvailable) VALUES
    (1, 1, 'iPhone 12', 'Apple iPhone 12 64GB', 'Apple iPhone 12 64GB', '64GB', 1001, 'GB', 1),
    (2, 1, 'iPhone 12', 'Apple iPhone 12 128GB', 'Apple iPhone 12 128GB', '128GB', 1002, 'GB', 1),
    (3, 1, 'iPhone 13', 'Apple iPhone 13 128GB', 'Apple iPhone 13 128GB', '128GB', 1003, 'GB', 1),
    (4, 2, 'Galaxy S21', 'Samsung Galaxy S21 128GB', 'Samsung Galaxy S21 128GB', '128GB', 2001, 'GB', 0),
    (5, 3, 'Zero value device', 'Zero value device', 'Zero value device', NULL, 0, NULL, 0);
INSERT OR IGNORE INTO PhoneModelTac (TAC, DeviceModelID) VALUES ('35328811', 1), ('35328811', 2), ('35407115', 3), ('35853811', 4);
INSERT OR IGNORE INTO ModelAlias (DeviceModelID, Alias) VALUES (1, 'A2403'), (2, 'A2403'), (3, 'A2633'), (4, 'SM-G991B');
INSERT OR IGNORE INTO DeviceImage (DeviceModelID, ImageURL) VALUES (1, 'images/apple-iphone-12.png'), (2, 'images/apple-iphone-12.png'), (3, 'images/apple-iphone-13.png');
-- A demo partner with its grading tests; a test checked by mCheck names the diagnostic test (McheckTestID) behind it
INSERT OR IGNORE INTO Enterprise (EnterpriseID, Enterprise) VALUES (1, 'Demo Enterprise');
INSERT OR IGNORE INTO EnterprisePartner (EnterprisePartnerID, EnterpriseID, EnterprisePartner) VALUES (1, 1, 'Demo Partner');
INSERT OR IGNORE INTO Grading (GradingID, EnterprisePartnerID, TestTypeID, TestType, TestID, Test, TestDetail, TestProfileID, TestProfile, TestSequenceID, PercentageDeduction, TestToolTipDetail, McheckTestID) VALUES
    (1, 1, 1, 'Functional', 1, 'Screen', 'Display and touch work', 1, 'Standard', 1, 30, 'Checked by mCheck', 2),
    (2, 1, 1, 'Functional', 1, 'Screen', 'Display and touch work', 1, 'Standard', 1, 30, 'Checked by mCheck', 3),
    (3, 1, 1, 'Functional', 2, 'Camera', 'Front and rear cameras work', 1, 'Standard', 2, 15, 'Checked by mCheck', 4),
    (4, 1, 1, 'Functional', 2, 'Camera', 'Front and rear cameras work', 1, 'Standard', 2, 15, 'Checked by mCheck', 5),
    (5, 1, 1, 'Functional', 3, 'Battery', 'Battery holds its charge', 1, 'Standard', 3, 10, 'Checked by mCheck', 1),
    (6, 1, 2, 'Cosmetic', 4, 'Body condition', 'No cracks or deep scratches', 1, 'Standard', 4, 20, 'Checked by the store', NULL);
-- Warehouse (issue 10): warehouses and their users (passwords encrypted with CryptoLib; the seeded user's is "warehouse-demo" under the shipped
-- CryptoKey), the Grading tests a device category gets, orders and their devices (Orders/OrderDetail, shared with the Online jobs),
-- FMIP and lost/stolen state per IMEI, inspections, boxes, pictures of failed tests and the latest label of each device
CREATE TABLE IF NOT EXISTS Warehouse (
    WarehouseID INTEGER PRIMARY KEY AUTOINCREMENT,
    Warehouse TEXT NOT NULL UNIQUE COLLATE NOCASE,
    Address TEXT,
    EnterpriseID INTEGER REFERENCES Enterprise(EnterpriseID),
    IsActive BIT NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS WarehouseUser (
    WarehouseUserID INTEGER PRIMARY KEY AUTOINCREMENT,
    WarehouseID INTEGER NOT NULL REFERENCES Warehouse(WarehouseID),
    UserName TEXT NOT NULL UNIQUE COLLATE NOCASE,
    Password TEXT,
    EmailAddress TEXT,
    IsActive BIT NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS WarehouseGrading (
    GradingID INTEGER NOT NULL REFERENCES Grading(GradingID),
    DeviceCategoryID INTEGER NOT NULL,
    DeviceCategoryType INTEGER NOT NULL,
    PRIMARY KEY (GradingID, DeviceCategoryID, DeviceCategoryType)
);
CREATE TABLE IF NOT EXISTS Orders (
    OrderID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER REFERENCES EnterprisePartner(EnterprisePartnerID),
    CustomerID INTEGER,
    OrderStatus TEXT,
    PaymentType TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS OrderDetail (
    OrderDetailID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderID INTEGER NOT NULL REFERENCES Orders(OrderID),
    IMEI TEXT,
    SerialNumber TEXT,
    DeviceModelID INTEGER REFERENCES PhoneModel(DeviceModelID),
    Price NUMERIC,
    Status TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS DeviceLockStatus (
    IMEI TEXT PRIMARY KEY,
    IsFMIPLocked BIT NOT NULL DEFAULT 0,
    IsLostStolen BIT NOT NULL DEFAULT 0,
    UpdatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Inspection (
    OrderDetailID INTEGER PRIMARY KEY REFERENCES OrderDetail(OrderDetailID),
    WarehouseID INTEGER REFERENCES Warehouse(WarehouseID),
    UserName TEXT,
    McheckInformationID INTEGER REFERENCES McheckInformation(McheckInformationID),
    InspectedIMEI TEXT,
    InspectedSerialNumber TEXT,
    InspectedDeviceModelID INTEGER REFERENCES PhoneModel(DeviceModelID),
    InspectedValue NUMERIC,
    Grade TEXT NOT NULL,
    Comments TEXT,
    FailedTestIDs TEXT NOT NULL DEFAULT '[]',
    ReInspectedCount INTEGER NOT NULL DEFAULT 0,
    InspectedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Box (
    BoxID INTEGER PRIMARY KEY AUTOINCREMENT,
    BoxName TEXT UNIQUE,
    WarehouseID INTEGER REFERENCES Warehouse(WarehouseID),
    Grade TEXT NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS BoxDevice (
    OrderDetailID INTEGER PRIMARY KEY REFERENCES OrderDetail(OrderDetailID),
    BoxID INTEGER NOT NULL REFERENCES Box(BoxID),
    AddedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS TestFailedImage (
    TestFailedImageID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL REFERENCES OrderDetail(OrderDetailID),
    TestID INTEGER NOT NULL,
    ImageName TEXT,
    ImageURL TEXT NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS WarehouseLabel (
    OrderDetailID INTEGER PRIMARY KEY REFERENCES OrderDetail(OrderDetailID),
    FMIPMessage TEXT,
    Label BLOB NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
INSERT OR IGNORE INTO Warehouse (WarehouseID, Warehouse, Address, EnterpriseID) VALUES (1, 'Sydney warehouse', '1 Dock Road, Sydney', 1), (2, 'Melbourne warehouse', '2 Quay Street, Melbourne', 1);
INSERT OR IGNORE INTO WarehouseUser (WarehouseUserID, WarehouseID, UserName, Password, EmailAddress) VALUES
    (1, 1, 'warehouse', 'vyEmWkM83i1z08e6/8UH5iLA9dh6F+zK2BEkCi4TwIk=', 'warehouse@valviza.example');
-- Device category 1 (phones: type 1 smartphones, type 2 tablets) gets every demo test, category 2 (watches) the battery and body tests
INSERT OR IGNORE INTO WarehouseGrading (GradingID, DeviceCategoryID, DeviceCategoryType) VALUES
    (1, 1, 1), (2, 1, 1), (3, 1, 1), (4, 1, 1), (5, 1, 1), (6, 1, 1), (1, 1, 2), (2, 1, 2), (5, 1, 2), (6, 1, 2), (5, 2, 1), (6, 2, 1);
-- Warehouse reports (issue 11): customers of the orders (their details encrypted with CryptoLib, shared with the Online jobs),
-- unexpected devices, the partners' channel types, notes on transactions and the sales of devices
CREATE TABLE IF NOT EXISTS Customer (
    CustomerID INTEGER PRIMARY KEY AUTOINCREMENT,
    FirstName TEXT,
    LastName TEXT,
    EmailAddress TEXT,
    Address1 TEXT,
    Address2 TEXT,
    Address3 TEXT,
    City TEXT,
    PostCode TEXT,
    StateCode TEXT,
    Country TEXT,
    ContactNumber TEXT,
    IdentityType TEXT,
    IDNumber TEXT,
    PlaceNumber TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS UnexpectedDevice (
    UnexpectedDeviceID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL REFERENCES OrderDetail(OrderDetailID),
    WarehouseID INTEGER REFERENCES Warehouse(WarehouseID),
    UserName TEXT,
    Comments TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS PartnerChannelType (
    EnterprisePartnerID INTEGER NOT NULL REFERENCES EnterprisePartner(EnterprisePartnerID),
    ChannelTypeID INTEGER NOT NULL,
    ChannelType TEXT NOT NULL,
    PRIMARY KEY (EnterprisePartnerID, ChannelTypeID)
);
INSERT OR IGNORE INTO PartnerChannelType (EnterprisePartnerID, ChannelTypeID, ChannelType) VALUES (1, 1, 'Online'), (1, 2, 'Store');
CREATE TABLE IF NOT EXISTS TransactionReportNotes (
    TransactionReportNoteID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL REFERENCES OrderDetail(OrderDetailID),
    UserName TEXT,
    Notes TEXT NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS DeviceSale (
    DeviceSaleID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL REFERENCES OrderDetail(OrderDetailID),
    BuyerEmail TEXT,
    SalePrice NUMERIC,
    SoldDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
