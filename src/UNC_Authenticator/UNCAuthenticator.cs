/*
 * Connects an application name to a network share by running the external mapdrv program with
 * /store, /connect and /disconnect arguments, treating exit code 0 as success. Connect first
 * resolves the share path (with RunFromImport, a mapped drive letter becomes its UNC form) and
 * returns early for a folder that exists as given. It then either connects once with the supplied
 * credentials, or retries and asks for credentials through a login dialog run on the Owner form's
 * thread. With RunFromImport it first tries registry entries whose values equal the share path,
 * and copies a working one to the application's key. Logger is used without a null check, so it
 * must be set before Connect, and Owner must be set whenever the dialog can appear.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using Telrevex.Util.Log;
using Telrevex.Util;
using Microsoft.Win32;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace Telrevex.UNC_Authenticator
{
	/// <summary>
	/// Summary description for UNCAuthenticator.
	/// </summary>
	public class UNCAuthenticator
	{
		#region Constatns
		/// <summary>
		/// Passed as the /timeout argument to mapdrv; being static, one value is shared by every
		/// instance.
		/// </summary>
		public static string timeOut = "30";
	    /// <summary>
	    /// Cleared by Connect when the dialog user unticks save password; being static, it then
	    /// stays false for every instance's Shutdown in this process.
	    /// </summary>
	    private static bool savePassword = true;
		#endregion

		#region Fields	

		/// <summary>
		/// Program run for every command; InstallDirectory prepends to it, so setting that property
		/// twice prepends twice.
		/// </summary>
		private string MAPDRV = "mapdrv";
		private ILogger logger = null;		
		private string appName = null;
		/// <summary>
		/// In the dialog path Connect makes up to maxAttempts + 1 tries and shows the dialog
		/// between failures.
		/// </summary>
		private int maxAttempts = 3;
		private string shareName = null;
		/// <summary>
		/// True selects the retry loop with the login dialog, false a single connect with the given
		/// credentials; the four-argument constructor clears it and the import search can set it
		/// again.
		/// </summary>
		private bool showDialog = true;
        /// <summary>
        /// Set by DriveToUncFormat when the share is a folder on this machine, for Connect and
        /// Disconnect of this instance.
        /// </summary>
        private bool thisMachine = false;
		private IWindowsServiceCommandExecutor commandExecutor = null;
		/// <summary>
		/// _Connect runs mapdrv only when this is true; DriveToUncFormat sets it for paths starting
		/// with two backslashes.
		/// </summary>
		private bool isRemoteFolder = false;
		private string userName = null;
		private string password = null;
		/// <summary>
		/// Names of all subkeys under registryString, filled by GetSubKeys.
		/// </summary>
		private ArrayList subKeyList = new ArrayList();
		/// <summary>
		/// Those subkey names that hold a value equal to shareName, ignoring case; Connect clears
		/// both lists before each import search.
		/// </summary>
		private ArrayList possibleList = new ArrayList();
		/// <summary>
		/// Relative to HKEY_LOCAL_MACHINE in every place it is used.
		/// </summary>
		private const string registryString="software\\Evritra\\MND\\";
		private bool runFromImport = false;
		
		#region Dialog Fields
		private Form owner = null;	
		private Icon icon = null;		
		private string dialogTitle = null;
		private string dialogHeading = null;
		private string dialogUser = null;
		private string dialogPassword = null;
		private string dialogSavePassword = null;
		private string dialogOk = null;
		private string dialogCancel = null;
		/// <summary>
		/// Result of the last dialog, written by LoadDialog on the Owner thread and read by Connect
		/// after Invoke returns.
		/// </summary>
		private LoginInfo loginDialog = null;
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// A null appName or a null or empty shareName throws; the dialog stays enabled, so Connect
		/// asks for credentials when connecting fails.
		/// </summary>
		public UNCAuthenticator(string appName, string shareName)
		{
			this.appName = appName;			
			this.shareName = shareName;

			if(appName == null) 
				throw new NullReferenceApplicationIDException("Application name can not be null");

			if(shareName==null || shareName.Equals("")) 
				throw new ConnectionFailureException("Share name can not be null or empty");
		}
		
		/// <summary>
		/// Keeps the credentials and turns the dialog off, so Connect stores them, connects once
		/// and throws if that fails.
		/// </summary>
		public UNCAuthenticator(string appName, string shareName, string userName, string password)
		{
			this.appName = appName;
			this.shareName = shareName;
			this.userName=userName;
			this.password=password;
			this.showDialog=false;
			
			if(appName == null) 
				throw new NullReferenceApplicationIDException("Application name can not be null");

			if(shareName==null || shareName.Equals("")) 
				throw new ConnectionFailureException("Share name can not be null or empty");
		}

		/// <summary>
		/// When true, Connect first turns a mapped drive letter into its UNC path and tries
		/// matching registry entries before the normal path.
		/// </summary>
		public bool RunFromImport
		{
			set 
			{
				runFromImport=value;
			}
			
			get
			{
				return runFromImport;
			}
			
		}
		#endregion

		#region Private Methods
		#region Registry Methods 		

		/// <summary>
		/// Copies the subkey keyNameToCopy of parentKey, with all its values and subkeys, into
		/// newKeyName, which is created or reused. Same-named values are overwritten and extra ones
		/// are kept. A null or empty new name returns before anything is opened.
		/// </summary>
		private void CopyKey(RegistryKey parentKey, 
			string keyNameToCopy,
			string newKeyName)
		{
			// Create a new subkey.
			RegistryKey newKey;
			if( newKeyName==null || newKeyName.Length==0 )
				return;
			newKey = parentKey.CreateSubKey(newKeyName);

			RegistryKey sourceKey;
			sourceKey = parentKey.OpenSubKey(keyNameToCopy);
			
			RecurseCopyKey(sourceKey, newKey);
			newKey.Close();
			sourceKey.Close();
		}

		/// <summary>
		/// Depth-first copy: the values come first, then each subkey is opened, copied and closed
		/// in turn.
		/// </summary>
		private void RecurseCopyKey(RegistryKey sourceKey, 
			RegistryKey destinationKey)
		{

			// Copy the values.
			foreach(string valueName in sourceKey.GetValueNames())
			{
				object objValue = sourceKey.GetValue(valueName);
				destinationKey.SetValue(valueName, objValue );
			}

			RegistryKey sourceSubKey;
			RegistryKey destinationSubKey;

			// Copy each subkey.
			foreach(string subKeyName in sourceKey.GetSubKeyNames())
			{
				sourceSubKey = sourceKey.OpenSubKey(subKeyName);
				destinationSubKey = destinationKey.CreateSubKey(subKeyName);

				// Recursively copy the next subkey.
				RecurseCopyKey(sourceSubKey, destinationSubKey);
				destinationSubKey.Close();
				sourceSubKey.Close();
			}
		}

		/// <summary>
		/// Appends SubKey's subkey names to subKeyList and checks every list entry against
		/// shareName. It relies on Connect having cleared both lists, or old names would be checked
		/// again.
		/// </summary>
		private void GetSubKeys(RegistryKey SubKey)
		{

			subKeyList.AddRange(SubKey.GetSubKeyNames());
			
			for(int i=0; i<subKeyList.Count; i++)
				AddMatchingSubKey ((string )subKeyList[i], shareName);
			
		}
		/// <summary>
		/// Adds subKey to possibleList at most once, as soon as any string value equals compare
		/// ignoring case; values that are not strings are skipped.
		/// </summary>
		private void AddMatchingSubKey (string subKey, string compare)
		{	
			RegistryKey rk = Registry.LocalMachine;
			
			rk =rk.OpenSubKey(registryString+subKey);
			foreach(string valueName in rk.GetValueNames())
			{
				string objValue = rk.GetValue(valueName) as string;

				if (objValue != null && objValue.ToUpper() == compare.ToUpper())
				{
					possibleList.Add( subKey);
					break;
				}
							
			}
			rk.Close();
		}
		#endregion
		#region Connection Methods
		
		/// <summary>
		/// Rewrites shareName from a mapped drive path to UNC. For "Z:\data" the drive is "Z:" and
		/// the rest "\data"; if WMI lists Z: with DriveType 4 (network drive), the drive's remote
		/// name is followed by "\data". Paths shorter than two characters or already starting with
		/// two backslashes are left as they are, and on any error it only logs and keeps shareName.
		/// </summary>
		private void GetNetWorkSharePath()
		{
			if(shareName == null || shareName.Length < 2)
				return;
			//If already UNC then no work is needed
            if (shareName.StartsWith("\\\\"))
				return;

			string driveLetter = shareName.Substring(0, 2);
			string relativePath = shareName.Substring(2, shareName.Length-2);
			relativePath = relativePath.Trim();

			string driveName = null;
			int driveType = -1;

			try
			{
                ConnectionOptions options = new ConnectionOptions();
                ManagementScope scope = new ManagementScope("\\\\localhost", options); 
				ObjectQuery query = new ObjectQuery("select Caption, DriveType from Win32_LogicalDisk"); 
				using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope,query)) 
				using (ManagementObjectCollection queryCollection = searcher.Get()) 
				foreach (ManagementObject m in queryCollection) 
				{
					driveName = m["Caption"].ToString();
					driveType = int.Parse(m["DriveType"].ToString());
					logger.Log(Level.Info, "Drive Name: " + driveName
							+ ", drive type: " + driveType);
                    if (driveType == 4 && driveName.ToUpper() == driveLetter.ToUpper())
					{
						shareName = UNCUtilities.GetVolumeUNC (driveLetter);
                        // Adds a separator only when the rest lacks one, so "Z:\data" and "Z:data"
                        // both end with exactly one backslash before "data".
                        if(relativePath.StartsWith("\\"))
                            shareName += relativePath;
                        else
                            shareName = shareName + @"\" + relativePath;
					    logger.Log(Level.Info, "The orginal mapped drive is: "
					        + driveLetter
					        + ", the new share path is: "
					        + shareName);
						break;
					}					
				}
			}
			catch(Exception e)
			{
				logger.Log (Level.Severe, "Can not resolve mapped drive to UNC path, Error -> " + e.Message);
			}
		}

		/// <summary>
		/// The order matters: DriveToUncFormat must classify the path before any mapdrv call,
		/// because _Connect reads isRemoteFolder. Failures end in ConnectionFailureException,
		/// except a failed import entry, which falls back to the dialog.
		/// </summary>
		public void Connect()
		{
			//Check that the shareName only remains setted if it's correct. In that case it's already connected
			if(shareName == null || shareName.Equals(""))
			{
				logger.Log(Level.Severe, "Share name set to null or empty");
				throw new ConnectionFailureException("Share name can not be null or empty");
			}

			if(runFromImport)
				GetNetWorkSharePath();
			
			DriveToUncFormat();
            // A folder that exists as given needs no mapping, so mapdrv is never run for it.
            if (thisMachine)
            {
                return;
            }
			int attempts=0;
			int exitCode = 1;		
			int lastError=0;

			possibleList.Clear();
			subKeyList.Clear();
			RegistryKey rk = Registry.LocalMachine;
			// Opened writable because CopyKey creates subkeys under it.
			rk =rk.OpenSubKey(registryString, true);

			if (runFromImport)
			{
				GetSubKeys (rk);
				
				//if no existing key matches, run as if no /i was used
				if (possibleList.Count ==0)
				{
					// No registry entry matches the share, so the dialog path is used.
					showDialog=true;
				}	
				
				int exit2Code=1; //force exit condition
				bool exitStatus=false; // if /i is used with no key

				// Tries each matching entry until mapdrv returns 0, then copies that entry's key
				// to appName, and with the dialog off the following branch connects under appName.
				for(int i=0; i<possibleList.Count; i++)
				{
					exitStatus=false;
					exit2Code=ExecuteCommand (MAPDRV, 
							"/connect " +possibleList[i].ToString() +
						" /s");
								
					if (exit2Code==0) //Successful connection
					{
						CopyKey (rk,possibleList[i].ToString(), appName);
						exitStatus=true;
						showDialog=false;
						break;
					}
				
				}
				// Every entry failed, or none existed, so the dialog path follows.
				if (!exitStatus)
					showDialog=true;
			}
				
			if(!showDialog)
			{	
				//**We first check if no credentials were stored
				int exitStatus=0;
				// With missing or empty credentials it only connects; otherwise it stores them
				// first and then connects. A nonzero exit code throws in either case.
				if(userName==null || password == null || userName.Equals("") || password.Equals(""))
				{
                    exitStatus = _Connect();
					if(exitStatus!=0)
						throw new ConnectionFailureException("Unable to acces local repository");
				}
				
				//**If we have it then we proceed
				else
				{
					StoreCredentials(userName, password);
					exitStatus = _Connect();
						if(exitStatus!=0)
							throw new ConnectionFailureException("Unable to acces local repository");
				}
			}
			//**Try without the box
			
			else
			{				
				attempts=0;
				// Loops while the last exit code is nonzero, at most maxAttempts + 1 times. With
				// maxAttempts 3, a failure on tries 0, 1 and 2 shows the dialog each time, and a
				// failure on try 3 shows none and leads to the exception below.
				for(; attempts <= maxAttempts && exitCode!=0; attempts++)
				{
					exitCode = _Connect();
					lastError = exitCode;
					// After a successful connect, the appName key is copied to TMFDTEMPKEY.
					if(exitCode == 0)
							CopyKey (rk, appName, "TMFDTEMPKEY");					
						
					//**We know we need a box
					if(exitCode != 0 && attempts < maxAttempts)
					{						
						//We start a call to LoadDialog() which will load the mssage box
						owner.Invoke(new MethodInvoker(this.LoadDialog));

						//**If the user hasn't canceled the dialog box then we perform a call to store credentials
						if(!loginDialog.UserCanceled)											
							StoreCredentials(loginDialog.UserName, loginDialog.Password);
						
						//**else we stop and an exception is thrown
						else
						{
							logger.Log(Level.Severe, "Unable to acces local repository");
							throw new ConnectionFailureException("Unable to access local repository");
						}						
					}								
				}
				
				// Remembers an unticked save password so that Shutdown clears the stored
				// credentials.
				if(loginDialog != null && !loginDialog.SavePassword)
					savePassword = false;
				
				//**We check if the max attempts were exceeded
				if(attempts > maxAttempts && lastError != 0)
				{
					logger.Log(Level.Severe, "Max Attemps reached");
					throw new ConnectionFailureException("Unable to access local repository");
				}
			}												
		}

		/// <summary>
		/// Classifies shareName. An existing directory sets thisMachine and returns; a path
		/// starting with two backslashes sets isRemoteFolder and returns; anything else throws.
		/// isRemoteFolder is reset first, so an existing directory leaves it false.
		/// </summary>
		private void DriveToUncFormat()
		{
			isRemoteFolder = false;
			string driveLetter="";
            // Checked before the UNC test, so a UNC folder that is already reachable also sets
            // thisMachine, and Connect returns without calling mapdrv.
            if (System.IO.Directory.Exists(shareName))
            {
                this.thisMachine = true;
                return;
            }

			if(!shareName.StartsWith(@"\\"))
			{
				logger.Log(Level.Severe, "This local folder doesn't exist");
				throw new ConnectionFailureException("This local folder doesn't exist");
			}

			if(shareName.StartsWith(@"\\"))
			{
                this.thisMachine = false;
				logger.Log(Level.Info, "Connecting to local repository at -> " + shareName);
				isRemoteFolder = true;
				return;
			}

			//**IF IT IS A LOCAL FOLDER		
			//**Get the drive from the folder
			driveLetter = shareName.Substring(0, 2);

			//**Extract from this drive the share name
			//**Most of the times it will return an empty string
			logger.Log(Level.Info, "Extracting UNC if available for -> " + driveLetter);
			string shareFolder = UNCUtilities.GetVolumeUNC(driveLetter);

			//**If the shareName is found then we proceed to form the UNC directory path
			if(shareFolder.Length != 0)
			{	
				logger.Log(Level.Info, "Volume letter solved to -> " + shareFolder);
				shareName = shareFolder + shareName.Substring(2);
				logger.Log(Level.Info, "Connecting to local repository at -> " + shareName);
				isRemoteFolder = true;
				return;
			}

			//**Else we have a local folder with no share name available
			//**So we proceed to get the local path
			//**And to create the UNC folder
			driveLetter = string.Format("{0}$", shareName.Substring(0, 1));
	
			string uncFolder = string.Format(@"\\{0}\{1}\{2}", 
				Environment.MachineName, 
				driveLetter, 					
				shareName.Substring(2));

			isRemoteFolder = true;
			return;
		}

		public int Disconnect()
		{
           // A local folder needs no disconnect and reports 0, while a UNC path still gets mapdrv
           // /disconnect even when it was reachable directly.
           if (this.thisMachine && !shareName.StartsWith(@"\\"))
                return 0;

            return ExecuteCommand(MAPDRV, "/disconnect " + appName);		
		}

		/// <summary>
		/// Runs mapdrv /store for appName with the share in quotes and one trailing backslash
		/// removed, so \\srv\share\ becomes "\\srv\share". Returns mapdrv's exit code, or 1 if it
		/// could not run.
		/// </summary>
		public int StoreCredentials(string username, string pssword)
		{
			int lastIndex=0;
			string str=""; 
			if(shareName.EndsWith(@"\"))
			{
				lastIndex=shareName.Length;
				str =shareName.Substring(0,lastIndex-1);
			}
			else
				str=shareName; 
			string share=  "\"" + str + "\"";

			return ExecuteCommand(MAPDRV, "/store " + appName + " /unc " + share +
				" /user " + QuoteArgument(username) +
				" /pwd " + QuoteArgument(pssword) + " /timeout "+ timeOut + " /s");
		}

		/// <summary>
		/// Quotes a value by Windows command-line parsing rules only when it holds a space, tab or
		/// double quote; any other value, null included, is returned as is. Backslashes are counted
		/// and then written doubled plus one before a quote, unchanged before another character,
		/// and doubled at the end before the closing quote. So a"b gives "a\"b", and a b\ gives "a
		/// b\\".
		/// </summary>
		private static string QuoteArgument(string value)
		{
			if(value == null || value.IndexOfAny(new char[] {' ', '\t', '"'}) < 0)
				return value;

			StringBuilder sb = new StringBuilder("\"");
			int backslashes = 0;
			foreach(char ch in value)
			{
				if(ch == '\\')
				{
					backslashes++;
					continue;
				}
				if(ch == '"')
					sb.Append('\\', backslashes * 2 + 1);
				else
					sb.Append('\\', backslashes);
				backslashes = 0;
				sb.Append(ch);
			}
			sb.Append('\\', backslashes * 2);
			sb.Append('"');
			return sb.ToString();
		}

		/// <summary>
		/// Only remote folders run mapdrv /connect; any other path returns 0, which callers count
		/// as connected.
		/// </summary>
		private int _Connect()
		{		
			int exitCode = 0;

			if(isRemoteFolder)			
                exitCode = ExecuteCommand(MAPDRV, "/connect " + appName + " /s /timeout "+timeOut + " /s");

			return exitCode;
		}
		 
		/// <summary>
		/// Overwrites the stored credentials with empty ones when the dialog path was enabled and
		/// save password was unticked.
		/// </summary>
		public void Shutdown()
		{
		
			if(!savePassword && showDialog)
				StoreCredentials("", "");
		}
		#endregion

		/// <summary>
		/// Runs cmd with no window and no shell, waits for it to exit and returns its exit code. If
		/// starting or waiting throws, it logs and returns 1, the same as a failed command.
		/// </summary>
		private int ExecuteCommand(string cmd, string args)
		{
			int errorCode = 1;

			try
			{
				ProcessStartInfo psi = new ProcessStartInfo();
				Process proc = new Process();
				psi.FileName = cmd;
				psi.Arguments = args;
				psi.CreateNoWindow= true;
				psi.UseShellExecute= false;
				proc.StartInfo = psi;

				proc.Start();
				proc.WaitForExit();
				errorCode = proc.ExitCode;
				proc.Close();
			}
			catch(Exception e)
			{
				logger.Log(Level.Severe, "Error ocurred executing " + cmd + " command ");
				logger.Log(Level.Severe, e.Message);
			}
			return errorCode;
		}		
		#endregion

		#region Properties
		public IWindowsServiceCommandExecutor CommandExecutor
		{
			set
			{
				commandExecutor = value;
			}
		}
		
		public int MaxFail
		{
			set
			{	
				maxAttempts = value;
			}
		}
		
		/// <summary>
		/// The dialog icon
		/// </summary>
		public Icon DialogIcon
		{
			set
			{
				icon = value;
			}
		}

		/// <summary>
		/// The dialog title
		/// </summary>
		public string DialogTitle
		{
			set
			{
				dialogTitle = value;
			}
		}

		/// <summary>
		/// The dialog heading
		/// </summary>
		public string DialogHeading
		{
			set
			{
				dialogHeading = value;
			}
		}

		/// <summary>
		/// The dialog user message
		/// </summary>
		public string DialogUser
		{
			set
			{
				dialogUser = value;
			}
		}

		/// <summary>
		/// The dialog password message
		/// </summary>
		public string DialogPassword
		{
			set
			{
				dialogPassword = value;
			}
		}

		/// <summary>
		/// The dialog save password message
		/// </summary>
		public string DialogSavePassword
		{
			set
			{
				dialogSavePassword = value;
			}
		}

		/// <summary>
		/// The dialog OK
		/// </summary>
		public string DialogOk
		{
			set
			{
				dialogOk = value;
			}
		}
			
		/// <summary>
		/// The dialog cancel 
		/// </summary>
		public string DialogCancel
		{
			set
			{
				dialogCancel = value;
			}		
		}

		public Telrevex.Util.Log.ILogger Logger
		{
			set
			{
				logger = value;
			}
			
			get
			{
				return logger;				
			}
		}
		
		#endregion

		#region EventHandlers

		/// <summary>
		/// Passed to Owner.Invoke so the dialog is built on the UI thread; the result is left in
		/// loginDialog for Connect.
		/// </summary>
		private void LoadDialog()
		{
			loginDialog = LoginDialog.GetLoginInfo(
				owner,
				icon, 
				dialogTitle, 
				dialogHeading, 
				dialogUser, 
				dialogPassword, 
				dialogSavePassword, 
				dialogOk, 
				dialogCancel,
				logger);
		}		
		#endregion

		public bool ShowDialog
		{
			set
			{
				showDialog = value;
			}
		}

		/// <summary>
		/// The value is prepended as given, so it needs a trailing separator: C:\App\ gives
		/// C:\App\mapdrv.
		/// </summary>
		public string InstallDirectory
		{
			set
			{
				MAPDRV = value + MAPDRV;
			}
		}

		public Form Owner
		{
			get
			{
				return owner;
			}

			set
			{
				owner = value;
			}
		}	 
	}
}
