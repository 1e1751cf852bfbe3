-- The one schema of both programs, applied at start; tables are named after the model classes.
PRAGMA journal_mode=WAL;

-- Phone catalogue (shared by the support tool and the Common service)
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

-- Partner price lists, device locations, tradability requests and the mail queue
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

-- TAC codes, device images, grading tests, mCheck results and tracked IPs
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

-- Payment file generation: customers, orders and their payment information (shared with the online orders), payment types, payment files and their rows
CREATE TABLE IF NOT EXISTS Customer (
    CustomerID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER,
    FirstName TEXT,
    LastName TEXT,
    EmailAddress TEXT COLLATE NOCASE,
    Password TEXT,
    MobileNumber TEXT,
    Address1 TEXT,
    Address2 TEXT,
    Address3 TEXT,
    City TEXT,
    StateCode TEXT,
    PostCode TEXT,
    Country TEXT,
    IdentityType TEXT,
    IDNumber TEXT,
    PlaceNumber TEXT,
    TheftCheck INTEGER NOT NULL DEFAULT 1,
    DeviceCategoryID INTEGER,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedDateUTC DATETIME
);
CREATE TABLE IF NOT EXISTS Orders (
    OrderID INTEGER PRIMARY KEY AUTOINCREMENT,
    CustomerID INTEGER REFERENCES Customer(CustomerID),
    EnterprisePartnerID INTEGER,
    OrderStatus TEXT,
    PaymentType TEXT,
    LogisticChoiceKey TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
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
    InspectedDate DATETIME,
    Make TEXT,
    Model TEXT,
    Capacity TEXT,
    DeviceCategoryID INTEGER NOT NULL DEFAULT 1,
    QuotedPrice NUMERIC,
    ActualPrice NUMERIC,
    PercentageDeduction NUMERIC,
    CurrencyID INTEGER,
    CurrencySymbol TEXT,
    OrderStatus TEXT,
    CustomerDocument TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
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
    PartnerPaymentTypeID INTEGER REFERENCES PartnerPaymentType(PaymentTypeID),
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
-- Three customers with inspected, accepted orders (as gateway/SaveInspection and an accepted quote leave them); Ann's bank details are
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
-- Retail stores: store trade-ins and their back of house (boxes, lost devices, asset tags, notifications), rejected temporary retail orders
CREATE TABLE IF NOT EXISTS RetailBox (
    BoxID INTEGER PRIMARY KEY AUTOINCREMENT,
    StoreID INTEGER NOT NULL REFERENCES Store(StoreID),
    BoxName TEXT,
    ClosedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS RetailOrderDetail (
    OrderDetailID INTEGER PRIMARY KEY AUTOINCREMENT,
    TransactionId TEXT NOT NULL UNIQUE,
    StoreID INTEGER NOT NULL REFERENCES Store(StoreID),
    FirstName TEXT,
    LastName TEXT,
    EmailAddress TEXT,
    IDnumber TEXT,
    Address1 TEXT,
    Address2 TEXT,
    PlaceNumber TEXT,
    City TEXT,
    StateCode TEXT,
    PostCode TEXT,
    DeviceID INTEGER NOT NULL DEFAULT 0,
    DeviceFUllName TEXT,
    SerialNumber TEXT NOT NULL,
    TAC TEXT,
    CurrencySymbol TEXT,
    QuotedPrice NUMERIC NOT NULL DEFAULT 0,
    OrderStatus TEXT NOT NULL DEFAULT 'In store',
    BoxID INTEGER REFERENCES RetailBox(BoxID),
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS RetailLostDevice (
    LostDeviceID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL UNIQUE REFERENCES RetailOrderDetail(OrderDetailID),
    Reason TEXT,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS RetailAssetsDetail (
    AssetsID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL UNIQUE REFERENCES RetailOrderDetail(OrderDetailID),
    Asset TEXT NOT NULL,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS RetailBohNotification (
    BohNotificationID INTEGER PRIMARY KEY AUTOINCREMENT,
    StoreID INTEGER NOT NULL REFERENCES Store(StoreID),
    OrderDetailID INTEGER,
    Notification TEXT NOT NULL,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS RetailTempOrderRejected (
    TempOrderID INTEGER PRIMARY KEY,
    Reason TEXT,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
-- Corporate trade-in: customers, supervisors and their customers, partners' mail settings, baskets of quoted devices, orders, carrier shipments and tracking events; countries and currencies
CREATE TABLE IF NOT EXISTS CorporateCustomer (
    CorporateCustomerID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL REFERENCES EnterprisePartner(EnterprisePartnerID),
    FirstName TEXT,
    LastName TEXT,
    EmailAddress TEXT NOT NULL COLLATE NOCASE,
    Password TEXT,
    IsActive BIT NOT NULL DEFAULT 1,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS CorporateSupervisor (
    CorporateSupervisorID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL REFERENCES EnterprisePartner(EnterprisePartnerID),
    FirstName TEXT,
    LastName TEXT,
    EmailAddress TEXT NOT NULL COLLATE NOCASE,
    IsAllSellerAllow BIT NOT NULL DEFAULT 0,
    IsActive BIT NOT NULL DEFAULT 1,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS CorporateSupervisorCustomer (
    CorporateSupervisorID INTEGER NOT NULL REFERENCES CorporateSupervisor(CorporateSupervisorID),
    CorporateCustomerID INTEGER NOT NULL REFERENCES CorporateCustomer(CorporateCustomerID),
    PRIMARY KEY (CorporateSupervisorID, CorporateCustomerID)
);
CREATE TABLE IF NOT EXISTS CorporateMailSetting (
    EnterprisePartnerID INTEGER PRIMARY KEY REFERENCES EnterprisePartner(EnterprisePartnerID),
    SmtpHost TEXT NOT NULL,
    SmtpPort INTEGER NOT NULL,
    EnableSsl BIT NOT NULL DEFAULT 0,
    UserName TEXT,
    Password TEXT,
    FromAddress TEXT NOT NULL,
    FromName TEXT,
    UpdatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS CorporateBasket (
    CorporateBasketID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL REFERENCES EnterprisePartner(EnterprisePartnerID),
    CorporateCustomerID INTEGER NOT NULL REFERENCES CorporateCustomer(CorporateCustomerID),
    QuoteValue NUMERIC NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS CorporateQuote (
    CorporateQuoteID INTEGER PRIMARY KEY AUTOINCREMENT,
    CorporateBasketID INTEGER NOT NULL REFERENCES CorporateBasket(CorporateBasketID),
    DeviceModelID INTEGER NOT NULL REFERENCES PhoneModel(DeviceModelID),
    Grade TEXT NOT NULL,
    UDI TEXT,
    IMEI TEXT,
    ListPrice NUMERIC NOT NULL,
    PercentageDeduction NUMERIC NOT NULL,
    QuotedPrice NUMERIC NOT NULL
);
CREATE TABLE IF NOT EXISTS CorporateOrder (
    CorporateOrderID INTEGER PRIMARY KEY AUTOINCREMENT,
    CorporateBasketID INTEGER NOT NULL UNIQUE REFERENCES CorporateBasket(CorporateBasketID),
    OrderNo TEXT NOT NULL UNIQUE,
    Status TEXT NOT NULL,
    OrderValue NUMERIC NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    CompletedDateUTC DATETIME,
    ConfirmedDateUTC DATETIME
);
CREATE TABLE IF NOT EXISTS CorporateShipment (
    CorporateShipmentID INTEGER PRIMARY KEY AUTOINCREMENT,
    CorporateOrderID INTEGER NOT NULL REFERENCES CorporateOrder(CorporateOrderID),
    ShipmentID TEXT NOT NULL,
    TrackingNumber TEXT NOT NULL UNIQUE,
    PickupID TEXT,
    PickupDate TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS CorporateTrackingEvent (
    CorporateShipmentID INTEGER NOT NULL REFERENCES CorporateShipment(CorporateShipmentID),
    EventDate TEXT NOT NULL,
    Location TEXT,
    Description TEXT NOT NULL
);
CREATE TABLE IF NOT EXISTS Currency (
    CurrencyID INTEGER PRIMARY KEY,
    Currency TEXT NOT NULL,
    CurrencyCode TEXT NOT NULL UNIQUE,
    CurrencySymbol TEXT NOT NULL
);
CREATE TABLE IF NOT EXISTS Country (
    CountryID INTEGER PRIMARY KEY,
    Country TEXT NOT NULL,
    CountryCode TEXT NOT NULL UNIQUE COLLATE NOCASE,
    CurrencyID INTEGER NOT NULL REFERENCES Currency(CurrencyID)
);
INSERT OR IGNORE INTO Currency (CurrencyID, Currency, CurrencyCode, CurrencySymbol) VALUES
    (1, 'Australian dollar', 'AUD', '$'), (2, 'Euro', 'EUR', '€'), (3, 'Pound sterling', 'GBP', '£'), (4, 'US dollar', 'USD', '$'), (5, 'New Zealand dollar', 'NZD', '$');
INSERT OR IGNORE INTO Country (CountryID, Country, CountryCode, CurrencyID) VALUES
    (1, 'Australia', 'AU', 1), (2, 'Germany', 'DE', 2), (3, 'Ireland', 'IE', 2), (4, 'United Kingdom', 'GB', 3), (5, 'United States', 'US', 4), (6, 'New Zealand', 'NZ', 5);
-- Customers, due diligence, newsletter, warehouse inspection results, test tooltips, location notifications
CREATE TABLE IF NOT EXISTS DuediligenceQuestion (
    DuediligenceQuestionID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL,
    Question TEXT NOT NULL,
    IsMandatory BIT NOT NULL DEFAULT 1,
    SequenceID INTEGER
);
CREATE TABLE IF NOT EXISTS DuediligenceAnswer (
    ApplicationID TEXT NOT NULL,
    DuediligenceQuestionID INTEGER NOT NULL REFERENCES DuediligenceQuestion(DuediligenceQuestionID),
    Answer TEXT NOT NULL,
    AnsweredDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (ApplicationID, DuediligenceQuestionID)
);
CREATE TABLE IF NOT EXISTS NewsletterSubscriber (
    NewsletterSubscriberID INTEGER PRIMARY KEY AUTOINCREMENT,
    EnterprisePartnerID INTEGER NOT NULL,
    EmailAddress TEXT NOT NULL COLLATE NOCASE,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE (EnterprisePartnerID, EmailAddress)
);
CREATE TABLE IF NOT EXISTS TestToolTip (
    EnterprisePartnerID INTEGER NOT NULL,
    TestID INTEGER NOT NULL,
    LanguageID INTEGER NOT NULL,
    TestToolTipDetail TEXT NOT NULL,
    PRIMARY KEY (EnterprisePartnerID, TestID, LanguageID)
);
CREATE TABLE IF NOT EXISTS PartnerSupportEmail (
    EnterprisePartnerID INTEGER PRIMARY KEY,
    SupportEmail TEXT NOT NULL
);
INSERT OR IGNORE INTO TestToolTip (EnterprisePartnerID, TestID, LanguageID, TestToolTipDetail) VALUES
    (1, 1, 1, 'Check that the whole display lights up and responds to touch'), (1, 2, 1, 'Take a photo with the front and the rear camera'),
    (1, 3, 1, 'The battery should hold at least 80 % of its capacity'), (1, 4, 1, 'Look for cracks, dents and deep scratches'),
    (1, 1, 2, 'Prüfen Sie, ob das ganze Display leuchtet und auf Berührung reagiert'), (1, 2, 2, 'Machen Sie ein Foto mit der Front- und der Rückkamera');
INSERT OR IGNORE INTO DuediligenceQuestion (DuediligenceQuestionID, EnterprisePartnerID, Question, IsMandatory, SequenceID) VALUES
    (1, 1, 'Is the device your own property?', 1, 1), (2, 1, 'Has the device been reported lost or stolen?', 1, 2),
    (3, 1, 'Where did you buy the device?', 0, 3);
INSERT OR IGNORE INTO PartnerSupportEmail (EnterprisePartnerID, SupportEmail) VALUES (1, 'support@demo-partner.example');

-- Warehouse_x: warehouses and their users with their roles, the orders and order details looked up, the
-- devices the Warehouse_x app registers, their diagnostic test results, warehouse process logs and uploaded reports.
-- Customer, Orders and OrderDetail are those of the payment files; Warehouse, WarehouseUser and DeviceLockStatus those of the warehouse;
-- WarehouseUserRole gives a warehouse user the role and subscriber product of the Warehouse_x app.
CREATE TABLE IF NOT EXISTS DeviceLockStatus (
    IMEI TEXT PRIMARY KEY,
    IsFMIPLocked BIT NOT NULL DEFAULT 0,
    IsLostStolen BIT NOT NULL DEFAULT 0,
    UpdatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Warehouse (
    WarehouseID INTEGER PRIMARY KEY AUTOINCREMENT,
    Warehouse TEXT NOT NULL UNIQUE COLLATE NOCASE,
    Address TEXT,
    EnterpriseID INTEGER REFERENCES Enterprise(EnterpriseID),
    IsActive BIT NOT NULL DEFAULT 1,
    EnterprisePartnerID INTEGER REFERENCES EnterprisePartner(EnterprisePartnerID),
    Address1 TEXT, Address2 TEXT, Address3 TEXT, City TEXT, PostCode TEXT, State TEXT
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
CREATE TABLE IF NOT EXISTS WarehouseProcessLog (
    WarehouseProcessLogID INTEGER PRIMARY KEY AUTOINCREMENT,
    UserID INTEGER,
    WarehouseID INTEGER,
    UDI TEXT NOT NULL,
    Process TEXT NOT NULL,
    Details TEXT,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Warehouse_xReport (
    Warehouse_xReportID INTEGER PRIMARY KEY AUTOINCREMENT,
    UDI TEXT,
    WarehouseID INTEGER,
    UserID INTEGER,
    SubscriberProductID INTEGER,
    FileName TEXT NOT NULL,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
-- Warehouse_x roles and devices: the permissions of each role, the faulty images of a device's failed tests, batches of devices
CREATE TABLE IF NOT EXISTS RolePermission (
    RoleID INTEGER NOT NULL REFERENCES Roles(RoleID),
    Permission TEXT NOT NULL COLLATE NOCASE,
    PRIMARY KEY (RoleID, Permission)
);
CREATE TABLE IF NOT EXISTS Warehouse_xFaultyImage (
    FaultyImageID INTEGER PRIMARY KEY AUTOINCREMENT,
    DeviceID INTEGER NOT NULL REFERENCES Warehouse_xDevice(DeviceID),
    DiagnosticTestID INTEGER NOT NULL REFERENCES DiagnosticTest(DiagnosticTestID),
    Image TEXT NOT NULL,
    IsActive BIT NOT NULL DEFAULT 1,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Warehouse_xBatch (
    BatchID TEXT NOT NULL,
    DeviceID INTEGER NOT NULL REFERENCES Warehouse_xDevice(DeviceID),
    UserID INTEGER,
    WarehouseID INTEGER,
    CreatedDateUTC DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (BatchID, DeviceID)
);
-- Demo rows no route creates (ids 121 and up): a second enterprise and partner; a customer of each partner
-- with an order (the customer is the order detail's CreatedBy); a warehouse of each enterprise; roles; warehouse users with
-- passwords encrypted with the shipped CryptoKey: wx.admin / wx-admin-1, wx.inspector / wx-inspector-1, wx.other / wx-other-1
INSERT OR IGNORE INTO Enterprise (EnterpriseID, Enterprise) VALUES (121, 'Warehouse_x Other Enterprise');
INSERT OR IGNORE INTO EnterprisePartner (EnterprisePartnerID, EnterpriseID, EnterprisePartner) VALUES (121, 121, 'Warehouse_x Other Partner');
INSERT OR IGNORE INTO Customer (CustomerID, EnterprisePartnerID, FirstName, LastName, EmailAddress) VALUES
    (121, 1, 'Wendy', 'Demo', 'wendy@example.com'), (122, 121, 'Otto', 'Other', 'otto@example.com');
INSERT OR IGNORE INTO Orders (OrderID, CustomerID, EnterprisePartnerID) VALUES (121, 121, 1), (122, 122, 121);
INSERT OR IGNORE INTO OrderDetail (OrderDetailID, OrderID, IMEI, DeviceModelID, Price, Status) VALUES
    (1211, 121, '353288110001211', 1, 400, 'Accepted'), (1212, 121, '354071150001212', 3, 550, 'Received'), (1221, 122, '358538110001221', 4, 300, 'Accepted');
INSERT OR IGNORE INTO Warehouse (WarehouseID, Warehouse, Address, EnterpriseID) VALUES
    (121, 'Warehouse_x Demo', '1 Dock Road', 1), (122, 'Warehouse_x Other', '2 Quay Street', 121);
INSERT OR IGNORE INTO Roles (RoleID, Role) VALUES (1, 'Admin'), (2, 'Inspector');
INSERT OR IGNORE INTO WarehouseUser (WarehouseUserID, WarehouseID, UserName, Password) VALUES
    (121, 121, 'wx.admin', '23m4UFOlc5c+r20CLwSRSNjFoohEuNhdW0k4SxiZo+Y='),
    (122, 121, 'wx.inspector', 'J3Aznp64zkgt9gVkXmYDR6A+tolqvY7XyIl6HAuO2nQ='),
    (123, 122, 'wx.other', '/AXTPMtfIPEcS0Ebe4Qxt0qY+xzF7aQp7tO/3qMnZvk=');
INSERT OR IGNORE INTO WarehouseUserRole (WarehouseUserID, UserRoleID, SubscriberProductID) VALUES (121, 1, 1), (122, 2, 1), (123, 1, 1);
-- Warehouse: warehouses and their users (passwords encrypted with CryptoLib; the seeded user's is "warehouse-demo" under the shipped
-- CryptoKey), the Grading tests a device category gets, orders and their devices (Orders/OrderDetail, shared with the online orders),
-- FMIP and lost/stolen state per IMEI, inspections, boxes, pictures of failed tests and the latest label of each device
CREATE TABLE IF NOT EXISTS WarehouseGrading (
    GradingID INTEGER NOT NULL REFERENCES Grading(GradingID),
    DeviceCategoryID INTEGER NOT NULL,
    DeviceCategoryType INTEGER NOT NULL,
    PRIMARY KEY (GradingID, DeviceCategoryID, DeviceCategoryType)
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
-- Warehouse reports: customers of the orders (their details encrypted with CryptoLib, shared with the online orders),
-- unexpected devices, the partners' channel types, notes on transactions and the sales of devices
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
-- No route sells devices: sales of three of the seeded orders' accepted devices
INSERT OR IGNORE INTO DeviceSale (DeviceSaleID, OrderDetailID, BuyerEmail, SalePrice, SoldDateUTC) VALUES
    (901, 9011, 'dana.buyer@example.com', 420, '2026-12-01 10:00:00'), (902, 9021, 'eli.buyer@example.com', 455, '2026-12-02 11:00:00'),
    (903, 9031, 'dana.buyer@example.com', 410, '2026-12-03 12:00:00');

-- Warehouse_x teams, users, devices, diagnostics, faulty images and report PDFs: the teams of a warehouse and their
-- members (a user is in one team at most)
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

-- Online orders and customers
CREATE TABLE IF NOT EXISTS SecretCode (
    EmailAddress TEXT NOT NULL COLLATE NOCASE,
    EnterprisePartnerID INTEGER NOT NULL,
    SecretCode TEXT NOT NULL,
    ExpiryDateUTC DATETIME NOT NULL,
    PRIMARY KEY (EmailAddress, EnterprisePartnerID)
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
INSERT OR IGNORE INTO EnterpriseChannelMapping (EnterprisePartnerID, CurrencyID, CurrencySymbol, WarehouseRecievedDay, ReturnKitReceiveDays) VALUES (1, 1, '$', 14, 7);
INSERT OR IGNORE INTO Warehouse (WarehouseID, EnterprisePartnerID, Warehouse, Address1, Address2, Address3, City, PostCode, State) VALUES
    (3, 1, 'Demo Warehouse', 'Unit 4', 'Dock Road', '', 'Leeds', 'LS1 4AB', 'West Yorkshire');

-- Online lookups, payment, reports, temporary orders, manual IMEI, device images and prepaid numbers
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
CREATE TABLE IF NOT EXISTS StateCode (
    CountryCode TEXT NOT NULL COLLATE NOCASE,
    StateCode TEXT NOT NULL,
    State TEXT NOT NULL,
    PRIMARY KEY (CountryCode, StateCode)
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
CREATE TABLE IF NOT EXISTS PartnerCurrency (
    CurrencyID INTEGER NOT NULL,
    EnterprisePartnerID INTEGER NOT NULL,
    LanguageID INTEGER NOT NULL REFERENCES Language(LanguageID),
    CurrencyCode TEXT NOT NULL,
    CurrencySymbol TEXT NOT NULL,
    Currency TEXT NOT NULL,
    PRIMARY KEY (CurrencyID, EnterprisePartnerID, LanguageID)
);
INSERT OR IGNORE INTO PartnerCurrency (CurrencyID, EnterprisePartnerID, LanguageID, CurrencyCode, CurrencySymbol, Currency) VALUES
    (1, 1, 1, 'EUR', '€', 'Euro'), (2, 1, 1, 'GBP', '£', 'Pound sterling'), (1, 1, 2, 'EUR', '€', 'Euro'), (2, 1, 2, 'GBP', '£', 'Britisches Pfund');
INSERT OR IGNORE INTO StateCode (CountryCode, StateCode, State) VALUES
    ('DE', 'BE', 'Berlin'), ('DE', 'BY', 'Bayern'), ('DE', 'HH', 'Hamburg'), ('GB', 'ENG', 'England'), ('GB', 'SCT', 'Scotland'), ('GB', 'WLS', 'Wales');
CREATE TABLE IF NOT EXISTS PartnerPaymentType (
    PaymentTypeID INTEGER PRIMARY KEY,
    EnterprisePartnerID INTEGER NOT NULL,
    CountryCode TEXT NOT NULL COLLATE NOCASE,
    Kind TEXT NOT NULL CHECK (Kind IN ('Payment', 'Shipment')),
    PaymentType TEXT NOT NULL,
    PaymentCode TEXT NOT NULL,
    IsDefault BIT NOT NULL DEFAULT 0
);
INSERT OR IGNORE INTO PartnerPaymentType (PaymentTypeID, EnterprisePartnerID, CountryCode, Kind, PaymentType, PaymentCode, IsDefault) VALUES
    (1, 1, 'DE', 'Payment', 'Bank transfer', 'SEPA', 1), (2, 1, 'DE', 'Payment', 'PayPal', 'PAYPAL', 0), (3, 1, 'GB', 'Payment', 'Bank transfer', 'BACS', 1),
    (4, 1, 'DE', 'Shipment', 'Prepaid shipping label', 'PrepaidShippingLabel', 1), (5, 1, 'DE', 'Shipment', 'Return shipping kit', 'ReturnShippingKit', 0),
    (6, 1, 'GB', 'Shipment', 'Prepaid shipping label', 'PrepaidShippingLabel', 1);
INSERT OR IGNORE INTO Report (ReportID, LanguageID, ReportName, Description) VALUES
    (1, 1, 'Orders', 'Orders by status'), (2, 1, 'Quotes', 'Warehouse quotes and decisions'), (1, 2, 'Bestellungen', 'Bestellungen nach Status'), (2, 2, 'Angebote', 'Angebote des Lagers und Entscheidungen');

-- Shipments and self-service portal: carrier shipments and their labels, shipment documents, return batches and kits, order-detail status history, inspections and fault images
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
-- No route of these programs books IDT or EPICORE shipments, files shipment documents or makes return batches: the seeded
-- orders 901-903 get some (the stand-in carriers hold the same consignments); their status history, inspections and pictures
-- (which gateway/SaveInspection and gateway/SaveTestFailedImageDetail make for an order) give the portal something to show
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
INSERT OR IGNORE INTO TestFailedImage (TestFailedImageID, OrderDetailID, TestID, ImageName, ImageURL, CreatedDateUTC) VALUES
    (9011, 9011, 1, '9011-front.jpg', '/images/faults/9011-front.jpg', '2026-11-09 15:01:00'),
    (9012, 9011, 2, '9011-back.jpg', '/images/faults/9011-back.jpg', '2026-11-09 15:02:00'),
    (9013, 9011, 4, '9011-side.jpg', '/images/faults/9011-side.jpg', '2026-11-09 15:03:00'),
    (9014, 9013, 1, '9013-front.jpg', '/images/faults/9013-front.jpg', '2026-11-10 10:00:00');
-- Each Status an order detail is given (a new one's, then each change) leaves a row in its status history
CREATE TRIGGER IF NOT EXISTS OrderDetailStatusAdded AFTER INSERT ON OrderDetail WHEN NEW.Status IS NOT NULL
BEGIN INSERT INTO OrderDetailStatusHistory (OrderDetailID, Status) VALUES (NEW.OrderDetailID, NEW.Status); END;
CREATE TRIGGER IF NOT EXISTS OrderDetailStatusChanged AFTER UPDATE OF Status ON OrderDetail WHEN NEW.Status IS NOT OLD.Status AND NEW.Status IS NOT NULL
BEGIN INSERT INTO OrderDetailStatusHistory (OrderDetailID, Status) VALUES (NEW.OrderDetailID, NEW.Status); END;
