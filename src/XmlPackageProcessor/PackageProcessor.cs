using System;
using System.ComponentModel;
using Telrevex.XmlPackageProcessor.Util;
using Telrevex.Util.Log;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This is a Package Processor for the XML Package Descriptor. It could be used
	/// as a library, because you can add/extract your Package Descriptor from the Processor,
	/// you can provide your own Logger to trace your processing...
	/// </summary>
	public class PackageProcessor : System.ComponentModel.Component
	{
		private PackageElement package;
		private string file;
		private string path;
		private string schema;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Starts as a NullLogger so logging calls work before any logger is assigned.
		/// </summary>
		private ILogger logger = new NullLogger();

		public PackageProcessor(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public PackageProcessor()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// With the Logger you can trace the processor workflow.
		/// </summary>
		public ILogger Logger
		{
			get { return this.logger; }
			set 
			{ 
				if (value == null)
					throw new NullReferenceException("The logger can not be null");

				this.logger = value;
				// The same logger is also pushed into the static engine, reader and writer, so it
				// affects every processor in the process.
				XmlEngine.Logger = this.logger;
				XmlPackageReader.Logger = this.logger;
				XmlPackageWriter.Logger = this.logger;
			}
		}

		/// <summary>
		/// Used to get/set the Package Descriptor
		/// </summary>
		public PackageElement Package
		{
			// Both the getter and the setter make a deep copy, so changing the returned object
			// never changes the stored package. Changes to it must be set back.
			get { return (PackageElement) Misc.Clone(this.package); }
			set 
			{
				if(value == null)
					throw new NullReferenceException("the package value is null");
				this.package = (PackageElement) Misc.Clone(value); 
			}
		}
		
		/// <summary>
		/// the XML Package Descriptor file
		/// </summary>
		public string File
		{
			get { return this.file; }
			set 
			{
				if (value == null)
					throw new NullReferenceException("The file name is null");

				// Also recomputes the directory used to resolve the relative file names in
				// FillFileInfo.
				this.file = value;
				extractPathFromFile();
			}
		}

		/// <summary>
		/// The XML Schema file to validate the XML Package Descriptor
		/// </summary>
		public string Schema
		{
			get { return this.schema; }
			set 
			{
				if (value == null)
					throw new NullReferenceException("The schema path file is null");

				this.schema = value;
			}
		}

		/// <summary>
		/// Validate the XML Package Descriptor against the XML Schema
		/// </summary>
		public bool Valid
		{
			// Runs validation on every read and logs each time.
			get { return validate(); }
		}

		/// <summary>
		/// Load the Package Descriptor from the specified file
		/// </summary>
		public void LoadFromFile()
		{
			if(this.file == null)
				throw new NullReferenceException("The file name is null");

			logger.Log(Level.Info, "Loading XML Descriptor from " + this.file);
			try
			{
				// A failed load leaves Package null and only logs the error; check Package
				// afterwards.
				this.package = XmlEngine.LoadPackage(this.file);
				logger.Log(Level.Info, "XML Descriptor loaded");
			}
			catch (Exception e)
			{
				this.package = null;
				logger.Log(Level.Severe, "Error loading the XML Descriptor", e);
			}
		}

		/// <summary>
		/// Save the Package Descriptor into the specified file
		/// Attention, the Package Descriptor must be loaded or specified.
		/// </summary>
		public void SaveToFile()
		{
			if (this.file==null)
				throw new NullReferenceException("The file name is null");

			logger.Log(Level.Info, "Saving XML Descriptor to " + this.file);
			// Writes whatever package is currently held.
			XmlEngine.SavePackage(this.package, this.file);
			logger.Log(Level.Info, "XML Descriptor saved");
		}

		/// <summary>
		/// Validates the Package Descriptor with the Schema, if none Schema file specified,
		/// returns false.
		/// </summary>
		/// <returns>true, if the Descriptor is Okay. false, if elpackage is null or Schema is null</returns>
		private bool validate()
		{
			if (this.package == null)
				new NullReferenceException("The package is null");
			
			if(this.schema == null)
				new NullReferenceException("The file name is null");

			logger.Log(Level.Info, "Validating the XML Descriptor " + this.file + " against the schema " + this.schema);
			bool result = false;
			// Validates the serialized XML of the package against the schema file.
			if (this.package != null)
				result =  XmlEngine.Validate(this.package.ToString(), this.schema);	
			return result;
		}

		/// <summary>
		/// Allows to checks if it has all the files specified in the Descriptor
		/// It has side effect though. If true, the file info such as size and checksum are filled in already.
		/// </summary>
		public bool HasRequireFiles
		{
			// The property getter writes size and checksum into the held package.
			get { return this.fillFilesInfo(); }
		}

		/// <summary>
		/// Fill the specified file with the file information (size, checksum)
		/// located in the File attribute of the FileElement
		/// </summary>
		public bool FillFileInfo(FileElement fileElement)
		{
			bool result = false;
			if (fileElement != null && fileElement.Name != null)
			{
				// Name is taken as relative to the descriptor's directory. For example, File
				// C:\pkg\d.xml with Name setup.exe gives C:\pkg\setup.exe.
				string fullPath = this.path + @"\" + fileElement.Name;
				if(FileManager.FileExists(fullPath))
				{
					fileElement.CRC = FileManager.GetSHA1(fullPath);
					fileElement.Size = FileManager.GetSize(fullPath);
					result =  true;
				}
			}
			return result;
		}

		/// <summary>
		/// Extracts the path from the File. If the File is null, ignores
		/// it.
		/// </summary>
		private void extractPathFromFile()
		{
			if (this.file != null)
			{
				System.IO.FileInfo fi = new System.IO.FileInfo(this.file);
				// The directory is taken from the path text, so it works even when the descriptor
				// does not exist yet.
				this.path = fi.Directory.FullName;
			}
		}

		/// <summary>
		/// fill all the files for a subcomponent
		/// with the file info
		/// </summary>
		private bool fillFilesInfo()
		{
			// && short-circuits: once a file is missing, the remaining lists and files are not
			// filled.
			// No package gives false.
			bool result = package != null;
			if (result && package.Files != null)
			{
				result = result && fillFileInfoFromList(package.Files.Installers);
				result = result && fillFileInfoFromList(package.Files.Readmes);
				result = result && fillFileInfoFromList(package.Files.Licenses);
				result = result && fillFileInfoFromList(package.Files.Externals);
			}
			return result;
		}

		/// <summary>
		/// Get the information of the files in the specified
		/// list
		/// </summary>
		private bool fillFileInfoFromList(FileList list)
		{
			bool result = true;
			if (list != null)
			{
				foreach (FileElement fileElement in list)
						result = result && FillFileInfo(fileElement);
			}
			return result;
		}

		public static bool ValidateDescriptor(string descriptorPath, string schemaPath)
		{
			// Opened as a stream, so the reader needs no resolver to reach the file itself.
			System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(System.IO.File.OpenRead(descriptorPath));
			// Turns off external entity and DTD resolution while reading the descriptor.
			reader.XmlResolver = null;
			return XmlEngine.Validate(reader, schemaPath);
		}
	}
}
