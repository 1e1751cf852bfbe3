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
