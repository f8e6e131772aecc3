/*
 * Keeps the logged-in user's data in static fields and reads and writes user rows in a SQL Server
 * table named by USERS_TABLE. GroupController maps an access level, used as an index into a fixed
 * list of group names, to and from a display name. Login hashes the password and passes it to
 * LoginENC, which fills the session fields. SaveCurrentUser and changePassword write those fields
 * back through UpdateUser, and LogOut resets them. RememberUserLogin stores the login and the
 * password hash in encrypted machine configuration, so that TryLogInRemembered can later pass them
 * straight to LoginENC.
 */
using System;

namespace ADMIN
{
    public class GroupController
    {

        /// <summary>
        /// The position of each name is its numeric access level. haveAcces treats a lower number
        /// as more access, so the list runs from most to least privileged.
        /// </summary>
        public static string[] listaUprawnien = { "Administratorzy", "Użytkownicy zaawansowani", "Użytkownicy", "Użytkownicy z ograniczeniami", "Goście" };
        /// <summary>
        /// Exclusive upper bound for valid levels, used by getUserGroupName and UpdateUser.
        /// </summary>
        public static int Length = listaUprawnien.Length;
        public static string NoAccesLevelText = "Brak dostępu";
        /// <summary>
        /// With five groups, levels outside 0..4, such as -1 or 5, give NoAccesLevelText.
        /// </summary>
        public static string getUserGroupName(int AccessLevel)
        {
            if (AccessLevel >= 0 && AccessLevel < Length)
                return listaUprawnien[AccessLevel];
            else
                return NoAccesLevelText;
        }
        public static string getCurrentUserGroupName()
        {
            return getUserGroupName((int)UserController.userAccessLevel);
        }
        /// <summary>
        /// Matches a group name, ignoring case; a null argument throws. Unknown names give the
        /// NoAccess level.
        /// </summary>
        public static int getUserAccesLevelByName(string userName)
        {
            for (int i = 0; i < Length; i++)
                if (listaUprawnien[i].ToLower() == userName.ToLower())
                    return i;

            return (int)uprawnienia.NoAccess;
        }
        /// <summary>
        /// True when the name maps to the given level, or when the name is exactly
        /// NoAccesLevelText, whatever the level. An unknown name maps to NoAccess, so it also
        /// matches a user whose level is NoAccess.
        /// </summary>
        public static bool IsInRole(string RoleName, int userAccesLevel)
        {
            if (getUserAccesLevelByName(RoleName) == userAccesLevel)
                return true;
            else
                if (RoleName == NoAccesLevelText)
                return true;

            return false;
        }
    }

    public class UserController
    {
        /// <summary>
        /// This name is substituted into every query and into the creation script, so changing it
        /// redirects all user reads and writes.
        /// </summary>
        public static string USERS_TABLE = "USERS";
        /// <summary>
        /// Session fields filled by LoginENC and reset by LogOut; userPassword holds the hash, not
        /// the typed password.
        /// </summary>
        public static int userID;
        public static string userName;
        public static string userLogin;
        public static string userPassword;
        public static uprawnienia userAccessLevel;
        public static string userEmail;
        public static string userInfo;
        public static string userGuid;

        const string Section = "USERS";

        /// <summary>
        /// Set before SaveCurrentUser writes and cleared only when the write succeeds, so it stays
        /// true after a failed save.
        /// </summary>
        public static bool isDirty = false;

        public static bool isLoggedIn = false;

        public static bool autoLogin = false;

