// A stand-in for Windows' WMI (the System.Management assembly), whose Mono build throws for every
// query. It holds only the members this library calls and answers the three classes it queries,
// Win32_LogicalDisk, Win32_Process and Win32_Processor, from this machine.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
	/// <summary>
	/// Settings of a connection to WMI; the stand-in only reaches this machine.
	/// </summary>
	public class ConnectionOptions
	{
	}

	/// <summary>
	/// The machine a query runs on; the stand-in only reaches this machine.
	/// </summary>
	public class ManagementScope
	{
		/// <summary>Scope of the given path</summary>
		public ManagementScope(string path, ConnectionOptions options)
		{
		}
	}

	/// <summary>
	/// A WQL query: SELECT ... FROM class, with an optional WHERE property = "value" clause.
	/// </summary>
	public class ObjectQuery
	{
		private string queryString;

		/// <summary>Query of the given text</summary>
		public ObjectQuery(string queryString)
		{
			this.queryString = queryString;
		}

		/// <summary>The text of the query</summary>
		internal string QueryString
		{
			get { return queryString; }
		}
	}

	/// <summary>
	/// Runs a query against this machine.
	/// </summary>
	public class ManagementObjectSearcher : IDisposable
	{
		private static readonly Regex Wql = new Regex(
			@"\bfrom\s+(\w+)(?:\s+where\s+(\w+)\s*=\s*""((?:[^""\\]|\\.)*)"")?",
			RegexOptions.IgnoreCase);
		private ObjectQuery query;

		/// <summary>Searcher of the query on the scope</summary>
		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
		{
			this.query = query;
		}

		/// <summary>Searcher of the query text on this machine</summary>
		public ManagementObjectSearcher(string queryString) : this(null, new ObjectQuery(queryString))
		{
		}

		/// <summary>The rows of the queried class that the WHERE clause lets through</summary>
		public ManagementObjectCollection Get()
		{
			Match match = Wql.Match(query.QueryString);
			if(!match.Success)
				throw new ArgumentException("Invalid query: " + query.QueryString);
			string property = match.Groups[2].Success ? match.Groups[2].Value : null;
			string value = Regex.Replace(match.Groups[3].Value, @"\\(.)", "$1");
			return new ManagementObjectCollection(match.Groups[1].Value, property, value);
		}

		/// <summary>Holds nothing to release</summary>
		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A WMI class of this machine.
	/// </summary>
	public class ManagementClass
	{
		private string className;

		/// <summary>The class of the given name</summary>
		public ManagementClass(string className)
		{
			this.className = className;
		}

		/// <summary>Every instance of the class</summary>
		public ManagementObjectCollection GetInstances()
		{
			return new ManagementObjectCollection(className, null, null);
		}
	}

	/// <summary>
	/// The rows a query or a class gives.
	/// </summary>
	public class ManagementObjectCollection : IEnumerable, IDisposable
	{
		private List<ManagementObject> rows = new List<ManagementObject>();

		internal ManagementObjectCollection(string className, string property, string value)
		{
			foreach(ManagementObject row in Instances(className))
				if(property == null || string.Equals(row[property] as string, value, StringComparison.OrdinalIgnoreCase))
					rows.Add(row);
		}

		/// <summary>Number of rows</summary>
		public int Count
		{
			get { return rows.Count; }
		}

		/// <summary>Enumerates the rows</summary>
		public IEnumerator GetEnumerator()
		{
			return rows.GetEnumerator();
		}

		/// <summary>Holds nothing to release: the rows are read at once</summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// The instances of a class, read from this machine.
		/// </summary>
		private static IEnumerable<ManagementObject> Instances(string className)
		{
			switch(className.ToLowerInvariant())
			{
				case "win32_logicaldisk":
					foreach(DriveInfo drive in DriveInfo.GetDrives())
					{
						ManagementObject row = new ManagementObject();
						row["Name"] = drive.Name;
						row["Caption"] = drive.Name;
						row["DriveType"] = DriveType(drive.DriveType);
						try
						{
							row["FreeSpace"] = (ulong)drive.TotalFreeSpace;
						}
						catch(Exception)
						{
							// WMI gives no FreeSpace for a drive it cannot read.
						}
						yield return row;
					}
					break;
				case "win32_process":
					foreach(Process process in Process.GetProcesses())
					{
						ManagementObject row = new ManagementObject();
						row["Name"] = process.ProcessName + ".exe";
						yield return row;
					}
					break;
				case "win32_processor":
					ManagementObject processor = new ManagementObject();
					processor["AddressWidth"] = (ushort)(Environment.Is64BitOperatingSystem ? 64 : 32);
					yield return processor;
					break;
				default:
					throw new ArgumentException("Invalid class: " + className);
			}
		}

		/// <summary>
		/// The number WMI gives a drive type.
		/// </summary>
		private static uint DriveType(DriveType type)
		{
			switch(type)
			{
				case IO.DriveType.Removable: return 2;
				case IO.DriveType.Fixed: return 3;
				case IO.DriveType.Network: return 4;
				case IO.DriveType.CDRom: return 5;
				case IO.DriveType.Ram: return 6;
				case IO.DriveType.NoRootDirectory: return 1;
				default: return 0;
			}
		}
	}

	/// <summary>
	/// One row of a class: its properties by name.
	/// </summary>
	public class ManagementObject
	{
		private Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		internal ManagementObject()
		{
		}

		/// <summary>The value of a property, null when it has none</summary>
		public object this[string propertyName]
		{
			get { return GetPropertyValue(propertyName); }
			internal set { properties[propertyName] = value; }
		}

		/// <summary>The value of a property, null when it has none</summary>
		public object GetPropertyValue(string propertyName)
		{
			object value;
			properties.TryGetValue(propertyName, out value);
			return value;
		}
	}
}
