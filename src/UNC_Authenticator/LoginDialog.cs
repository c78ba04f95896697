/*
 * Builds a fixed-size modal login dialog and returns what was entered. GetLoginInfo creates the
 * dialog and shows it over the owner. On OK it copies the user name, password and save choice into
 * a LoginInfo; otherwise it sets only UserCanceled. It then disposes the dialog and logs whether
 * the user canceled.
 */
using System.Drawing;
using System.Windows.Forms;
using Telrevex.Util.Log;

namespace Telrevex.UNC_Authenticator
{
	/// <summary>
	/// Asks the user for the credentials of a network share
	/// </summary>
	public class LoginDialog : Form
	{
		#region Fields
		private Label headingLabel = new Label();
		private Label userLabel = new Label();
		private Label passwordLabel = new Label();
		private TextBox userBox = new TextBox();
		private TextBox passwordBox = new TextBox();
		private CheckBox savePasswordBox = new CheckBox();
		private Button okButton = new Button();
		private Button cancelButton = new Button();
		#endregion

		#region Constructors
		/// <summary>
		/// Private, so GetLoginInfo is the only way to get an instance; every caption is passed in,
		/// and a null icon keeps the form's default.
		/// </summary>
		private LoginDialog(Icon icon, string title, string heading, string user,
			string password, string savePassword, string ok, string cancel)
		{
			Text = title;
			if(icon != null)
				Icon = icon;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(320, 170);

			headingLabel.Text = heading;
			// The layout is in client pixels: labels start at x=12 and boxes at x=108 with width
			// 200, so both end at x=308, leaving a 12 px right margin in the 320-wide client area.
			headingLabel.SetBounds(12, 10, 296, 30);
			userLabel.Text = user;
			userLabel.SetBounds(12, 48, 90, 20);
			userBox.SetBounds(108, 45, 200, 20);
			passwordLabel.Text = password;
			passwordLabel.SetBounds(12, 78, 90, 20);
			passwordBox.SetBounds(108, 75, 200, 20);
			passwordBox.UseSystemPasswordChar = true;
			savePasswordBox.Text = savePassword;
			savePasswordBox.SetBounds(108, 102, 200, 22);
			okButton.Text = ok;
			// A button's DialogResult closes the modal dialog with that result without a click
			// handler.
			okButton.DialogResult = DialogResult.OK;
			// OK spans x=152 to 227; after a 6 px gap, Cancel spans 233 to 308, so it lines up
			// with the boxes' right edge.
			okButton.SetBounds(152, 134, 75, 25);
			cancelButton.Text = cancel;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(233, 134, 75, 25);
			// Enter presses OK and Escape presses Cancel.
			AcceptButton = okButton;
			CancelButton = cancelButton;

			Controls.AddRange(new Control[] {headingLabel, userLabel, userBox, passwordLabel,
				passwordBox, savePasswordBox, okButton, cancelButton});
		}
		#endregion

		#region Methods
		/// <summary>
		/// Shows the dialog modally over the owner and gives what the user typed. Cancel, or
		/// closing the dialog, gives UserCanceled true.
		/// </summary>
		public static LoginInfo GetLoginInfo(Form owner, Icon icon, string title, string heading,
			string user, string password, string savePassword, string ok, string cancel, ILogger logger)
		{
			LoginInfo info = new LoginInfo();
			using(LoginDialog dialog = new LoginDialog(icon, title, heading, user, password,
				savePassword, ok, cancel))
			{
				// The fields are read inside the using block, before the dialog is disposed.
				if(dialog.ShowDialog(owner) == DialogResult.OK)
				{
					info.UserName = dialog.userBox.Text;
					info.Password = dialog.passwordBox.Text;
					info.SavePassword = dialog.savePasswordBox.Checked;
				}
				else
					info.UserCanceled = true;
			}
			// Only the cancel flag is logged, never the user name or password.
			logger.Log(Level.Info, "Login dialog closed, canceled: " + info.UserCanceled);
			return info;
		}
		#endregion
	}
}
