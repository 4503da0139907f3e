-- The default save database. DefaultUserData.txt beside this file is this schema as an SQLite
-- file, in Base64 (the format UserDataUpdater.CreateDefaultDB decodes and DBFileConvert writes):
--
--   sqlite3 default.db < DefaultUserData.source.sql && base64 -w0 default.db > DefaultUserData.txt
--
-- Every table ends with the sig column, the signature UserDataUpdater and DataBaseManager keep of
-- the row's other columns and the device's id, and has a primary key (UserDataUpdater.SetSig
-- addresses rows by it). The tables hold no rows: a signature depends on the device, so a shipped
-- row could not pass the checks; a new save gets its first rows from the first run
-- (DataBaseManager.InitTable2, Configurations.InitPrefsData, DefaultDataTable).
-- EndlessTable and EndlessTowerTable are not here: CreateDefaultDB creates them in code.

-- Small pages keep the file small (each table and key index takes a page of its own).
PRAGMA page_size = 1024;

-- Resource name (Coins, Gems, ...) and value.
CREATE TABLE playerResourcesTabel (resourceName VARCHAR PRIMARY KEY, resourceValue INT, sig VARCHAR);
-- Each purchase of gems (DataBaseManager.BuyGems).
CREATE TABLE transactionTable (transactionID INTEGER PRIMARY KEY AUTOINCREMENT, gems INT, time VARCHAR, sig VARCHAR);
-- How many of each monster were collected.
CREATE TABLE playerMonsterTable (monsterID INT PRIMARY KEY, collectNum INT, sig VARCHAR);
-- Monsters seen; viewState 0 until the player has looked at it in the book.
CREATE TABLE monsterSeenTable (monsterID INT PRIMARY KEY, viewState INT, sig VARCHAR);
-- Collected allies (DBCollectedAllyData).
CREATE TABLE collectedAllyTable (allyID INT PRIMARY KEY, monsterID INT, collectedNum INT, level INT, star INT, sig VARCHAR);
-- The heroes the player has, with their level.
CREATE TABLE playerHeroTable (heroID INT PRIMARY KEY, level INT, sig VARCHAR);
-- Hero abilities (DataBaseManager.HeroAbilityLevel); isUnlock and isFTUE are 0 or 1.
CREATE TABLE heroAbilityTable (abilityID INT PRIMARY KEY, heroID INT, learnedLevel INT, isUnlock INT, isFTUE INT, sig VARCHAR);
-- Hero equipment level and star (DBHeroEquipmentData).
CREATE TABLE heroEquipmentTable (id INT PRIMARY KEY, level INT, star INT, sig VARCHAR);
-- Transforms compounded (owned).
CREATE TABLE playerTransformTable (transformID INT PRIMARY KEY, sig VARCHAR);
-- Bombs and potions owned.
CREATE TABLE playerBombTable (bombID INT PRIMARY KEY, own INT, sig VARCHAR);
CREATE TABLE playerPotionTable (potionID INT PRIMARY KEY, own INT, sig VARCHAR);
-- Energy: points owned and the time it is full again (yyyyMMddHHmmss, empty before first use).
CREATE TABLE EnergyTable (id INT PRIMARY KEY, own INT, timestamp VARCHAR, sig VARCHAR);
-- The days of the daily login series claimed, with the time (yyyy-MM-dd HH:mm:ss).
CREATE TABLE loginTable (day INT PRIMARY KEY, loginTime VARCHAR, sig VARCHAR);
-- Store orders until their receipts are settled.
CREATE TABLE orderTable (idx VARCHAR PRIMARY KEY, purchaseData VARCHAR, orderID VARCHAR, productID VARCHAR, signature VARCHAR, sig VARCHAR);
-- Store packs bought (IAPData), by store position.
CREATE TABLE playerIAPTable (id INT PRIMARY KEY, count INT, sig VARCHAR);
-- Task 0: the tutorial's last checkpoint; task 1: the sections unlocked.
CREATE TABLE taskTable (taskID INT PRIMARY KEY, taskValue VARCHAR, sig VARCHAR);
-- Redeem codes used and one-time packages bought.
CREATE TABLE redeemCodeTable (redeemCode VARCHAR PRIMARY KEY, sig VARCHAR);
-- Other saved text by id (1001: the achievements received).
CREATE TABLE extraDataTable (id INT PRIMARY KEY, data VARCHAR, sig VARCHAR);
-- Results of each level in each mode (PlayerLevelData; levelModel is LevelModelType).
CREATE TABLE playerLevelTable (levelID INT, levelModel INT, star INT, score INT, shareState INT, sig VARCHAR, PRIMARY KEY (levelID, levelModel));
