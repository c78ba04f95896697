/*
 * Holds one process-wide descriptor version string in a lazily created singleton. PackageElement
 * reads it, so every package reports the same value.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for PCDDescriptorVersionValue.
	/// </summary>
	[Serializable]
	public sealed class PCDDescriptorVersionValue
	{
		private static PCDDescriptorVersionValue instance = null;
		private static readonly object locker = new object();
		/// <summary>
		/// Null until a caller assigns it through the Instance property.
		/// </summary>
		private string pcdVersion = null;


		public static PCDDescriptorVersionValue Instance
		{
			get
			{
				// The lock makes concurrent first calls create a single instance and return it.
				lock (locker)
				{
					if (instance == null)
					{
						instance = new PCDDescriptorVersionValue();
					}
					return instance;
				}
			}
		}

		public string PCDDescriptorVersion
		{
			get
			{
				return pcdVersion;
			}
			set
			{
				pcdVersion = value;
			}
		}
	}
}
