/*
 * Holds the logged-in user's session. Login passes the password through UTEncrypt.Encrypt, matches
 * name and result against every stored user, then stores that user and their trimmed language and
 * raises LoggedIn. ChangeLanguage only records a pending language, which Logout writes to the
 * database for the current user before clearing the session and raising LoggedOut. A change
 * therefore persists only if made between Login and Logout.
 */
using Shared.Infra;
using Shared.MeterDatabase;
using Shared.MeterDatabase.Entities;
using System;
using System.Linq;

namespace Fenrinor.Business.UserSession
{
	public enum UserLoginStatus
	{
		Unknown = default,
		LoggedIn,
		LoggedOut
	}

	public delegate void UserLoginStatusUpdate(UserLoginStatus status);

	public class UserLogin
	{
		public event UserLoginStatusUpdate UserLoginStatusChanged;

		public User User { get; set; }
		public string Language { get; set; }
		public UserConnectionSettings UserConnectionSettings { get; set; }

		/// <summary>
		/// Empty means no pending language change.
		/// </summary>
		private string m_NewLanguage = string.Empty;

		public UserLogin()
		{

		}

		private void ResetSession()
		{
			User = null;
			Language = string.Empty;
			m_NewLanguage = string.Empty;
		}

		private void OnUserLoginStatusChanged(UserLoginStatus status)
		{
			UserLoginStatusChanged?.Invoke(status);
		}

		public void ChangeLanguage(string language)
		{
			m_NewLanguage = language;
		}

		public bool Login(string name, string password)
		{
			var users = SQLiteUnitOfWork.Instance.UserRepository.GetAll();
			var encryptedPassword = UTEncrypt.Encrypt(password);
			var enteredUsers = users.Where(u => u.userName == name && u.userPassword == encryptedPassword).ToList();
			// Duplicate matches throw instead of picking one.
			if (enteredUsers.Count > 1) throw new Exception($"Multiple users found with the same name");
			var enteredUser = enteredUsers.FirstOrDefault(u => u.userPassword.Equals(encryptedPassword));
			// No match leaves the session unchanged.
			if (enteredUser == null) return false;
			User = enteredUser;
			Language = enteredUser.userLanguage.Trim();
			OnUserLoginStatusChanged(UserLoginStatus.LoggedIn);
			return true;
		}

		public void Logout()
		{
			// An empty or whitespace-only pending language is not saved.
			if (!string.IsNullOrWhiteSpace(m_NewLanguage))
			{
				StoreNewLanguage();
			}
			// Runs after StoreNewLanguage, which needs User to find the record.
			ResetSession();
			OnUserLoginStatusChanged(UserLoginStatus.LoggedOut);
		}

		private void StoreNewLanguage()
		{
			// Without a logged-in user the pending language is dropped when the session resets.
			if (User == null) return;
			var users = SQLiteUnitOfWork.Instance.UserRepository.GetAll().Where(u => u.userName == User.userName).ToList();
			if (users.Count > 1) throw new Exception($"Could not change language settings, because multiple users were found.");
			var user = users.FirstOrDefault();
			if (user == null) throw new Exception($"Could not change language settings, because no users were found.");
			user.userLanguage = m_NewLanguage;
			SQLiteUnitOfWork.Instance.Commit();
		}
	}
}
