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

-- Payment file generation (issue 19): customers, orders and their payment information (shared with the Online issues), payment types, payment files and their rows
CREATE TABLE IF NOT EXISTS Customer (
    CustomerID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER,
    FirstName TEXT,
    LastName TEXT,
    EmailAddress TEXT,
    MobileNumber TEXT,
    Address1 TEXT,
    Address2 TEXT,
    Address3 TEXT,
    City TEXT,
    StateCode TEXT,
    PostCode TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Orders (
    OrderID INTEGER PRIMARY KEY AUTOINCREMENT,
    CustomerID INTEGER REFERENCES Customer(CustomerID),
    EnterprisePartnerID INTEGER,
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
    QuotedDate DATETIME,
    InspectedDate DATETIME
);
CREATE TABLE IF NOT EXISTS PaymentType (
    PaymentTypeID INTEGER PRIMARY KEY,
    PaymentType TEXT NOT NULL UNIQUE COLLATE NOCASE
);
CREATE TABLE IF NOT EXISTS PaymentInformation (
    CustomerPaymentID INTEGER PRIMARY KEY AUTOINCREMENT,
    CustomerID INTEGER NOT NULL REFERENCES Customer(CustomerID),
    PaymentTypeID INTEGER NOT NULL REFERENCES PaymentType(PaymentTypeID),
    CurrencyType TEXT,
    AccountName TEXT,
    AccountNumber TEXT,
    BSB TEXT,
    BranchCode TEXT,
    BankName TEXT,
    AccountType TEXT,
    IsEncrypted BIT NOT NULL DEFAULT 0,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS PaymentFile (
    PaymentFileID INTEGER PRIMARY KEY AUTOINCREMENT,
    PaymentTypeID INTEGER NOT NULL REFERENCES PaymentType(PaymentTypeID),
    FileName TEXT NOT NULL,
    PaymentStatus TEXT NOT NULL DEFAULT 'Generated',
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedDateUTC DATETIME
);
CREATE TABLE IF NOT EXISTS PaymentFileDetail (
    PaymentFileDetailID INTEGER PRIMARY KEY AUTOINCREMENT,
    PaymentFileID INTEGER NOT NULL REFERENCES PaymentFile(PaymentFileID),
    OrderDetailID INTEGER NOT NULL REFERENCES OrderDetail(OrderDetailID),
    CustomerPaymentID INTEGER REFERENCES PaymentInformation(CustomerPaymentID),
    Amount NUMERIC NOT NULL,
    PaymentStatus TEXT NOT NULL DEFAULT 'Generated',
    UpdatedDateUTC DATETIME
);
INSERT OR IGNORE INTO PaymentType (PaymentTypeID, PaymentType) VALUES (1, 'Bank transfer'), (2, 'PayPal'), (3, 'Cheque'), (4, 'Cash');
-- Three customers with inspected orders (no route of these programs completes an order's inspection yet); Ann's bank details are
-- stored encrypted with the shipped CryptoKey, as AddCustomerPaymentInformation stores them when IsEncrypted is set
INSERT OR IGNORE INTO Customer (CustomerID, EnterprisePartnerID, FirstName, LastName, EmailAddress, MobileNumber, Address1, Address2, City, StateCode, PostCode) VALUES
    (901, 1, 'Ann', 'Example', 'ann@example.com', '0400000001', '1 First Street', 'Unit 2', 'Sydney', 'NSW', '2000'),
    (902, 1, 'Ben', 'Sample', 'ben@example.com', '0400000002', '5 Second Road', NULL, 'Melbourne', 'VIC', '3000'),
    (903, 1, 'Cleo', 'Test', 'cleo@example.com', '0400000003', '9 Third Lane', NULL, 'Brisbane', 'QLD', '4000');
INSERT OR IGNORE INTO PaymentInformation (CustomerPaymentID, CustomerID, PaymentTypeID, CurrencyType, AccountName, AccountNumber, BSB, BankName, AccountType, IsEncrypted) VALUES
    (901, 901, 1, 'AUD', 'g42jQZa38eLivmZ3QsdyrHlJZ7cSuV4/gTSbgHPYYe8=', '3QvdNAtVA4zG00nQ0ceoe9vqpTUqwA8Wgm/OG1VTR50=', 'YvMTTfOEKUoTIs3zfMSdZRrgs0QhgChU/VOc/K3Qq7s=', 'Demo Bank', 'Savings', 1),
    (902, 902, 2, 'AUD', 'ben@example.com', NULL, NULL, NULL, NULL, 0),
    (903, 903, 3, 'AUD', 'Cleo Test', NULL, NULL, NULL, NULL, 0);
INSERT OR IGNORE INTO Orders (OrderID, CustomerID, EnterprisePartnerID, CreatedDateUTC) VALUES
    (901, 901, 1, '2026-11-02 09:00:00'), (902, 902, 1, '2026-11-03 10:00:00'), (903, 903, 1, '2026-11-04 11:00:00');
INSERT OR IGNORE INTO OrderDetail (OrderDetailID, OrderID, IMEI, SerialNumber, DeviceModelID, Price, Status, QuotedDate, InspectedDate) VALUES
    (9011, 901, '353288110000011', 'SN9011', 1, 350, 'Accepted', '2026-11-02 09:00:00', '2026-11-10 09:00:00'),
    (9012, 901, '358538110000012', 'SN9012', 4, 280, 'Accepted', '2026-11-02 09:00:00', '2026-11-10 09:30:00'),
    (9013, 901, '354071150000013', 'SN9013', 3, 420, 'Rejected', '2026-11-02 09:00:00', '2026-11-10 10:00:00'),
    (9021, 902, '353288110000021', 'SN9021', 2, 390, 'Accepted', '2026-11-03 10:00:00', '2026-11-11 09:00:00'),
    (9022, 902, '354071150000022', 'SN9022', 3, 450, 'Accepted', '2026-11-03 10:00:00', '2026-11-11 09:30:00'),
    (9031, 903, '353288110000031', 'SN9031', 1, 340, 'Accepted', '2026-11-04 11:00:00', '2026-11-12 09:00:00'),
    (9032, 903, '358538110000032', 'SN9032', 4, 270, 'Accepted', '2026-11-04 11:00:00', '2026-11-12 09:30:00'),
    (9033, 903, '354071150000033', 'SN9033', 3, 430, 'Quoted', '2026-11-04 11:00:00', NULL);

-- Warehouse_x teams, users, devices, diagnostics, faulty images and report PDFs (issue 15). The tables down to the seeded
-- WarehouseUserRole rows are issue 12's as main holds them, word for word: drop this copy on merge.
CREATE TABLE IF NOT EXISTS Warehouse (
    WarehouseID INTEGER PRIMARY KEY AUTOINCREMENT,
    Warehouse TEXT NOT NULL UNIQUE COLLATE NOCASE,
    Address TEXT,
    EnterpriseID INTEGER REFERENCES Enterprise(EnterpriseID),
    IsActive BIT NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS Roles (
    RoleID INTEGER PRIMARY KEY AUTOINCREMENT,
    Role TEXT NOT NULL UNIQUE COLLATE NOCASE,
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
CREATE TABLE IF NOT EXISTS WarehouseUserRole (
    WarehouseUserID INTEGER PRIMARY KEY REFERENCES WarehouseUser(WarehouseUserID),
    UserRoleID INTEGER NOT NULL REFERENCES Roles(RoleID),
    SubscriberProductID INTEGER NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS Warehouse_xDevice (
    DeviceID INTEGER PRIMARY KEY AUTOINCREMENT,
    UDI TEXT NOT NULL,
    SubscriberProductID INTEGER NOT NULL DEFAULT 0,
    IMEI TEXT,
    CustomIMEI TEXT,
    SerialNumber TEXT,
    DeviceModelID INTEGER REFERENCES PhoneModel(DeviceModelID),
    Make TEXT,
    Model TEXT,
    StorageCapacity TEXT,
    Color TEXT,
    OSVersion TEXT,
    WarehouseID INTEGER,
    UserID INTEGER,
    IsLite BIT NOT NULL DEFAULT 0,
    EraseStartDate DATETIME,
    EraseEndDate DATETIME,
    EraseStatus TEXT,
    ErrorMessage TEXT,
    InspectStartDate DATETIME,
    InspectEndDate DATETIME,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE (UDI, SubscriberProductID)
);
CREATE TABLE IF NOT EXISTS Warehouse_xDiagnosticResult (
    DeviceID INTEGER NOT NULL REFERENCES Warehouse_xDevice(DeviceID),
    DiagnosticTestID INTEGER NOT NULL REFERENCES DiagnosticTest(DiagnosticTestID),
    TestResult BIT NOT NULL,
    UserID INTEGER,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (DeviceID, DiagnosticTestID)
);
CREATE TABLE IF NOT EXISTS Warehouse_xFaultyImage (
    FaultyImageID INTEGER PRIMARY KEY AUTOINCREMENT,
    DeviceID INTEGER NOT NULL REFERENCES Warehouse_xDevice(DeviceID),
    DiagnosticTestID INTEGER NOT NULL REFERENCES DiagnosticTest(DiagnosticTestID),
    Image TEXT NOT NULL,
    IsActive BIT NOT NULL DEFAULT 1,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
INSERT OR IGNORE INTO Enterprise (EnterpriseID, Enterprise) VALUES (121, 'Warehouse_x Other Enterprise');
INSERT OR IGNORE INTO EnterprisePartner (EnterprisePartnerID, EnterpriseID, EnterprisePartner) VALUES (121, 121, 'Warehouse_x Other Partner');
INSERT OR IGNORE INTO Warehouse (WarehouseID, Warehouse, Address, EnterpriseID) VALUES
    (121, 'Warehouse_x Demo', '1 Dock Road', 1), (122, 'Warehouse_x Other', '2 Quay Street', 121);
INSERT OR IGNORE INTO Roles (RoleID, Role) VALUES (1, 'Admin'), (2, 'Inspector');
INSERT OR IGNORE INTO WarehouseUser (WarehouseUserID, WarehouseID, UserName, Password) VALUES
    (121, 121, 'wx.admin', '23m4UFOlc5c+r20CLwSRSNjFoohEuNhdW0k4SxiZo+Y='),
    (122, 121, 'wx.inspector', 'J3Aznp64zkgt9gVkXmYDR6A+tolqvY7XyIl6HAuO2nQ='),
    (123, 122, 'wx.other', '/AXTPMtfIPEcS0Ebe4Qxt0qY+xzF7aQp7tO/3qMnZvk=');
INSERT OR IGNORE INTO WarehouseUserRole (WarehouseUserID, UserRoleID, SubscriberProductID) VALUES (121, 1, 1), (122, 2, 1), (123, 1, 1);
-- Issue 15: the teams of a warehouse and their members (a user is in one team at most)
CREATE TABLE IF NOT EXISTS WarehouseX_Team (
    TeamID INTEGER PRIMARY KEY AUTOINCREMENT,
    WarehouseID INTEGER NOT NULL REFERENCES Warehouse(WarehouseID),
    TeamName TEXT NOT NULL COLLATE NOCASE,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE (WarehouseID, TeamName)
);
CREATE TABLE IF NOT EXISTS WarehouseX_TeamMember (
    TeamID INTEGER NOT NULL REFERENCES WarehouseX_Team(TeamID),
    UserID INTEGER NOT NULL UNIQUE REFERENCES WarehouseUser(WarehouseUserID),
    PRIMARY KEY (TeamID, UserID)
);
-- Two inspected demo devices of warehouse 121 (ids 151 and up): WX-DEMO-0001 failed Display and Front camera, with images of
-- both; WX-DEMO-0002 passed its tests
INSERT OR IGNORE INTO Warehouse_xDevice (DeviceID, UDI, SubscriberProductID, IMEI, SerialNumber, DeviceModelID, Make, Model, StorageCapacity, Color, OSVersion, WarehouseID, UserID) VALUES
    (151, 'WX-DEMO-0001', 1, '358538110000151', 'SNWX0151', 4, 'Samsung', 'Galaxy S21', '128GB', 'Black', 'Android 14', 121, 122),
    (152, 'WX-DEMO-0002', 1, '353288110000152', 'SNWX0152', 1, 'Apple', 'iPhone 12', '64GB', 'Blue', 'iOS 17.1', 121, 122);
INSERT OR IGNORE INTO Warehouse_xDiagnosticResult (DeviceID, DiagnosticTestID, TestResult, UserID) VALUES
    (151, 1, 1, 122), (151, 2, 0, 122), (151, 3, 1, 122), (151, 4, 0, 122), (151, 5, 1, 122), (151, 6, 1, 122), (152, 1, 1, 122), (152, 2, 1, 122), (152, 3, 1, 122);
INSERT OR IGNORE INTO Warehouse_xFaultyImage (FaultyImageID, DeviceID, DiagnosticTestID, Image) VALUES
    (151, 151, 2, 'images/faulty/WX-DEMO-0001-display-1.jpg'), (152, 151, 2, 'images/faulty/WX-DEMO-0001-display-2.jpg'),
    (153, 151, 4, 'images/faulty/WX-DEMO-0001-front-camera.jpg');
