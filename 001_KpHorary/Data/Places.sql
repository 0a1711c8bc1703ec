-- The place database: countries, their states, time zones and places. Made into Data/Places.db at build.
CREATE TABLE Country (CountryId TEXT PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE State (CountryId TEXT NOT NULL, StateId TEXT NOT NULL, Name TEXT NOT NULL, PRIMARY KEY (CountryId, StateId));
-- East is 1 for a zone east of Greenwich, 0 for west.
CREATE TABLE TimeZone (ZoneId INTEGER PRIMARY KEY, Name TEXT NOT NULL, Hours INTEGER NOT NULL, Minutes INTEGER NOT NULL, East INTEGER NOT NULL);
-- Latitude and Longitude are "DDD:MM:SS"; one place has IsDefault = 1.
CREATE TABLE Place (PlaceId INTEGER PRIMARY KEY, CountryId TEXT NOT NULL, StateId TEXT NOT NULL, Name TEXT NOT NULL,
  Latitude TEXT NOT NULL, LatDir TEXT NOT NULL, Longitude TEXT NOT NULL, LongDir TEXT NOT NULL,
  Elevation INTEGER NOT NULL DEFAULT 0, ZoneId INTEGER NOT NULL, IsDefault INTEGER NOT NULL DEFAULT 0);

INSERT INTO Country VALUES ('IN', 'India'), ('US', 'United States'), ('GB', 'United Kingdom');
INSERT INTO State VALUES ('IN', 'TN', 'Tamil Nadu'), ('IN', 'KA', 'Karnataka'), ('IN', 'MH', 'Maharashtra'),
  ('IN', 'DL', 'Delhi'), ('US', 'NY', 'New York'), ('US', 'CA', 'California'), ('GB', 'ENG', 'England');
INSERT INTO TimeZone VALUES (1, 'IST', 5, 30, 1), (2, 'EST', 5, 0, 0), (3, 'PST', 8, 0, 0), (4, 'GMT', 0, 0, 1);
INSERT INTO Place (CountryId, StateId, Name, Latitude, LatDir, Longitude, LongDir, Elevation, ZoneId, IsDefault) VALUES
  ('IN', 'TN', 'Chennai', '013:05:00', 'N', '080:17:00', 'E', 6, 1, 1),
  ('IN', 'TN', 'Coimbatore', '011:01:00', 'N', '076:58:00', 'E', 411, 1, 0),
  ('IN', 'TN', 'Madurai', '009:56:00', 'N', '078:07:00', 'E', 101, 1, 0),
  ('IN', 'KA', 'Bangalore', '012:58:00', 'N', '077:35:00', 'E', 920, 1, 0),
  ('IN', 'KA', 'Mysore', '012:18:00', 'N', '076:39:00', 'E', 763, 1, 0),
  ('IN', 'MH', 'Mumbai', '019:05:00', 'N', '072:53:00', 'E', 14, 1, 0),
  ('IN', 'MH', 'Pune', '018:31:00', 'N', '073:51:00', 'E', 560, 1, 0),
  ('IN', 'DL', 'New Delhi', '028:37:00', 'N', '077:13:00', 'E', 216, 1, 0),
  ('US', 'NY', 'New York', '040:43:00', 'N', '074:00:00', 'W', 10, 2, 0),
  ('US', 'CA', 'Los Angeles', '034:03:00', 'N', '118:15:00', 'W', 71, 3, 0),
  ('GB', 'ENG', 'London', '051:30:00', 'N', '000:07:00', 'W', 11, 4, 0);
