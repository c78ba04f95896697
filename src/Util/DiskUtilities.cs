/*
 * Reads a drive's free space in bytes from WMI Win32_LogicalDisk.
 */
using System;
using System.Management;



namespace Telrevex.Util
{
	public class DiskUtilities
	{
		private const String SCOPE = "Win32_LogicalDisk";
		private const String NAME = "Name";
		private const string FREE_SPACE="FreeSpace";
		private DiskUtilities()
		{
		}
		
		/// <summary>
		/// Matches Name against drive ignoring case, so "c:" finds "C:", and casts the ulong
		/// FreeSpace to long. It returns 0 when no disk matches or WMI throws, so 0 can also mean
		/// failure.
		/// </summary>
		public static long AvailableDiskSpace(string drive)
		{		
			long freeSpace = 0;

			try
			{			
				ManagementClass wmi = new ManagementClass(SCOPE);				
				ManagementObjectCollection moc = wmi.GetInstances();

				foreach (ManagementObject inst in moc)
				{
					string name = inst.GetPropertyValue(NAME) as string;
					if(StringUtilities.Compare(drive, name, true))
					{
						freeSpace = (long) (ulong)  (inst.GetPropertyValue(FREE_SPACE));
						break;
					}
				}
			}
			catch(Exception e)
			{
				Console.WriteLine("An exception ocurred while getting the available disk space. Error-> " +
					e.Message);
			}
			return freeSpace;
		}

		public static void Main()
		{
			long space = AvailableDiskSpace("c:");
			Console.WriteLine(space);
		}
		
	}

}
