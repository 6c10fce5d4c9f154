using System;
using System.Drawing;
using System.Windows.Forms;
using Fenrinor.Business.UserSession;

namespace Fenrinor.UI
{
    /// <summary>
    /// Asks for a user name and password and logs the user in against the meter database.
    /// </summary>
    public class LoginForm : Form
    {
        private readonly TextBox tbName = new TextBox { Location = new Point(100, 12), Width = 180 };
        private readonly TextBox tbPassword = new TextBox { Location = new Point(100, 42), Width = 180, UseSystemPasswordChar = true };

        public UserLogin UserLogin { get; }

        public LoginForm(UserLogin userLogin)
        {
            UserLogin = userLogin;
            Text = "Login";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(300, 110);
            StartPosition = FormStartPosition.CenterScreen;
            var ok = new Button { Text = "OK", Location = new Point(124, 75) };
            var cancel = new Button { Text = "Cancel", Location = new Point(205, 75), DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => { if (TryLogin(tbName.Text, tbPassword.Text)) DialogResult = DialogResult.OK; };
            Controls.AddRange(new Control[] { new Label { Text = "User", Location = new Point(12, 15) }, tbName,
                new Label { Text = "Password", Location = new Point(12, 45) }, tbPassword, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Logs in and takes the user's language; an empty name or a wrong password is refused with a message.
        /// </summary>
        public bool TryLogin(string name, string password)
        {
            if (string.IsNullOrWhiteSpace(name) || !UserLogin.Login(name, password))
            {
                ShowMessage("Unknown user name or wrong password.");
                return false;
            }
            Program.ApplyLanguage(UserLogin.Language);
            return true;
        }

        /// <summary>Shows a message to the user; tests read it instead.</summary>
        public Action<string> ShowMessage = text => MessageBox.Show(text, "Login", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
