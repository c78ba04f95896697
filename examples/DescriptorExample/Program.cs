using System;
using Telrevex.XmlPackageProcessor;

namespace Telrevex.Examples
{
	/// <summary>
	/// Loads a package descriptor, prints what it holds, fills its file information and saves it.
	/// Run: MONO_IOMAP=all mono DescriptorExample.exe DESCRIPTOR OUTPUT
	/// </summary>
	public class Program
	{
		public static int Main(string[] args)
		{
			if(args.Length < 2)
			{
				Console.Error.WriteLine("usage: DescriptorExample DESCRIPTOR OUTPUT");
				return 2;
			}
			PackageProcessor processor = new PackageProcessor();
			processor.File = args[0];
			processor.LoadFromFile();
			PackageElement package = processor.Package;
			if(package == null)
			{
				Console.Error.WriteLine("The descriptor " + args[0] + " could not be loaded");
				return 1;
			}
			Console.WriteLine("Name: " + package.Name);
			Console.WriteLine("Version: " + package.Version);
			Console.WriteLine("Descriptor version: " + package.PCDDescriptorVersion);
			foreach(DescElement desc in package.Title.Descs)
				if(desc.Id == Language.EN)
					Console.WriteLine("Title: " + desc.Value);

			// Fills the size and SHA-1 of the files, which lie beside the descriptor.
			Console.WriteLine("All files found: " + processor.HasRequireFiles);
			processor.File = args[1];
			processor.SaveToFile();
			Console.WriteLine("Saved to " + args[1]);
			return 0;
		}
	}
}
