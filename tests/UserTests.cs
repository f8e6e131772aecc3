/*
 * Tests user accounts and groups through UserController, aliased U, and GroupController against a
 * database. Each test creates its own database with usersIn. The logged-in user is static state in
 * U, which Login, LoginENC, LogOut and TryLogInRemembered change, so later assertions depend on
 * the order of these calls.
 */
using ADMIN;
using Xunit;
using U = ADMIN.UserController;

namespace Tests
{
    public class UserTests : DbTest
    {
        /// <summary>
        /// Each test passes a different database name, so no two tests share user records.
        /// </summary>
        static void usersIn(string db)
        {
            Db.Use(db);
            Db.Query("CREATE DATABASE [" + db + "]");
            Assert.True(U.Create_USERS_Table());
        }

        [Fact]
        public void Users_are_added_logged_in_changed_and_deleted()
        {
            usersIn("UZYTKOWNICY");
            // The administrator added to the empty table becomes record 1, which the check on
            // GetUserDataByID below relies on.
            Assert.True(U.AddAdminToEmptyTable());
            Assert.True(U.AddNewUser("Jan Nowak", "jan", "haslo1", 2, "jan@firma.pl", ""));
            // "JAN" finds the user stored as "jan", so the login lookup ignores case.
            Assert.True(U.UserExist("JAN"));
            Assert.False(U.UserExist("ktos"));
            Assert.False(U.Login("jan", "zle"));
            Assert.False(U.isLoggedIn);
            Assert.True(U.Login("jan", "haslo1"));
            // Level 2 maps to uprawnienia.User.
            Assert.Equal(uprawnienia.User, U.userAccessLevel);
            int jan = U.userID;

            // A wrong old password refuses the change.
            Assert.False(U.changePassword("jan", "zle", "haslo2", "haslo2"));
            Assert.True(U.changePassword("jan", "haslo1", "haslo2", "haslo2"));
            // SaveCurrentUser stores the static fields, so the rename is made here and not through
            // a parameter.
            U.userName = "Jan Kowalski";
            Assert.True(U.SaveCurrentUser());
            U.LogOut();
            Assert.True(U.noAccess());
            Assert.False(U.Login("jan", "haslo1"));
            // LoginENC takes the password already passed through PROCKI.MD5String_Encryption.
            Assert.True(U.LoginENC("jan", PROCKI.MD5String_Encryption("haslo2")));
            Assert.Equal("Jan Kowalski", U.userName);

            // reading another user's record leaves the current user logged in
            string n, l, p, e, i, g, cb, co, mb, mo;
            int level;
            bool deleted;
            Assert.True(U.GetUserDataByID(1, out n, out l, out p, out level, out e, out i, out g, out deleted, out cb, out co, out mb, out mo));
            Assert.Equal(new object[] { "Administrator", "admin", 0, false, "SYSTEM" }, new object[] { n, l, level, deleted, cb });
            Assert.True(U.isLoggedIn);

            // After deletion, logging in with the current password fails.
            Assert.True(U.DELETE_User(jan, true));
            U.LogOut();
            Assert.False(U.Login("jan", "haslo2"));
        }

        [Fact]
        public void Access_levels_groups_and_remembered_login()
        {
            usersIn("UPRAWNIENIA");
            // Level 4 is the guest group.
            Assert.True(U.AddNewUser("Gość", "gosc", "g1", 4, "", ""));
            Assert.True(U.Login("gosc", "g1"));
            Assert.True(U.isGuest());
            Assert.True(U.haveAcces(uprawnienia.Guest));
            Assert.False(U.haveAcces(uprawnienia.User));
            Assert.False(U.isAdmin());
            Assert.Equal("Goście", GroupController.getCurrentUserGroupName());
            Assert.Equal(0, GroupController.getUserAccesLevelByName("ADMINISTRATORZY"));
            // A group name that is not known gives 666.
            Assert.Equal(666, GroupController.getUserAccesLevelByName("nikt"));
            Assert.True(GroupController.IsInRole("Goście", 4));
            Assert.False(GroupController.IsInRole("Użytkownicy", 4));

            // The remembered login is stored encrypted under this machine's USERS section, and it
            // is expected to be empty once the user is deleted and the remembered login fails.
            U.RememberUserLogin();
            U.LogOut();
            Assert.True(U.TryLogInRemembered());
            Assert.Equal("gosc", U.userLogin);

            // level 5 is no group: stored as no access
            Assert.True(U.UpdateUser(U.userID, U.userName, U.userLogin, U.userPassword, 5, "", "", false));
            Assert.True(U.TryLogInRemembered());
            Assert.True(U.noAccess());
            Assert.Equal("Brak dostępu", GroupController.getCurrentUserGroupName());

            Assert.True(U.DELETE_User(U.userID, true));
            Assert.False(U.TryLogInRemembered());
            Assert.Equal("", Config.ReadEncryptedValue(Config.machine("USERS"), "UserLogin", ""));
        }
    }
}