        public static bool Create_USERS_Table()
        {
string s = @"USE [#DB#]
GO

/****** Object:  Table [dbo].[#USERS#]    Script Date: 11/15/2013 18:38:47 ******/
SET ANSI_NULLS ON
GO

SET QUOTED_IDENTIFIER ON
GO

CREATE TABLE [dbo].[#USERS#](
	[userID] [int] IDENTITY(1,1) NOT NULL,
	[userName] [nvarchar](50) NOT NULL,
	[userLogin] [nvarchar](50) NOT NULL,
	[userPassword] [nvarchar](50) NOT NULL,
	[userAccessLevel] [int] NOT NULL,
	[userEmail] [nvarchar](50) NULL,
	[userInfo] [nvarchar](500) NULL,
	[userGuid] [uniqueidentifier] NULL,
	[isDeleted] [bit] NOT NULL,
	[createdBy] [nvarchar](50) NULL,
	[createdOn] [datetime] NULL,
	[modifiedBy] [nvarchar](50) NULL,
	[modifiedOn] [datetime] NULL,
 CONSTRAINT [PK_#USERS#] PRIMARY KEY CLUSTERED 
(
	[userID] ASC
)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
) ON [PRIMARY]

ALTER TABLE [dbo].[#USERS#] ADD  CONSTRAINT [DF_#USERS#_userGuid]  DEFAULT (newid()) FOR [userGuid]
GO

ALTER TABLE [dbo].[#USERS#] ADD  CONSTRAINT [DF_#USERS#_isDeleted]  DEFAULT ((0)) FOR [isDeleted]
GO

ALTER TABLE [dbo].[#USERS#] ADD  CONSTRAINT [DF_#USERS#_createdOn]  DEFAULT (getdate()) FOR [createdOn]
GO


";
            string connString = ConnectionString.ConnString();
            // #USERS# becomes the table name and #DB# the catalog taken from the connection
            // string. Each GO line is blanked, because GO is a batch separator for SQL Server
            // tools, not a statement the server accepts.
            DB_PROCKI db = new DB_PROCKI(s.Replace("#USERS#", USERS_TABLE).Replace("#DB#", new System.Data.SqlClient.SqlConnectionStringBuilder(connString).InitialCatalog).Replace("\nGO", "\n"), connString);

            object ob = db.DB_ExecuteNonQuery();


            string error = db.lastError;
            db.Dispose();


               // Success needs both an empty lastError and a non-null, non-DBNull result from
               // DB_ExecuteNonQuery.
               if (error == "" && PROCKI.IsNotNull(ob) && !PROCKI.isDBNull(ob))
               {
                   Log.Add("Utworznono tabelę bazy danych " + USERS_TABLE);
                   return true;
               }
               else
               {
                   Log.Add("Nie utworznono tabeli bazy danych " + USERS_TABLE + "błąd\r\n" + error);
                   return false;
               }
        }

        //gdy nie istnieje żaden inny użytkownik do tabeli jest wrzucany Admin
        public static bool AddAdminToEmptyTable()
        {
            // Inserts unconditionally; this method does not itself check that the table is empty.
            return AddNewUser("Administrator", "admin", "admin", (int)uprawnienia.Administrator, "", "");
        }

    /// <summary>
    /// Stores the hash of uPass, so callers pass the plain password, unlike UpdateUser. Returns
    /// true when DB_PROCKI reports no error; exceptions are logged and give false.
    /// </summary>
    public static    bool AddNewUser(string uName, string uLogin, string uPass, int uAccessLevel, string uEmail, string uInfo)
        {
            bool output = false;

            try
            {

                string querySQLString =
@" INSERT INTO [dbo].[" + USERS_TABLE + "]\r\n           " +
@"([userName]
           ,[userLogin]
           ,[userPassword]
           ,[userAccessLevel]
           ,[userEmail]
           ,[userInfo]
           ,[createdBy]
)
     VALUES
           
           (@p1,@p2,@p3,@p4,@p5,@p6,@p7)";



                DB_PROCKI db = new DB_PROCKI(querySQLString);

                db.DB_Add_Param("p1", uName);
                db.DB_Add_Param("p2", uLogin);
                db.DB_Add_Param("p3", PROCKI.MD5String_Encryption(uPass));
                db.DB_Add_Param("p4", uAccessLevel);
                db.DB_Add_Param("p5", uEmail);
                db.DB_Add_Param("p6", uInfo);
                // The creator is the logged-in login, or SYSTEM when no login is set.
                string creator = userLogin;
                if (String.IsNullOrEmpty(creator))
                    creator = "SYSTEM";
                db.DB_Add_Param("p7", creator);


                db.DB_ExecuteNonQuery();

               if(String.IsNullOrEmpty( db.lastError) )
                   output = true;

                db.Dispose();


            }
            catch (Exception ex) { Log.AddException(ex); }

            return output;
        }

    /// <summary>
    /// uPassENC is stored as given, so it must already be hashed. Rejects a negative ID or an empty
    /// name, login or password, and stores an access level outside the group list as NoAccess.
    /// </summary>
    public static    bool UpdateUser(int ID, string uName, string uLogin, string uPassENC, int uAccessLevel, string uEmail, string uInfo, bool isDeleted)
        {
            if (ID < 0 || String.IsNullOrEmpty(uName) || String.IsNullOrEmpty(uLogin) || String.IsNullOrEmpty(uPassENC))
                return false;

            bool output = false;


            if (uAccessLevel < 0 || uAccessLevel >= GroupController.Length)
                uAccessLevel = (int)uprawnienia.NoAccess;


            try
            {

                // The row changes only if its login matches uLogin, ignoring case, so this cannot
                // rename a login. With no match nothing changes, yet the method still returns
                // true, because success means only that no error was reported.
                string querySQLString = @"
IF EXISTS( SELECT  userID as uID FROM " + USERS_TABLE + @" WHERE LOWER(userLogin) = LOWER(@login) AND userID=@ID)
UPDATE [" + USERS_TABLE + @"]
   SET [userName] = @p1
      ,[userPassword] = @p2
      ,[userAccessLevel] = @p3
      ,[userEmail] = @p4
      ,[userInfo] = @p5
      ,[isDeleted] = @p6

      ,[modifiedBy] = @p7
      ,[modifiedOn] = GetDate()
 WHERE userID=@ID";

                DB_PROCKI db = new DB_PROCKI(querySQLString);

                db.DB_Add_Param("p1", uName);
                db.DB_Add_Param("p2", uPassENC);
                db.DB_Add_Param("p3", uAccessLevel);
                db.DB_Add_Param("p4", uEmail);
                db.DB_Add_Param("p5", uInfo);
                db.DB_Add_Param("p6", isDeleted);
                string creator = userLogin;
                if (String.IsNullOrEmpty(creator))
                    creator = "SYSTEM";
                db.DB_Add_Param("p7", creator);
                db.DB_Add_Param("ID", ID);
                db.DB_Add_Param("login", uLogin);


                db.DB_ExecuteNonQuery();

                if (String.IsNullOrEmpty(db.lastError))
                    output = true;

                db.Dispose();


            }
            catch (Exception ex) { Log.AddException(ex); }

            return output;
        }

/// <summary>
/// Soft delete: only the isDeleted flag and the audit columns change, and passing false restores
/// the user. IDs of zero or below are rejected, and the update runs only when exactly one row has
/// the ID.
/// </summary>
public static bool DELETE_User(int ID, bool isDeleted)
        {
            if(ID <= 0 )
                return false;

            bool output = false;

            try
            {

                string querySQLString = @"
if (SELECT count(userID) AS ile FROM " + USERS_TABLE + @" WHERE (userID = @uID))=1 
UPDATE [" + USERS_TABLE + @"]
   SET [isDeleted] = @p1
      ,[modifiedBy] = @p2
      ,[modifiedOn] = GetDate()
 WHERE userID=@uID";

                DB_PROCKI db = new DB_PROCKI(querySQLString);


                db.DB_Add_Param("p1", isDeleted);
                string creator = userLogin;
                if (String.IsNullOrEmpty(creator))
                    creator = "SYSTEM";
                db.DB_Add_Param("p2", creator);
                db.DB_Add_Param("uID", ID);

                db.DB_ExecuteNonQuery();

                if (String.IsNullOrEmpty(db.lastError))
                    output = true;

                db.Dispose();


            }
            catch (Exception ex) { Log.AddException(ex); }

            return output;
        }
        
        
        /// <summary>
        /// Writes the session fields back with isDeleted false. The stored hash in userPassword is
        /// passed unchanged, which matches UpdateUser taking an encrypted password.
        /// </summary>
        public static    bool SaveCurrentUser()
        {
            isDirty = true;
            bool saved = UpdateUser(userID, userName, userLogin, userPassword, (int)userAccessLevel, userEmail, userInfo, false);
            if (saved)
                isDirty = false;

            return saved;
        }

        
        
        
      public  static bool Login(string Login, string Password)
        {
            return LoginENC(Login, PROCKI.MD5String_Encryption(Password));
        }
        
        
        /// <summary>
        /// EncryptedPassword is compared directly with the stored column, so it must be the same
        /// hash that Login produces; TryLogInRemembered relies on this. Only rows with isDeleted 0
        /// can log in. Exceptions are logged and give false.
        /// </summary>
        public static bool LoginENC(string Login, string EncryptedPassword)
        {
            DB_PROCKI db = null;
            bool output = false;

            try
            {
                
                // Cleared first so a failed attempt never leaves an earlier session marked as
                // logged in. On failure the other session fields keep their old values.
                isLoggedIn = false;

                string querySQLString = @"SELECT userID, userName, userLogin, userPassword, userAccessLevel, userEmail, userInfo, userGuid
FROM  " + USERS_TABLE + @"
WHERE (userLogin = @p1) AND (userPassword = @p2) AND (isDeleted = 0)" ;


                db = new DB_PROCKI(querySQLString);

                db.DB_Add_Param("p1", Login);
                db.DB_Add_Param("p2", EncryptedPassword);

              if(  db.DB_READ())
              {
                  // Only the first matching row is used.
                  db.myReader.Read();

                      userID = (int)db.myReader[0];
                      userName = db.myReader[1].ToString();
                      userLogin = db.myReader[2].ToString();
                      userPassword = db.myReader[3].ToString();

                      int accessLevel = (int)uprawnienia.NoAccess;
                      // A level that cannot be parsed leaves NoAccess in place.
                      PROCKI.setInt(db.myReader[4].ToString(), ref accessLevel, true);
                      userAccessLevel = (uprawnienia)accessLevel;

                      userEmail = db.myReader[5].ToString();
                      userInfo = db.myReader[6].ToString();
                      userGuid = db.myReader[7].ToString();

                      isLoggedIn = true;
                      output = true;


                  }


              }
              catch (Exception ex) { output = false;
              isLoggedIn = false;      Log.AddException(ex); }


              if (db != null)
                  db.Dispose();


            
            return output;
        }
        
public  static void LogOut()
        {
            // -1 and empty strings mark no user. The remembered login in configuration and the
            // autoLogin flag are left untouched.
            userID = -1;
            userName = "";
            userLogin = "";
            userPassword = "";

            userAccessLevel = uprawnienia.NoAccess;

            userEmail = "";
            userInfo = "";

            userGuid = "";

            isDirty = false;

            isLoggedIn = false;
        }
        
        
      public  static bool UserExist(string login)
        {
            bool output = false;

            // Deleted rows are counted too, so a soft-deleted login still returns true. A null
            // count gives false; unlike most calls here, exceptions are not caught.
            string querySQLString = "SELECT count(userID) AS ile FROM " + USERS_TABLE + " WHERE (LOWER(userLogin) = LOWER(@login))";

           DB_PROCKI db = new DB_PROCKI(querySQLString);

           db.DB_Add_Param("login", login);
           object count =  db.DB_ExecuteScalar();
            db.Dispose();

           if (PROCKI.IsNotNull(count))
           {
               int i = Convert.ToInt32(count);
               if(i>0)
                   output = true;
           }
 

            return output;
        }
        
        
      /// <summary>
      /// Succeeds only when newPass is non-empty and equals confirmPass, uLogin equals the session
      /// login exactly (case-sensitive), and the hash of oldPass equals the session hash. If the
      /// save fails, the old hash is restored so memory still matches the database.
      /// </summary>
      public  static bool changePassword(string uLogin, string oldPass, string newPass, string confirmPass)
        {
            if (!String.IsNullOrEmpty(newPass) && newPass == confirmPass && userLogin == uLogin && PROCKI.MD5String_Encryption(oldPass) == userPassword)
            {

                string backUpPass = userPassword;

                userPassword = PROCKI.MD5String_Encryption(newPass);

                bool susc = SaveCurrentUser();

                if (!susc)
                    userPassword = backUpPass;
                
                return susc;
            }
            return false;
        }
        
        
        public  static bool GetUserDataByID(int uID, out string uName, out string uLogin, out string uPassENC, out int uAccessLevel, out string uEmail, out string uInfo, out string uGuid, out bool isDeleted, out string createdBy, out string createdOn, out string modifiedBy, out string modifiedOn)
        {
            DB_PROCKI db = null;
            bool output = false;

            //ustawienie wartości domyślnych
            uName="";
            uLogin="";
            uPassENC="";
            uAccessLevel=(int)uprawnienia.NoAccess;
            uEmail="";
            uInfo="";
            uGuid="";
            isDeleted = true;
            createdBy="";
            createdOn="";
            modifiedBy="";
            modifiedOn="";

            try
            {


                string querySQLString = @"SELECT 
[userID], 
[userName],
[userLogin],
[userPassword],
[userAccessLevel],

[userEmail],[userInfo],
[userGuid], 

[isDeleted],

[createdBy],
[createdOn],
[modifiedBy],
[modifiedOn]

FROM  " + USERS_TABLE + @"
WHERE (userID= @p1)";



                db = new DB_PROCKI(querySQLString);

                db.DB_Add_Param("p1", uID);

                if (db.DB_READ())
                {
                    db.myReader.Read();

                    //przypisanie odczytanych wartości z bazy
                    uID = (int)db.myReader[0];
                    uName = db.myReader[1].ToString();
                    uLogin = db.myReader[2].ToString();
                    uPassENC = db.myReader[3].ToString();

                    int accessLevel = (int)uprawnienia.NoAccess;
                    PROCKI.setInt(db.myReader[4].ToString(), ref accessLevel, true);
                    uAccessLevel = accessLevel;

                    uEmail = db.myReader[5].ToString();
                    uInfo = db.myReader[6].ToString();
                    uGuid = db.myReader[7].ToString();

                    PROCKI.setBool(db.myReader[8].ToString(), ref isDeleted, true);

                    createdBy = db.myReader[9].ToString();
                    // Dates become strings through ToString, so their format follows the current
                    // culture; NULL columns become empty strings.
                    createdOn = db.myReader[10].ToString();
                    modifiedBy = db.myReader[11].ToString();
                    modifiedOn = db.myReader[12].ToString();
                    output = true;
                }


            }
            catch (Exception ex) { output = false; Log.AddException(ex); }


            if (db != null)
                db.Dispose();



            return output;
        }

      /// <summary>
      /// Passes when the current level is numerically at or below the required one. Against a
      /// requirement of 2, level 1 passes and level 3 fails.
      /// </summary>
      public  static bool haveAcces(uprawnienia upraw)
        {
            if (userAccessLevel <= upraw)
                return true;
            else
                return false;
        }


        public static bool isAdmin()
        {
            if (userAccessLevel == uprawnienia.Administrator)
            return true;

            return false;
        }


        public static bool isGuest()
        {
            if (userAccessLevel == uprawnienia.Guest)
                return true;

            return false;
        }


        public static bool noAccess()
        {
            if (userAccessLevel == uprawnienia.NoAccess)
                return true;

            return false;
        }

        /// <summary>
        /// Saves the password hash, not the plain password, in encrypted machine configuration
        /// under the USERS section. The values come from the session fields, so calling this before
        /// a login stores empty or stale data.
        /// </summary>
        public static void RememberUserLogin()
        {
            string s = Config.machine(Section);
            Config.WriteEncryptedValue(s, "AutoLogon", "True");
            Config.WriteEncryptedValue(s, "UserLogin", userLogin);
            Config.WriteEncryptedValue(s, "UserPass", userPassword);

            autoLogin = true;

            Config.WriteConfig();
        }

        /// <summary>
        /// Logs out first so a stale session never survives. A failed remembered login logs out
        /// again and clears the stored values, so later starts do not retry them. Returns false
        /// when auto logon was not stored or was not true.
        /// </summary>
        public static bool TryLogInRemembered()
        {
            bool autoLogInB = false;
            string s = Config.machine(Section);

            PROCKI.setBool(Config.ReadEncryptedValue(s, "AutoLogon", ""), ref autoLogInB, true);

            if (autoLogInB)
            {

                LogOut();

                string user = Config.ReadEncryptedValue(s, "UserLogin", "");
                string userPass = Config.ReadEncryptedValue(s, "UserPass", "");

                if (LoginENC(user, userPass))
                    return true;

                LogOut();
                ClearRemembered();
            }
            return false;
        }

        /// <summary>
        /// Removes the three remembered values and writes the configuration at once.
        /// </summary>
        public static void ClearRemembered()
        {
            string s = Config.machine(Section);
            Config.RemoveValue(s, "AutoLogon");
            Config.RemoveValue(s, "UserLogin");
            Config.RemoveValue(s, "UserPass");
            Config.WriteConfig();
        }

    }


}
