CREATE TABLE Developers (Developer_Id INTEGER PRIMARY KEY, Developer_Name TEXT);
CREATE TABLE Games (Game_Id INTEGER PRIMARY KEY, Game_Name TEXT, Developer_Id INTEGER NOT NULL REFERENCES Developers, Rating INTEGER NOT NULL, Price INTEGER NOT NULL, PlatForm TEXT);
CREATE TABLE SiteUsers (User_Id INTEGER PRIMARY KEY, Email TEXT, Password TEXT, Profile_Pic TEXT);
CREATE TABLE Carts (Cart_Id INTEGER PRIMARY KEY, User_Id INTEGER NOT NULL REFERENCES SiteUsers, Purchase_Date TEXT);
INSERT INTO SiteUsers (Email, Password) VALUES ('Admin', 'Admin');
INSERT INTO Developers (Developer_Name) VALUES ('Northern Lights Studio'), ('Red Kite Games'), ('Harbour Bay Interactive');
