/*
 * Holds one command line, its language (EN unless set) and whether it runs in user context, and
 * renders itself as a Cmdline XML element through XmlEngine.GetXml.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for CmdlineElement.
	/// </summary>
	[Serializable()]
	public class CmdlineElement: IElement
	{
		private string command;
		private Language id = Language.EN;
		private bool userContext = false;

		public string Commad
		{
			get { return this.command; }
			set { this.command = value; }
		}

		public Language Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public bool UserContext
		{
			get { return this.userContext; }
			set { this.userContext = value; }
		}

		public override bool Equals(object obj)
		{
			CmdlineElement c = obj as CmdlineElement;
			
			// Two instances match only when the command text, the language and the user-context
			// flag all agree; any argument that is not a CmdlineElement, including null, gives
			// false.
			if (c != null)
				return this.Commad.Equals(c.Commad) && this.Id == c.Id && this.UserContext == c.userContext;	
			else
				return false;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

	
		#region IElement Members

		public string ElementName
		{
			get { return "Cmdline"; }
		}

		#endregion
	}
}
