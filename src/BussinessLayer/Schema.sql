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

-- Online orders and customers (issue 8)
CREATE TABLE IF NOT EXISTS Customer (
    CustomerID INTEGER PRIMARY KEY,
    EnterprisePartnerID INTEGER NOT NULL,
    FirstName TEXT,
    LastName TEXT,
    EmailAddress TEXT NOT NULL COLLATE NOCASE,
    Password TEXT,
    MobileNumber TEXT,
    TheftCheck INTEGER NOT NULL DEFAULT 1,
    DeviceCategoryID INTEGER,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE (EnterprisePartnerID, EmailAddress)
);
CREATE TABLE IF NOT EXISTS SecretCode (
    EmailAddress TEXT NOT NULL COLLATE NOCASE,
    EnterprisePartnerID INTEGER NOT NULL,
    SecretCode TEXT NOT NULL,
    ExpiryDateUTC DATETIME NOT NULL,
    PRIMARY KEY (EmailAddress, EnterprisePartnerID)
);
CREATE TABLE IF NOT EXISTS Orders (
    OrderID INTEGER PRIMARY KEY AUTOINCREMENT,
    CustomerID INTEGER NOT NULL REFERENCES Customer(CustomerID),
    EnterprisePartnerID INTEGER NOT NULL,
    LogisticChoiceKey TEXT,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS OrderDetail (
    OrderDetailID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderID INTEGER NOT NULL REFERENCES Orders(OrderID),
    IMEI TEXT,
    Make TEXT,
    Model TEXT,
    Capacity TEXT,
    DeviceCategoryID INTEGER NOT NULL DEFAULT 1,
    QuotedPrice NUMERIC,
    ActualPrice NUMERIC,
    PercentageDeduction NUMERIC,
    CurrencyID INTEGER,
    CurrencySymbol TEXT,
    OrderStatus TEXT NOT NULL,
    CustomerDocument TEXT,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS WarehouseQuote (
    WarehouseQuoteID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL REFERENCES OrderDetail(OrderDetailID),
    IsUnexpected BIT NOT NULL,
    QuotedPrice NUMERIC,
    CurrencySymbol TEXT,
    IsAccepted BIT NOT NULL,
    DecidedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE (OrderDetailID, IsUnexpected)
);
CREATE TABLE IF NOT EXISTS EmailQueueAttachment (
    EmailQueueID INTEGER NOT NULL REFERENCES EmailQueue(EmailQueueID),
    OrderDetailID INTEGER,
    FileName TEXT NOT NULL,
    FilePath TEXT NOT NULL,
    IsSftpLocation BIT NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS EnterpriseChannelMapping (
    EnterprisePartnerID INTEGER PRIMARY KEY REFERENCES EnterprisePartner(EnterprisePartnerID),
    CurrencyID INTEGER NOT NULL,
    CurrencySymbol TEXT NOT NULL,
    WarehouseRecievedDay INTEGER,
    ReturnKitReceiveDays INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS Warehouse (
    WarehouseID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL REFERENCES EnterprisePartner(EnterprisePartnerID),
    Warehouse TEXT NOT NULL,
    Address1 TEXT, Address2 TEXT, Address3 TEXT, City TEXT, PostCode TEXT, State TEXT
);
INSERT OR IGNORE INTO EnterpriseChannelMapping (EnterprisePartnerID, CurrencyID, CurrencySymbol, WarehouseRecievedDay, ReturnKitReceiveDays) VALUES (1, 1, '€', 14, 7);
INSERT OR IGNORE INTO Warehouse (WarehouseID, EnterprisePartnerID, Warehouse, Address1, Address2, Address3, City, PostCode, State) VALUES
    (1, 1, 'Demo Warehouse', 'Unit 4', 'Dock Road', '', 'Leeds', 'LS1 4AB', 'West Yorkshire');

-- Online lookups, payment, reports, temporary orders, manual IMEI, device images and prepaid numbers (issue 9)
CREATE TABLE IF NOT EXISTS Language (
    LanguageID INTEGER PRIMARY KEY,
    Language TEXT NOT NULL,
    LanguageCode TEXT NOT NULL
);
CREATE TABLE IF NOT EXISTS PartnerLanguage (
    EnterprisePartnerID INTEGER NOT NULL,
    LanguageID INTEGER NOT NULL REFERENCES Language(LanguageID),
    IsDefault BIT NOT NULL DEFAULT 0,
    PRIMARY KEY (EnterprisePartnerID, LanguageID)
);
CREATE TABLE IF NOT EXISTS IdentityType (
    IdentityTypeID INTEGER NOT NULL,
    LanguageID INTEGER NOT NULL REFERENCES Language(LanguageID),
    IdentityType TEXT NOT NULL,
    PRIMARY KEY (IdentityTypeID, LanguageID)
);
CREATE TABLE IF NOT EXISTS Currency (
    CurrencyID INTEGER NOT NULL,
    EnterprisePartnerID INTEGER NOT NULL,
    LanguageID INTEGER NOT NULL REFERENCES Language(LanguageID),
    CurrencyCode TEXT NOT NULL,
    CurrencySymbol TEXT NOT NULL,
    Currency TEXT NOT NULL,
    PRIMARY KEY (CurrencyID, EnterprisePartnerID, LanguageID)
);
CREATE TABLE IF NOT EXISTS StateCode (
    CountryCode TEXT NOT NULL COLLATE NOCASE,
    StateCode TEXT NOT NULL,
    State TEXT NOT NULL,
    PRIMARY KEY (CountryCode, StateCode)
);
CREATE TABLE IF NOT EXISTS PaymentType (
    PaymentTypeID INTEGER PRIMARY KEY,
    EnterprisePartnerID INTEGER NOT NULL,
    CountryCode TEXT NOT NULL COLLATE NOCASE,
    Kind TEXT NOT NULL CHECK (Kind IN ('Payment', 'Shipment')),
    PaymentType TEXT NOT NULL,
    PaymentCode TEXT NOT NULL,
    IsDefault BIT NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS CustomerPaymentInformation (
    CustomerPaymentInformationID INTEGER PRIMARY KEY AUTOINCREMENT,
    CustomerID INTEGER NOT NULL REFERENCES Customer(CustomerID),
    PaymentTypeID INTEGER NOT NULL REFERENCES PaymentType(PaymentTypeID),
    AccountHolderName TEXT,
    AccountNumber TEXT,
    BankCode TEXT,
    IsEncrypted BIT NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Report (
    ReportID INTEGER NOT NULL,
    LanguageID INTEGER NOT NULL REFERENCES Language(LanguageID),
    ReportName TEXT NOT NULL,
    Description TEXT,
    PRIMARY KEY (ReportID, LanguageID)
);
CREATE TABLE IF NOT EXISTS TempOrder (
    TempOrderID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL,
    StoreID INTEGER,
    EmailAddress TEXT COLLATE NOCASE,
    OrderInfo TEXT NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS ManualImei (
    ManualImeiID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL,
    OrderDetailID INTEGER,
    UserID INTEGER,
    IMEI TEXT NOT NULL,
    Remarks TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS OrderDetailImage (
    OrderDetailImageID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL REFERENCES OrderDetail(OrderDetailID),
    ImageType TEXT NOT NULL,
    ImagePath TEXT NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS PrepaidConsumerNumber (
    ConsumerNumber TEXT PRIMARY KEY,
    EnterprisePartnerID INTEGER NOT NULL,
    EmailAddress TEXT NOT NULL COLLATE NOCASE,
    MobileNumber TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE (EnterprisePartnerID, EmailAddress)
);
INSERT OR IGNORE INTO Language (LanguageID, Language, LanguageCode) VALUES
    (1, 'English', 'en'), (2, 'German', 'de'), (3, 'French', 'fr'), (4, 'Spanish', 'es'), (5, 'Italian', 'it');
INSERT OR IGNORE INTO PartnerLanguage (EnterprisePartnerID, LanguageID, IsDefault) VALUES (1, 1, 1), (1, 2, 0);
INSERT OR IGNORE INTO IdentityType (IdentityTypeID, LanguageID, IdentityType) VALUES
    (1, 1, 'Drivers License'), (2, 1, 'Passport'), (3, 1, 'ID card'), (1, 2, 'Führerschein'), (2, 2, 'Reisepass'), (3, 2, 'Personalausweis');
INSERT OR IGNORE INTO Currency (CurrencyID, EnterprisePartnerID, LanguageID, CurrencyCode, CurrencySymbol, Currency) VALUES
    (1, 1, 1, 'EUR', '€', 'Euro'), (2, 1, 1, 'GBP', '£', 'Pound sterling'), (1, 1, 2, 'EUR', '€', 'Euro'), (2, 1, 2, 'GBP', '£', 'Britisches Pfund');
INSERT OR IGNORE INTO StateCode (CountryCode, StateCode, State) VALUES
    ('DE', 'BE', 'Berlin'), ('DE', 'BY', 'Bayern'), ('DE', 'HH', 'Hamburg'), ('GB', 'ENG', 'England'), ('GB', 'SCT', 'Scotland'), ('GB', 'WLS', 'Wales');
INSERT OR IGNORE INTO PaymentType (PaymentTypeID, EnterprisePartnerID, CountryCode, Kind, PaymentType, PaymentCode, IsDefault) VALUES
    (1, 1, 'DE', 'Payment', 'Bank transfer', 'SEPA', 1), (2, 1, 'DE', 'Payment', 'PayPal', 'PAYPAL', 0), (3, 1, 'GB', 'Payment', 'Bank transfer', 'BACS', 1),
    (4, 1, 'DE', 'Shipment', 'Prepaid shipping label', 'PrepaidShippingLabel', 1), (5, 1, 'DE', 'Shipment', 'Return shipping kit', 'ReturnShippingKit', 0),
    (6, 1, 'GB', 'Shipment', 'Prepaid shipping label', 'PrepaidShippingLabel', 1);
INSERT OR IGNORE INTO Report (ReportID, LanguageID, ReportName, Description) VALUES
    (1, 1, 'Orders', 'Orders by status'), (2, 1, 'Quotes', 'Warehouse quotes and decisions'), (1, 2, 'Bestellungen', 'Bestellungen nach Status'), (2, 2, 'Angebote', 'Angebote des Lagers und Entscheidungen');
