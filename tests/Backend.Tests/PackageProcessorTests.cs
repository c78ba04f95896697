/*
 * Round-trips package descriptors through PackageProcessor. Each test writes a descriptor built by
 * Descriptor into its own temporary folder and loads it with Load. It then checks the parsed
 * PackageElement, the stamp and values written by SaveToFile, schema validation, size and SHA-1
 * filling, element equality or XML output. SaveAndLoadBack points the processor's File at
 * saved.xml, so the source descriptor stays as written. Dispose deletes the folder after each
 * test.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Telrevex.Util;
using Telrevex.XmlPackageProcessor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telrevex.Tests
{
	public class PackageProcessorTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets a fresh folder, which
		/// Dispose removes.
		/// </summary>
		private readonly string folder = TestFolder.Create();

		/// <summary>
		/// An Or of a file rule and a registry rule whose paths name the 32-bit locations SysWOW64
		/// and Wow6432Node. The save test expects them to become system32 and the plain SOFTWARE
		/// key when the system is 64-bit.
		/// </summary>
		private const string Rules =
			@"<Or><_FileExists>C:\Windows\SysWOW64\drivers\audio.sys</_FileExists>" +
			@"<_RegistryKey><Key>HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Sample</Key></_RegistryKey></Or>";

		/// <summary>
		/// Accepts any children under Package but requires a name and a decimal version attribute,
		/// so a version of two in letters is what makes validation fail.
		/// </summary>
		private const string Schema =
			"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Package'><xs:complexType>" +
			"<xs:sequence><xs:any processContents='skip' minOccurs='0' maxOccurs='unbounded'/></xs:sequence>" +
			"<xs:attribute name='name' type='xs:string' use='required'/><xs:attribute name='id' type='xs:string'/>" +
			"<xs:attribute name='version' type='xs:decimal' use='required'/></xs:complexType></xs:element></xs:schema>";

		/// <summary>
		/// A descriptor with the given stamp (none when null), extra elements and DetectInstall rule.
		/// </summary>
		private string Descriptor(string name, string stamp, string extra, string rule)
		{
			// With a null stamp no pcdDescriptor instruction is written, and the loader then reads
			// the file as version 229. The extra text goes right after Reboot, before Install.
			string text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
				(stamp == null ? "" : "<?pcdDescriptor version=\"" + stamp + "\"?>\n") +
				"<Package name=\"DRV01\" id=\"drv01\" version=\"2.1\">" +
				"<Title default=\"EN\"><Desc id=\"EN\">Audio driver</Desc><Desc id=\"DE\">Audiotreiber</Desc></Title>" +
				"<Summary default=\"EN\"><Desc id=\"EN\">Fixes the sound</Desc></Summary>" +
				"<Severity type=\"2\"/><Vendor>Sample vendor</Vendor>" +
				"<ReleaseDate>2009-03-07</ReleaseDate><DiskSpaceNeeded>2048</DiskSpaceNeeded><Reboot type=\"3\"/>" + extra +
				"<Install rc=\"0\" type=\"cmd\" default=\"EN\"><Cmdline id=\"EN\">setup.exe /s</Cmdline></Install>" +
				"<Uninstall rc=\"0\" type=\"cmd\"><Cmdline id=\"EN\" context=\"user\">setup.exe /u</Cmdline></Uninstall>" +
				"<DetectInstall>" + rule + "</DetectInstall>" +
				"<Files><Installer><File><Name>setup.exe</Name><CRC></CRC><Size>0</Size></File></Installer>" +
				"<Readme default=\"EN\"><File id=\"EN\"><Name>readme.txt</Name><CRC></CRC><Size>0</Size></File></Readme></Files>" +
				"<PublishingInfo><MTMs><MTM>2373A1U</MTM></MTMs><OSs><OS>WXP-PRO</OS></OSs>" +
				"<OSLangs><OSLang>EN</OSLang></OSLangs></PublishingInfo></Package>";
			string path = Path.Combine(folder, name);
			File.WriteAllText(path, text);
			return path;
		}

		private static PackageProcessor Load(string file)
		{
			PackageProcessor processor = new PackageProcessor();
			processor.File = file;
			processor.LoadFromFile();
			return processor;
		}

		/// <summary>
		/// Saves the package to a second file, checks the stamp written and loads it back.
		/// </summary>
		private PackageElement SaveAndLoadBack(PackageProcessor processor, string stamp)
		{
			// Saving to a second file leaves the descriptor from Descriptor unchanged, and the
			// reload reads back exactly what SaveToFile wrote.
			processor.File = Path.Combine(folder, "saved.xml");
			processor.SaveToFile();
			Assert.Contains("<?pcdDescriptor version=\"" + stamp + "\"?>", File.ReadAllText(processor.File));
			processor.LoadFromFile();
			return processor.Package;
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		[Fact]
		public void LoadReadsAStampedDescriptor()
		{
			// Stamp 0230 comes back as 230, so the leading zero is not kept in
			// PCDDescriptorVersion.
			PackageElement package = Load(Descriptor("drv01.xml", "0230", "", Rules)).Package;

			Assert.Equal("230", package.PCDDescriptorVersion);
			Assert.Equal("DRV01", package.Name);
			// Descs keeps document order, so index 1 is the German Desc.
			Assert.Equal("Audiotreiber", package.Title.Descs[1].Value);
			Assert.Equal("Fixes the sound", package.Summary.Descs[0].Desc);
			Assert.Equal(new DateTime(2009, 3, 7), package.ReleaseDate.Date);
			Assert.Equal("setup.exe /s", package.Install.Cmdline[0].Commad);
			Assert.True(package.Uninstall.Cmdline[0].UserContext);
			Assert.Equal(@"C:\Windows\SysWOW64\drivers\audio.sys",
				((_FileExistsElement)((OrElement)package.DetectInstall.Rule).Rules[0]).File);
		}

		[Fact]
		public void LoadTakesAnUnstampedDescriptorAsVersion229AndExpandsItsShortOSNames()
		{
			// The _OS rule lists short names. The loader expands XP into two editions and 2K.SP4
			// into three, five names in all, in the order asserted below.
			PackageElement package = Load(Descriptor("drv01.xml", null, "", "<_OS><OS>XP</OS><OS>2K.SP4</OS></_OS>")).Package;

			Assert.Equal("229", package.PCDDescriptorVersion);
			// Descriptor always writes a Summary, yet for a version 229 descriptor the loaded
			// Summary is expected to be null.
			Assert.Null(package.Summary);
			Assert.Equal(new string[] {"WXP-HOME", "WXP-PRO", "W2K-ADVSRV.SP4", "W2K-SRV.SP4", "W2K-PRO.SP4"},
				((_OSElement)package.DetectInstall.Rule).OsNames);
		}

		[Fact]
		public void SaveStampsTheDescriptorKeepsItsValuesAndRedirectsRulePathsOn64Bit()
		{
			// A stamped and an unstamped descriptor are both saved with stamp 0230, so an
			// unstamped one is written as 230 on save.
			foreach(string stamp in new string[] {"0230", null})
			{
				PackageProcessor processor = Load(Descriptor("drv01.xml", stamp, "", Rules));
				// original is taken before SaveAndLoadBack reloads the processor, so each
				// comparison below puts the first load beside the reload.
				PackageElement original = processor.Package;
				PackageElement saved = SaveAndLoadBack(processor, "0230");
				Assert.Equal("230", saved.PCDDescriptorVersion);
				Assert.Equal(original.Title, saved.Title);
				Assert.Equal(original.Install, saved.Install);
				Assert.Equal(original.Uninstall, saved.Uninstall);
				Assert.Equal(original.Files, saved.Files);
				Assert.Equal(original.ReleaseDate, saved.ReleaseDate);

				// On a 64-bit system the save maps the 32-bit paths in the rules to their native
				// forms. On a 32-bit system they stay as loaded.
				bool is64 = Wow6432.detect3264() == "64";
				RuleList rules = ((OrElement)saved.DetectInstall.Rule).Rules;
				Assert.Equal(is64 ? @"C:\Windows\system32\drivers\audio.sys" : @"C:\Windows\SysWOW64\drivers\audio.sys",
					((_FileExistsElement)rules[0]).File);
				Assert.Equal(is64 ? @"HKEY_LOCAL_MACHINE\SOFTWARE\Sample" : @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Sample",
					((_RegistryKeyElement)rules[1]).Key[0]);
			}

			PackageProcessor noVendor = Load(Descriptor("drv01.xml", "0230", "", Rules));
			PackageElement package = noVendor.Package;
			package.Vendor = null;
			// The edited package is assigned back so the processor saves it without a Vendor, and
			// the reload then has no Vendor either.
			noVendor.Package = package;
			Assert.Null(SaveAndLoadBack(noVendor, "0230").Vendor);
		}

		[Fact]
		public void A230XDescriptorIsSavedWithItsUrlAndSeverityExtra()
		{
			string url = "<URL default=\"EN\"><Desc id=\"EN\">http://www.vendor.example/drv01</Desc></URL>";
			PackageProcessor processor = Load(Descriptor("drv01.xml", "0230X", url, Rules));
			// With the 0230X stamp, ReleaseDate is expected to be null even though the descriptor
			// has one, while the extra URL element is kept through the save.
			Assert.Null(processor.Package.ReleaseDate);
			PackageElement saved = SaveAndLoadBack(processor, "0230X");
			Assert.Equal("230X", saved.PCDDescriptorVersion);
			Assert.Equal("http://www.vendor.example/drv01", saved.Url.Descs[0].Desc);
			// Severity type 2 reads as SeverityType.Extra under this stamp.
			Assert.Equal(SeverityType.Extra, saved.Severity.Type);
		}

		[Fact]
		public void ValidChecksTheDescriptorAgainstTheSchema()
		{
			string descriptor = Descriptor("drv01.xml", "0230", "", Rules);
			PackageProcessor processor = Load(descriptor);
			// Schema is a file path, and the test writes the schema file after loading. Valid
			// checks the in-memory Package, while ValidateDescriptor checks a descriptor file on
			// disk.
			processor.Schema = Path.Combine(folder, "package.xsd");
			File.WriteAllText(processor.Schema, Schema);
			Assert.True(processor.Valid);
			Assert.True(PackageProcessor.ValidateDescriptor(descriptor, processor.Schema));

			PackageElement package = processor.Package;
			package.Version = "two";
			processor.Package = package;
			Assert.False(processor.Valid);
			// The file is edited on its own because changing the Package did not touch the
			// descriptor on disk.
			File.WriteAllText(descriptor, File.ReadAllText(descriptor).Replace("version=\"2.1\"", "version=\"two\""));
			Assert.False(PackageProcessor.ValidateDescriptor(descriptor, processor.Schema));
		}

		[Fact]
		public void HasRequireFilesFillsSizeAndSha1AndIsFalseWhenAFileIsMissing()
		{
			string descriptor = Descriptor("drv01.xml", "0230", "", Rules);
			// Five bytes, so Size becomes 5. CRC holds the SHA-1 as uppercase hex without dashes,
			// the form BitConverter gives once its separators are removed.
			byte[] setup = {0x4D, 0x5A, 1, 2, 3};
			File.WriteAllBytes(Path.Combine(folder, "setup.exe"), setup);
			File.WriteAllText(Path.Combine(folder, "readme.txt"), "Read me");
			// setup.exe and readme.txt are written into the descriptor's own folder, next to it.
			PackageProcessor processor = Load(descriptor);

			Assert.True(processor.HasRequireFiles);
			FileElement file = processor.Package.Files.Installers[0];
			Assert.Equal(5, file.Size);
			Assert.Equal(BitConverter.ToString(SHA1.Create().ComputeHash(setup)).Replace("-", ""), file.CRC);

			File.Delete(Path.Combine(folder, "readme.txt"));
			// Once readme.txt is gone the check is false. A processor that was never given a File
			// is false too.
			Assert.False(Load(descriptor).HasRequireFiles);
			Assert.False(new PackageProcessor().HasRequireFiles);
		}

		[Fact]
		public void ElementsCompareListsInAnyOrderLanguagesAlwaysAndDriverDatesOnlyWhenSet()
		{
			PackageProcessor processor = Load(Descriptor("drv01.xml", "0230", "", Rules));
			PackageElement package = processor.Package;
			PackageElement copy = processor.Package;
			// Title equality ignores the order of its Descs, so reversing them keeps the titles
			// equal.
			Array.Reverse(copy.Title.Descs);
			Assert.Equal(package.Title, copy.Title);

			// The loaded OSLangs holds EN only. Two languages or a null list both make
			// PublishingInfo unequal.
			copy.PublishingInfo.OSLangs = new Language[] {Language.EN, Language.DE};
			Assert.NotEqual(package.PublishingInfo, copy.PublishingInfo);
			copy.PublishingInfo.OSLangs = null;
			Assert.NotEqual(package.PublishingInfo, copy.PublishingInfo);

			// The two drivers have the same file and version, with dates a day apart. Date is
			// ignored while HasDate is false and is compared once both set it.
			_DriverElement driver = new _DriverElement();
			driver.File = "audio.sys";
			driver.Version = "5.1";
			_DriverElement later = new _DriverElement();
			later.File = "audio.sys";
			later.Version = "5.1";
			later.Date = driver.Date.AddDays(1);
			Assert.Equal(driver, later);
			driver.HasDate = later.HasDate = true;
			Assert.NotEqual(driver, later);
		}

		[Fact]
		public void ToStringWritesEachElementAsXml()
		{
			PackageElement package = Load(Descriptor("drv01.xml", "0230", "", Rules)).Package;

			// ToString writes the element's XML with the attribute and child order of the
			// descriptor. The Install Cmdline has no context attribute, so none is written.
			Assert.Equal("<Title default=\"EN\"><Desc id=\"EN\">Audio driver</Desc><Desc id=\"DE\">Audiotreiber</Desc></Title>",
				package.Title.ToString());
			Assert.Equal("<Uninstall rc=\"0\" type=\"cmd\"><Cmdline id=\"EN\" context=\"user\">setup.exe /u</Cmdline></Uninstall>",
				package.Uninstall.ToString());
			Assert.Equal("<Cmdline id=\"EN\">setup.exe /s</Cmdline>", package.Install.Cmdline[0].ToString());
		}
	}
}
