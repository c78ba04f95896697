/*
 * Describes how a package is installed: an install type, default language, return code, and either
 * command lines or INF commands. Equality first compares the scalar settings, then only the
 * command array that matches the install type.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for InstallElement.
	/// </summary>
	[Serializable]
	public class InstallElement : IElement
	{
		/// <summary>
		/// Defaults are cmd and EN. The return code defaults to 0, and both command arrays start
		/// null.
		/// </summary>
		private InstallType type = InstallType.cmd;
		private Language def = Language.EN;
		private int rc;
		private CmdlineElement[] cmdLine;
		private INFCmdElement[] infCmd;

		public InstallType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public Language Default
		{
			get
			{
				return def;
			}
			set
			{
				def = value;
			}
		}

		public int RC
		{
			get
			{
				return rc;
			}
			set
			{
				rc = value;
			}
		}

		public CmdlineElement[] Cmdline
		{
			get
			{
				return cmdLine;
			}
			set
			{
				cmdLine = value;
			}
		}

		public INFCmdElement[] INFCmd
		{
			get
			{
				return infCmd;
			}
			set
			{
				infCmd = value;
			}
		}

		public override bool Equals(object obj)
		{
			InstallElement ie = obj as InstallElement;

			bool ret = false;

			if(ie != null)
			{
				ret = (this.Type == ie.Type) &&
					(this.Default == ie.Default) && 
					(this.RC == ie.RC);
				// Only the array that matches the type is compared. For example, two inf installs
				// with identical INFCmd arrays are equal even if their Cmdline arrays differ; for
				// any other type, INFCmd is ignored instead.
				if(ret && this.Type == InstallType.inf)
					ret = Util.Misc.CompareArrays(this.INFCmd, ie.INFCmd, false);
				else if(ret)
					ret = Util.Misc.CompareArrays(this.Cmdline, ie.Cmdline, false);
			}
			return ret;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		#region IElement Members

		public string ElementName
		{
			get
			{
				return "Install";
			}
		}

		#endregion
	}
}
