/*
 * Describes a registry value rule: a key path, a value name, a KeyType, and at most one of an
 * expected value, a level or a version. Each of those three setters clears the other two when it
 * is given a non-null value. The element renders as _RegistryKeyValue through XmlEngine.GetXml.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for _RegistryKeyValueElement.
	/// </summary>
	[Serializable()]
	public class _RegistryKeyValueElement: IRule, IElement
	{
		private string key;
		private string keyName;
		private string keyValue;
		private KeyType type;
		private string level;
		private string version;

		public string KeyName
		{
			get { return this.keyName; }
			set { this.keyName = value; }
		}

		public string Key
		{
			get { return this.key; }
			set { this.key = value; }
		}

		public string KeyValue
		{
			get { return this.keyValue; }
			set 
			{ 
				this.keyValue = value; 
				// With a non-null value, KeyValue = "1" after Level = "2" leaves both Level and
				// Version null; assigning null clears nothing.
				if (value != null)
				{
					this.level = null;
					this.version = null;
				}
			}
		}

		public string Level
		{
			get { return this.level; }
			set 
			{ 
				this.level = value;
				if (value != null)
				{
					this.version = null;
					this.keyValue = null;
				}
			}
		}

		public string Version
		{
			get { return this.version; }
			set 
			{ 
				this.version = value;
				if (value != null)
				{
					this.level = null;
					this.keyValue = null;
				}
			}
		}

		public KeyType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		public override bool Equals(object obj)
		{
			_RegistryKeyValueElement c = obj as _RegistryKeyValueElement;
			bool result = false;

			// All six fields must match; Type is an enum compared through Object.Equals.
			if (c != null)
				result = Object.Equals(this.Key, c.Key) && Object.Equals(this.KeyName, c.KeyName) && Object.Equals(this.KeyValue, c.KeyValue)
					&& Object.Equals(this.Level, c.Level) && Object.Equals(this.Version, c.Version) && Object.Equals(this.Type, c.Type);

			return result;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			// Hashes only KeyName, which Equals also requires to match, so equal elements get
			// equal hashes; a null name gives 0.
			return (this.KeyName == null) ? 0 : this.KeyName.GetHashCode();
		}

		#region IElement Members

		public string ElementName
		{
			get { return "_RegistryKeyValue"; }
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get { return RuleType.Method; }
		}

		#endregion
	}
}
