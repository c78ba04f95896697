/*
 * Describes how a package is removed: an uninstall type, default language and return code, plus
 * three arrays (command lines, PNP ids and commands). Only one of these arrays matters at a time.
 * Equality checks the scalar settings, then the array selected by the type.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for UninstallElement.
	/// </summary>
	[Serializable]
	public class UninstallElement : IElement
	{
		/// <summary>
		/// Defaults are cmd, EN and return code 0. All three arrays start null.
		/// </summary>
		private UninstallType type = UninstallType.cmd;
		private Language def = Language.EN;
		private int rc = 0;
		private CmdlineElement[] cmdLine;
		private string[] pnpId;
		private string[] command;

		public UninstallType Type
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

		public string[] PNPID
		{
			get
			{
				return pnpId;
			}
			set
			{
				pnpId = value;
			}
		}

		public string[] Command
		{
			get
			{
				return command;
			}
			set
			{
				command = value;
			}
		}

		public override bool Equals(object obj)
		{
			UninstallElement ue = obj as UninstallElement;

			bool ret = false;

			if (ue != null)
			{
				// Type and return code are read from the fields, which hold the same values the
				// properties expose.
				ret = (this.type == ue.type) &&
					(this.Default == ue.Default) &&
					(this.rc == ue.rc);

				// arp compares Command, and cmd compares Cmdline. Any other type falls through to
				// PNPID. For example, two arp uninstalls with equal Command arrays but different
				// PNPID arrays are equal.
				if (ret && this.type == UninstallType.arp)
					ret = Util.Misc.CompareArrays(this.Command, ue.Command, false);
				else if (ret && this.type == UninstallType.cmd)
					ret = Util.Misc.CompareArrays(this.Cmdline, ue.Cmdline, false);
				else if (ret)
					ret = Util.Misc.CompareArrays(this.PNPID, ue.PNPID, false);

				return ret;
			}
			else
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
				return "Uninstall";
			}
		}

		#endregion
	}
}
