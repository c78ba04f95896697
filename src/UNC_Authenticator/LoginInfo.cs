namespace Telrevex.UNC_Authenticator
{
	/// <summary>
	/// What the user gave in the login dialog
	/// </summary>
	public class LoginInfo
	{
		#region Fields
		private string userName = null;
		private string password = null;
		private bool savePassword = false;
		private bool userCanceled = false;
		#endregion

		#region Properties
		/// <summary>The user name typed</summary>
		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		/// <summary>The password typed</summary>
		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		/// <summary><c>true</c> if the user asked to save the password</summary>
		public bool SavePassword
		{
			get { return savePassword; }
			set { savePassword = value; }
		}

		/// <summary><c>true</c> if the user canceled or closed the dialog</summary>
		public bool UserCanceled
		{
			get { return userCanceled; }
			set { userCanceled = value; }
		}
		#endregion
	}
}
