/*
 * These tests cover login and language through UserLogin and LoginForm with the shipped users
 * admin, user and guest, each using its name as its password. They check that failed logins are
 * refused, that the user's stored language is applied, and that a language change is saved at
 * logout only for the user who made it.
 */
using System.Collections.Generic;
using Fenrinor.Business.UserSession;
using Fenrinor.UI;
using Shared.Infra;
using Shared.MeterDatabase;
using Shared.MeterDatabase.Collections;
using Xunit;

namespace Fenrinor.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginRefusesWrongPasswordAndEmptyNameAndTakesTheUsersLanguage()
        {
            TestData.Start();
            var messages = new List<string>();
            TestData.RunOnUiThread(() =>
            {
                // The form is built on the UI thread, and ShowMessage is replaced by messages.Add,
                // so each refusal is counted instead of shown: two failed tries give two messages.
                var form = new LoginForm(new UserLogin()) { ShowMessage = messages.Add };
                Assert.False(form.TryLogin("admin", "wrong"));
                Assert.False(form.TryLogin("", ""));
                Assert.Equal(2, messages.Count);
                Assert.True(form.TryLogin("user", "user"));
                // After "user" logs in, both the database's active language and the localization
                // culture are de-DE, the language stored for that user.
                Assert.Equal("de-DE", SQLiteUnitOfWork.Instance.GetActiveLanguage());
                Assert.Equal("de-DE", LocalizationManager.Instance.SystemCulture.Name);
            });
        }

        [Fact]
        public void ChangedLanguageGivesTranslatedTextsAndIsStoredAtLogout()
        {
            TestData.Start();
            var login = new UserLogin();
            Assert.True(login.Login("admin", "admin"));
            Program.ApplyLanguage(login.Language);
            // With admin's language applied, the ER01 caption is the English text, and after
            // ApplyLanguage("de-DE") it must differ.
            Assert.Equal("Unknown object", ErrorList.Instance.GetErrorById("ER01").Caption);

            login.ChangeLanguage("de-DE");
            Program.ApplyLanguage("de-DE");
            Assert.NotEqual("Unknown object", ErrorList.Instance.GetErrorById("ER01").Caption);
            login.Logout();

            Assert.True(login.Login("admin", "admin"));
            Assert.Equal("de-DE", login.Language);
            // Setting en-US and logging out stores en-US for admin again, undoing the change this
            // test made.
            login.ChangeLanguage("en-US");
            login.Logout();
        }

        [Fact]
        public void LanguageChangeIsStoredOnlyForTheUserWhoMadeIt()
        {
            TestData.Start();
            var login = new UserLogin();
            Assert.True(login.Login("user", "user"));
            login.ChangeLanguage("de-DE");
            login.Logout();
            Assert.True(login.Login("guest", "guest"));
            login.Logout();
            Assert.True(login.Login("guest", "guest"));
            // The same UserLogin was used by "user" to store de-DE just before, yet guest still
            // gets en-US, so the change stayed with that user.
            Assert.Equal("en-US", login.Language);
        }
    }
}
