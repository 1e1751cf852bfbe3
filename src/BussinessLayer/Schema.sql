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

-- Shipments and self-service portal (issue 18): carrier shipments and their labels, shipment documents, return batches and kits, order-detail status history, inspections and fault images
CREATE TABLE IF NOT EXISTS PartnerWarehouse (
    EnterprisePartnerID INTEGER PRIMARY KEY,
    Warehouse TEXT, Address1 TEXT, Address2 TEXT, City TEXT, StateCode TEXT, PostCode TEXT
);
CREATE TABLE IF NOT EXISTS Shipment (
    ShipmentDetailId INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL,
    LogisticChoiceKey TEXT NOT NULL,
    ShipmentReference TEXT,
    ShipmentId TEXT,
    TrackingNoReference TEXT,
    DocketImage TEXT,
    HandlingInstructions TEXT,
    ProductKey TEXT,
    LabelRequestId TEXT,
    LabelUrl TEXT,
    Status TEXT NOT NULL DEFAULT 'Booked',
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS ShipmentError (
    ShipmentErrorID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER, RequestApiUrl TEXT, Code TEXT, Message TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS LogisticRequestResponse (
    LogisticRequestResponseID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER, Verb TEXT, Direction TEXT, Api TEXT, Body TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS ShipmentDocument (
    ShipmentDocumentID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL,
    ShopperTrackNo TEXT,
    ShipmentTrackNo TEXT,
    ShipmentNo TEXT NOT NULL,
    LogisticChoice TEXT NOT NULL,
    FTPId TEXT NOT NULL DEFAULT '0',
    DocumentStatus TEXT NOT NULL DEFAULT 'New',
    StatusDateUTC DATETIME
);
CREATE TABLE IF NOT EXISTS ReturnShipmentBatchDetail (
    ReturnShipmentBatchID INTEGER NOT NULL,
    OrderDetailID INTEGER NOT NULL,
    ShipmentTrackNo TEXT,
    Status TEXT NOT NULL DEFAULT 'Dispatched',
    ReceivedDateUTC DATETIME,
    PRIMARY KEY (ReturnShipmentBatchID, OrderDetailID)
);
CREATE TABLE IF NOT EXISTS ReturnKitRequest (
    OrderDetailID INTEGER PRIMARY KEY,
    Address1 TEXT, Address2 TEXT, City TEXT, StateCode TEXT, PostCode TEXT,
    RequestedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS OrderDetailStatusHistory (
    OrderDetailStatusHistoryID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL,
    Status TEXT NOT NULL,
    Remarks TEXT,
    StatusDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS InspectionResult (
    InspectionResultID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID TEXT NOT NULL,
    EnterprisePartnerID INTEGER NOT NULL,
    Grade TEXT,
    Comments TEXT,
    InspectedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS FaultImage (
    FaultImageID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL,
    ImageURL TEXT NOT NULL,
    Comments TEXT,
    UploadedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
-- No route of these programs books IDT or EPICORE shipments, files shipment documents, makes return batches, inspects
-- or photographs devices: the seeded orders 901-903 get some (the stand-in carriers hold the same consignments)
INSERT OR IGNORE INTO PartnerWarehouse (EnterprisePartnerID, Warehouse, Address1, City, StateCode, PostCode) VALUES
    (1, 'Demo Partner Warehouse', '20 Depot Road', 'Alexandria', 'NSW', '2015');
INSERT OR IGNORE INTO Shipment (ShipmentDetailId, OrderDetailID, LogisticChoiceKey, ShipmentReference, ShipmentId, TrackingNoReference, DocketImage, HandlingInstructions, ProductKey, Status, CreatedDateUTC) VALUES
    (9021, 9021, 'IDT', 'JS-1902', 'CN2021', 'CN2021', 'docketimages/CN2021', 'Fragile: phone with lithium battery', 'IDT-ROAD', 'Delivered', '2026-11-05 09:00:00'),
    (9022, 9022, 'IDT', 'JS-1902', 'CN2022', 'CN2022', 'docketimages/CN2022', 'Keep dry', 'IDT-ROAD', 'In transit', '2026-11-05 09:05:00'),
    (9031, 9031, 'EPICORE', '109031', 'EP9031', 'EP9031', 'docket/109031', 'Identity check on delivery', 'EPI-ID', 'Booked', '2026-11-06 10:00:00');
INSERT OR IGNORE INTO ShipmentDocument (ShipmentDocumentID, OrderDetailID, ShopperTrackNo, ShipmentTrackNo, ShipmentNo, LogisticChoice, FTPId) VALUES
    (1, 9011, 'SH-9011', 'CP000000901AU', '000901', 'ShopifyAusPost', '1'),
    (2, 9021, 'SH-9021', 'CN2021', 'CN2021', 'ShopifyIDmax', '2'),
    (3, 9022, 'SH-9022', 'CN2022', 'CN2022', 'ShopifyIDmax', '2'),
    (4, 9031, 'SH-9031', 'DHL9031', 'DHL9031', 'DHL', '0'),
    (5, 9032, 'SH-9032', 'DHL9032', 'DHL9032', 'DHL', '0');
INSERT OR IGNORE INTO ReturnShipmentBatchDetail (ReturnShipmentBatchID, OrderDetailID, ShipmentTrackNo) VALUES
    (1, 9011, 'CP000000901AU'), (1, 9012, 'CP000000902AU'), (2, 9021, 'CN2021');
INSERT OR IGNORE INTO OrderDetailStatusHistory (OrderDetailStatusHistoryID, OrderDetailID, Status, Remarks, StatusDateUTC) VALUES
    (9011, 9011, 'Quoted', 'Online quote', '2026-11-02 09:00:00'), (9012, 9011, 'Received', 'At the warehouse', '2026-11-08 12:00:00'),
    (9013, 9011, 'Accepted', 'Inspected, grade B', '2026-11-10 09:00:00'), (9021, 9012, 'Quoted', 'Online quote', '2026-11-02 09:00:00');
INSERT OR IGNORE INTO InspectionResult (InspectionResultID, OrderDetailID, EnterprisePartnerID, Grade, Comments, InspectedDateUTC) VALUES
    (9011, '9011', 1, 'C', 'Screen scratched, rear camera blurred', '2026-11-09 15:00:00'),
    (9012, '9011', 1, 'B', 'Camera passed on a second inspection', '2026-11-10 09:00:00'),
    (9013, '9012', 1, 'A', 'No faults found', '2026-11-10 09:30:00');
INSERT OR IGNORE INTO FaultImage (FaultImageID, OrderDetailID, ImageURL, Comments, UploadedDateUTC) VALUES
    (1, 9011, '/images/faults/9011-front.jpg', 'Scratched screen', '2026-11-09 15:01:00'),
    (2, 9011, '/images/faults/9011-back.jpg', 'Rear camera', '2026-11-09 15:02:00'),
    (3, 9011, '/images/faults/9011-side.jpg', 'Dent on the frame', '2026-11-09 15:03:00'),
    (4, 9013, '/images/faults/9013-front.jpg', 'Cracked screen', '2026-11-10 10:00:00');
