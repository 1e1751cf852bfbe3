-- The one schema of both programs, applied at start; tables are named after the model classes.
PRAGMA journal_mode=WAL;
