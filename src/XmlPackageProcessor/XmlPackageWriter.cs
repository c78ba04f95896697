/*
 * Turns a PackageElement object tree into an XML descriptor through an XmlTextWriter. Write adds
 * the document start and end around writePackage. writePackage writes the Package attributes and
 * then each child element in a fixed order, each through a write* method that writes nothing for
 * null input. The static pcd, refreshed at the start of writePackage, decides which
 * version-specific parts appear. Rule trees under SeverityOverride, DetectInstall and Dependencies
 * are written by writeRule and writeMethod. When Wow6432.detect3264 returns "64", scanWow64 walks
 * the tree first, using static flags, and changeMethod rewrites file and registry paths in the
 * rule objects themselves before they are written.
 */
using System;
using System.Collections;
using System.Xml;

using Telrevex.Util;

namespace Telrevex.XmlPackageProcessor
{
	class XmlPackageWriter
	{
		#region Fields and Properties
		
		/// <summary>
		/// Descriptor version source shared by every write. It is assigned only at the start of
		/// writePackage and read there and in writeSeverity, so writeSeverity relies on
		/// writePackage having run at least once.
		/// </summary>
		private static PCDDescriptorVersionValue pcd;
		
		/// <summary>
		/// Starts as a NullLogger, so every Log call in this class works without any setup.
		/// </summary>
		private static Telrevex.Util.Log.ILogger logger = new Telrevex.Util.Log.NullLogger();
		/// <summary>
		/// The setter throws on null, so logger can never become null and none of the Log calls
		/// need a null check.
		/// </summary>
		public static Telrevex.Util.Log.ILogger Logger
		{
			get{return XmlPackageWriter.logger;}
			set
			{
				if(value == null) throw new System.NullReferenceException("The logger can not be null");
				XmlPackageWriter.logger = value;
			}
		}
		#endregion
		
		#region Serializers
		/// <summary>
		/// The XML declaration comes before the Package element, and WriteEndDocument closes
		/// anything still open. Logs at Fine before the write and at Finer after it.
		/// </summary>
		public static void Write(PackageElement package, XmlTextWriter writer)
		{
			logger.Log(Telrevex.Util.Log.Level.Fine, "Saving XML Descriptor");
			writer.WriteStartDocument();
			writePackage(package, writer); // The package that is about to been serialized				
			writer.WriteEndDocument();		
			logger.Log(Telrevex.Util.Log.Level.Finer, "XML Descriptor saved");
		}
		
		/// <summary>
		/// A null package writes nothing. pcd is refreshed here before any version test, so a
		/// version change made between two writes takes effect on the next package.
		/// </summary>
		public static void writePackage(PackageElement package, XmlTextWriter writer)
		{
			pcd = PCDDescriptorVersionValue.Instance;
			if(package != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Package element");
				// The Package element holds name, id and version as attributes. Every other part
				// of the package is a child element written below.
				writer.WriteStartElement("Package");
					writer.WriteAttributeString("name",package.Name);
					writer.WriteAttributeString("id",package.Id);						
					writer.WriteAttributeString("version", package.Version);
					
					// Title and Summary come first. Each writer returns without output when its
					// element is null, so optional parts simply drop out.
					writeTitle(package.Title,writer);
					writeSummary(package.Summary,writer);
					
					// since there is no url for PCDDescriptorVersion 200, 230
					if(pcd.PCDDescriptorVersion == "230X" ||
					   pcd.PCDDescriptorVersion == "230x")
						writeURL(package.Url,writer);
					
					// For 230X and 230x descriptors, writeSeverity also overwrites the Severity
					// type on this package object, not only in the output.
					writeSeverity(package.Severity,writer);
					writeSeverityOverride(package.SeverityOverride,writer);
					
					// Vendor is written only when its value has non-blank text. For example, a
					// value of "   " trims to length 0 and no Vendor element is written.
					if(package.Vendor != null && package.Vendor.VendorValue != null &&
					   package.Vendor.VendorValue.Trim().Length > 0)
						writeVendor(package.Vendor, writer);
					
					// Output order from here is fixed: ExtractCommand, ReleaseDate,
					// DiskSpaceNeeded, Reboot, TargetApps, Preload, then the version-dependent
					// Install and Uninstall.
					writeExtractCommand(package.ExtractCommand, writer);
					
					// 230X descriptors hold no ReleaseDate or DiskSpaceNeeded. Otherwise a DateTime's
					// string form is never empty, so the ReleaseDate is always written; the same
					// holds for DiskSpaceNeeded below.
					if(package.ReleaseDate != null && package.ReleaseDate.Date.ToString().Length > 0)
						writeReleaseDate(package.ReleaseDate, writer);
					
					if(package.DiskSpaceNeeded != null && package.DiskSpaceNeeded.Space.ToString().Length > 0)
						writeDiskSpaceNeeded(package.DiskSpaceNeeded, writer);
					
					// Reboot, TargetApps and Preload are written for every descriptor version.
					writeReboot(package.Reboot, writer);
					writeTargetApps(package.TargetApps, writer);					
					writePreload(package.Preload,writer);					
					
					// since those elements are only supported for PCDDescriptorVersion 200 and 230
					if(pcd.PCDDescriptorVersion == "230" ||
					   pcd.PCDDescriptorVersion == "200")
					{
						// The test is an exact string match. "230" and "200" get Install and
						// Uninstall, "230X" and "230x" get the URL above instead, and any other
						// version string gets neither.
						writeInstall(package.Install, writer);
						writeUnistall(package.Uninstall, writer);
					}
					
					// DetectInstall and Dependencies each carry a rule tree. On a 64-bit result
					// their paths may be rewritten just before they are written.
					writeDetectInstall(package.DetectInstall, writer);
					writeDependencies(package.Dependencies, writer);
					writeFiles(package.Files, writer);
					writePublishingInfo(package.PublishingInfo,writer);
				// Closes Package, the single root element of the document.
				writer.WriteEndElement();				
			}
		}
		
		/// <summary>
		/// Writes the element named by title.ElementName with a default attribute, then one Desc
		/// child per entry, in list order. Each child carries its id as an attribute and its Value
		/// as text.
		/// </summary>
		public static void writeTitle(TitleElement title, XmlTextWriter writer)
		{
			if(title != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Title element");
				writer.WriteStartElement(title.ElementName);
				writer.WriteAttributeString("default",title.Default.ToString());
					foreach(DescElement desc in title.Descs)
					{					
						writer.WriteStartElement("Desc");
							writer.WriteAttributeString("id",desc.Id.ToString());
							writer.WriteString(desc.Value);
						writer.WriteEndElement();
					}
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Same shape as writeTitle, but each Desc entry is a TextElement and its text comes from
		/// Desc rather than Value.
		/// </summary>
		public static void writeSummary(SummaryElement summary, XmlTextWriter writer)
		{
			if(summary != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Summary element");
				writer.WriteStartElement(summary.ElementName);
				writer.WriteAttributeString("default", summary.Default.ToString());
					foreach(TextElement desc in summary.Descs)
					{
						writer.WriteStartElement("Desc");
							writer.WriteAttributeString("id",desc.Id.ToString());
							writer.WriteString(desc.Desc);
						writer.WriteEndElement();
					}
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.SeverityElement">MSODescriptor.SeverityElement</see> class 
		/// </summary>
		/// <param name="severity"></param>
		/// <param name="writer"></param>
		public static void writeSeverity(SeverityElement severity, XmlTextWriter writer)
		{
			// pcd must already be set, which writePackage does. For 230X and 230x the type is
			// forced to Extra on the caller's object before it is written.
			if(severity != null &&
			   (pcd.PCDDescriptorVersion == "230X" ||
			   pcd.PCDDescriptorVersion == "230x"))
				severity.Type = SeverityType.Extra;
			
			if(severity != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Severity element");
				writer.WriteStartElement(severity.ElementName);
				// The enum is cast to int, so the attribute holds its numeric value rather than
				// its name.
				writer.WriteAttributeString("type", ((int)severity.Type).ToString());
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.SeverityOverrideElement">MSODescriptor.SeverityOverrideElement</see> class 
		/// </summary>
		/// <param name="so"></param>
		/// <param name="writer"></param>
		public static void writeSeverityOverride(SeverityOverrideElement so, XmlTextWriter writer)
		{
			if(so != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing SeverityOverride element");
				
				// On a "64" result the flags are reset and the rule tree is scanned, and matching
				// paths may be redirected, before writeRule serializes it. The written paths are
				// therefore the redirected ones, and the rule objects keep those changes after the
				// write.
				if(Wow6432.detect3264() == "64")
				{
					// Resetting sets canChange to true, so leaf rules that are not under any And
					// are redirected by default.
					resetScanFlags();
					scanWow64(so.Rule);
				}
				writer.WriteStartElement(so.ElementName);
				writer.WriteAttributeString("type", ((int)so.Type).ToString());
				writeRule(so.Rule,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.VendorElement">MSODescriptor.VendorElement</see> class 
		/// </summary>
		/// <param name="vendor"></param>
		/// <param name="writer"></param>
		public static void writeVendor(VendorElement vendor, XmlTextWriter writer)
		{
			if(vendor != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Vendor element");
				writer.WriteStartElement(vendor.ElementName);
				writer.WriteString(vendor.VendorValue);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.ExtractCommandElement">MSODescriptor.ExtractCommandElement</see> class 
		/// </summary>
		/// <param name="ec"></param>
		/// <param name="writer"></param>
		public static void writeExtractCommand(ExtractCommandElement ec, XmlTextWriter writer)
		{
			if(ec != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing ExtractCommand element");
				writer.WriteStartElement(ec.ElementName);
				writer.WriteString(ec.Command);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// The date is written as year-month-day with zero padding through numberToString.
		/// </summary>
		public static void writeReleaseDate(ReleaseDateElement rd, XmlTextWriter writer)
		{
			if(rd != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing ReleaseDate element");
				writer.WriteStartElement(rd.ElementName);
				// The year is padded to four digits, and month and day to two. For example, a
				// month of 3 becomes "03".
				string dateString = numberToString(rd.Date.Year,4);
				dateString+= "-"+numberToString(rd.Date.Month,2);
				dateString+= "-"+numberToString(rd.Date.Day,2);
				
				writer.WriteString(dateString);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.DiskSpaceNeededElement">MSODescriptor.DiskSpaceNeededElement</see> class 
		/// </summary>
		/// <param name="dsn"></param>
		/// <param name="writer"></param>
		public static void writeDiskSpaceNeeded(DiskSpaceNeededElement dsn, XmlTextWriter writer)
		{
			if(dsn != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing DiskSpaceNeeded element");
				writer.WriteStartElement(dsn.ElementName);
				// The Space value is written through its ToString form as the element text.
				writer.WriteString(dsn.Space.ToString());
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.RebootElement">MSODescriptor.RebootElement</see> class 
		/// </summary>
		/// <param name="reboot"></param>
		/// <param name="writer"></param>
		public static void writeReboot(RebootElement reboot, XmlTextWriter writer)
		{
			if(reboot != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Reboot element");
				writer.WriteStartElement(reboot.ElementName);
				// Like Severity, the reboot type is written as the enum's integer value.
				writer.WriteAttributeString("type", ((int)reboot.Type).ToString());
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.TargetAppsElement">MSODescriptor.TargetAppsElement</see> class 
		/// </summary>
		/// <param name="ta"></param>
		/// <param name="writer"></param>
		public static void writeTargetApps(TargetAppsElement ta, XmlTextWriter writer)
		{
			// An empty Names array writes nothing, so no empty TargetApps element can appear.
			if(ta != null && ta.Names.Length > 0)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing TargetApps element");
				writer.WriteStartElement(ta.ElementName);
					// Each name becomes its own Name child, in array order.
					foreach(string item in ta.Names)
					{
						writer.WriteStartElement("Name");
						writer.WriteString(item);
						writer.WriteEndElement();
					}
				writer.WriteEndElement();				
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.PreloadElement">MSODescriptor.PreloadElement</see> class 
		/// </summary>
		/// <param name="preload"></param>
		/// <param name="writer"></param>
		public static void writePreload(PreloadElement preload, XmlTextWriter writer)
		{
			if(preload != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Preload element");
				writer.WriteStartElement(preload.ElementName);
				// The element text is the preload Comment.
				writer.WriteString(preload.Comment);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.URLElement">MSODescriptor.URLElement</see> class 
		/// </summary>
		/// <param name="url"></param>
		/// <param name="writer"></param>
		public static void writeURL(URLElement url, XmlTextWriter writer)
		{
			if(url != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing URL element");
				writer.WriteStartElement(url.ElementName);
				// Descs may be null, in which case the URL element carries only its default
				// attribute.
				writer.WriteAttributeString("default", url.Default.ToString());
				if(url.Descs != null)
				{
					foreach(UrlTextElement element in url.Descs)
						writeURLTextElement(element, writer);
				}
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.URLElement">MSODescriptor.URLTextElement</see> class 
		/// </summary>
		/// <param name="url"></param>
		/// <param name="writer"></param>
		public static void writeURLTextElement(UrlTextElement url, XmlTextWriter writer)
		{
			// Writes one Desc child with an id attribute and text. Unlike the other top-level
			// writers it does not log, and a null entry is skipped.
			if(url != null)
			{				
				writer.WriteStartElement("Desc");
				writer.WriteAttributeString("id", url.Id.ToString());
				writer.WriteString(url.Desc);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.InstallElement">MSODescriptor.InstallElement</see> class 
		/// </summary>
		/// <param name="install"></param>
		/// <param name="writer"></param>
		public static void writeInstall(InstallElement install, XmlTextWriter writer)
		{
			if(install != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Install element");
				writer.WriteStartElement(install.ElementName);
				// Install carries rc, type and default as attributes, each written through
				// ToString.
				writer.WriteAttributeString("rc", install.RC.ToString());
				writer.WriteAttributeString("type", install.Type.ToString());
				writer.WriteAttributeString("default", install.Default.ToString());
					// A non-null Cmdline list is used on its own. INFCmd is used only when Cmdline
					// is null, so an empty but non-null Cmdline list writes no children even when
					// INFCmd entries exist.
					if(install.Cmdline != null)
					{
						foreach(CmdlineElement command in install.Cmdline)
							writeCmdLine(command, writer);
					}
					else if(install.INFCmd != null)
					{
						foreach(INFCmdElement inf in install.INFCmd)
							writeINFCmd(inf, writer);
					}
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.UninstallElement">MSODescriptor.UninstallElement</see> class 
		/// </summary>
		/// <param name="uninstall"></param>
		/// <param name="writer"></param>
		public static void writeUnistall(UninstallElement uninstall, XmlTextWriter writer)
		{
			if(uninstall != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Uninstall element");
				// Uninstall has rc and type but no default attribute.
				writer.WriteStartElement(uninstall.ElementName);
				writer.WriteAttributeString("rc", uninstall.RC.ToString());
				writer.WriteAttributeString("type", uninstall.Type.ToString());
				
					// Only the first non-null list is written, tested in this order: Cmdline, then
					// PNPID, then Command.
					if(uninstall.Cmdline != null)
					{
						foreach(CmdlineElement command in uninstall.Cmdline)
							writeCmdLine(command, writer);
					}
					else if(uninstall.PNPID != null)
					{
						foreach(string pnpid in uninstall.PNPID)
						{							
							writer.WriteStartElement("PnPID");
							// PnP IDs go into a CDATA section, so characters such as & and <
							// appear in it without escaping. XmlTextWriter rejects text containing
							// "]]>" here.
							writer.WriteCData(pnpid);
							writer.WriteEndElement();
						}
					}
					else if(uninstall.Command != null)
					{
						foreach(string command in uninstall.Command)
						{
							// Each Command string becomes a separate Command element.
							writeElementText("Command", command, writer);
						}
					}
				
				writer.WriteEndElement();
			}
		}
		
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.DetectInstallElement">MSODescriptor.DetectInstallElement</see> class 
		/// </summary>
		/// <param name="di"></param>
		/// <param name="writer"></param>
		public static void writeDetectInstall(DetectInstallElement di, XmlTextWriter writer)
		{
			if(di != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing DetectInstall element");
				// Same redirection pass as in writeSeverityOverride, applied to the detection rule
				// tree.
				if(Wow6432.detect3264() == "64")
				{
					resetScanFlags();
					scanWow64(di.Rule);
				}
				writer.WriteStartElement(di.ElementName);
				writeRule(di.Rule, writer);
				writer.WriteEndElement();
			}
		}
		
		public static void writeDependencies(DependenciesElement dependencies, XmlTextWriter writer)
		{
			if(dependencies != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Dependencies element");
				// Same redirection pass, applied to the dependency rule tree.
				if(Wow6432.detect3264() == "64")
				{
					resetScanFlags();
					scanWow64(dependencies.Rule);
				}
				writer.WriteStartElement(dependencies.ElementName);
				writeRule(dependencies.Rule, writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.FilesElement">MSODescriptor.FilesElement</see> class 
		/// </summary>
		/// <param name="files"></param>
		/// <param name="writer"></param>
		public static void writeFiles(FilesElement files, XmlTextWriter writer)
		{
			if(files != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing Files element");
				writer.WriteStartElement(files.ElementName);
				
				// The Files element itself is always written. writeFileList also skips null or
				// empty lists, so only non-empty lists appear, in the order Installers, Readmes,
				// Licenses, Externals.
				if(
					(files.Installers != null && files.Installers.Count > 0)||
					(files.Readmes != null && files.Readmes.Count > 0)||
					(files.Licenses != null && files.Licenses.Count > 0)||
					(files.Externals != null && files.Externals.Count > 0))
				{
					writeFileList(files.Installers, writer);
					writeFileList(files.Readmes, writer);
					writeFileList(files.Licenses, writer);
					writeFileList(files.Externals, writer);
				}
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.PublishingInfoElement">MSODescriptor.PublishingInfoElement</see> class 
		/// </summary>
		/// <param name="pi"></param>
		/// <param name="writer"></param>
		public static void writePublishingInfo(PublishingInfoElement pi, XmlTextWriter writer)
		{
			if(pi != null)
			{
				logger.Log(Telrevex.Util.Log.Level.Finer, "Writing PublishingInfo element");
					// MTMs, OSs and OSLangs are always written as wrapper elements. Their helpers
					// skip null arrays, so a wrapper can be empty.
					writer.WriteStartElement(pi.ElementName);
						writer.WriteStartElement("MTMs");
						if(pi != null)
							writeElementsTexts("MTM",pi.MTMs,writer);
						writer.WriteEndElement();
						
						writer.WriteStartElement("OSs");
						if(pi != null)
							writeElementsTexts("OS",pi.OSs,writer);
						writer.WriteEndElement();
						
						writer.WriteStartElement("OSLangs");
							if(pi != null)
								writeLanguages(pi.OSLangs,"OSLang",writer);
						writer.WriteEndElement();
					writer.WriteEndElement();
			}			
		}
		
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._AddRemoveProgramsElement">MSODescriptor._AddRemoveProgramsElement</see> class 
		/// </summary>
		/// <param name="addRemovePrograms"></param>
		/// <param name="writer"></param>
		public static void writeAddRemovePrograms(_AddRemoveProgramsElement addRemovePrograms, XmlTextWriter writer)
		{
			// From here on, the leaf rule writers are reached through writeMethod and do not log.
			// This one writes one Id child per string.
			if(addRemovePrograms != null)
			{
				writer.WriteStartElement(addRemovePrograms.ElementName);
				writeElementsTexts("Id",addRemovePrograms.Id,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._BiosElement">MSODescriptor._BiosElement</see> class 
		/// </summary>
		/// <param name="bios"></param>
		/// <param name="writer"></param>
		public static void writeBios(_BiosElement bios, XmlTextWriter writer)
		{
			if(bios != null)
			{
				writer.WriteStartElement(bios.ElementName);
				// The Level array is optional. Each entry becomes a Level child.
				if(bios.Level != null)
					writeElementsTexts("Level",bios.Level,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._BiosDateElement">MSODescriptor._BiosDateElement</see> class 
		/// </summary>
		/// <param name="biosDate"></param>
		/// <param name="writer"></param>
		public static void writeBiosDate(_BiosDateElement biosDate, XmlTextWriter writer)
		{
			if(biosDate != null)
			{
				writer.WriteStartElement(biosDate.ElementName);
				if(biosDate.Date != null)
				{
					// Each date is written with the "yyyy-MM-dd" format string, so month and day
					// are zero-padded as in ReleaseDate.
					foreach(DateTime date in biosDate.Date)
					{
						writer.WriteStartElement("Date");
						writer.WriteString(date.ToString("yyyy-MM-dd"));
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._CoreqElement">MSODescriptor._CoreqElement</see> class 
		/// </summary>
		/// <param name="coreq"></param>
		/// <param name="writer"></param>
		public static void writeCoreq(_CoreqElement coreq, XmlTextWriter writer)
		{
			if(coreq != null)
			{
				writer.WriteStartElement(coreq.ElementName);
				// The name is an attribute. Level is preferred, and Version is written only when
				// Level is null, so at most one of the two appears.
				writer.WriteAttributeString("name",coreq.Name);
				if(coreq.Level != null) writeElementText("Level",coreq.Level,writer);
				else if(coreq.Version != null) writeElementText("Version",coreq.Version,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._DriverElement">MSODescriptor._DriverElement</see> class 
		/// </summary>
		/// <param name="driver"></param>
		/// <param name="writer"></param>
		public static void writeDriver(_DriverElement driver, XmlTextWriter writer)
		{
			if(driver != null)
			{
				writer.WriteStartElement(driver.ElementName);
					// The child order is fixed: ServiceName or File (ServiceName preferred), then
					// Date if HasDate is set, then Level or Version (Level preferred).
					if(driver.ServiceName != null) writeElementText("ServiceName",driver.ServiceName,writer);
					else if(driver.File != null) writeElementText("File",driver.File,writer);
					if(driver.HasDate) writeElementText("Date",driver.Date.ToString("yyyy-MM-dd"),writer);
					if(driver.Level != null) writeElementText("Level",driver.Level,writer);
					else if(driver.Version != null) writeElementText("Version",driver.Version,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._EmbeddedControllerVersionElement">MSODescriptor._EmbeddedControllerVersionElement</see> class 
		/// </summary>
		/// <param name="ecv"></param>
		/// <param name="writer"></param>
		public static void writeEmbeddedControllerVersion(_EmbeddedControllerVersionElement ecv, XmlTextWriter writer)
		{
			if(ecv != null)
			{
				writer.WriteStartElement(ecv.ElementName);
                // Level and Version are arrays here. Each value becomes its own child, and Version
                // is used only when Level is null.
                if(ecv.Level != null) writeElementsTexts("Level",ecv.Level,writer);
				else if(ecv.Version != null) writeElementsTexts("Version",ecv.Version,writer);				
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._ExternalDetectionElement">MSODescriptor._ExternalDetectionElement</see> class 
		/// </summary>
		/// <param name="externalDetection"></param>
		/// <param name="writer"></param>
		public static void writeExternalDetection(_ExternalDetectionElement externalDetection, XmlTextWriter writer)
		{
			if(externalDetection != null)
			{
				writer.WriteStartElement(externalDetection.ElementName);
				// rc is an attribute and Value is the text. On 64-bit, changeMethod may already
				// have rewritten Value.
				writer.WriteAttributeString("rc",externalDetection.RC.ToString());
				writer.WriteString(externalDetection.Value);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._FileDateElement">MSODescriptor._FileDateElement</see> class 
		/// </summary>
		/// <param name="fileDate"></param>
		/// <param name="writer"></param>
		public static void writeFileDate(_FileDateElement fileDate, XmlTextWriter writer)
		{
			if(fileDate != null)
			{
				writer.WriteStartElement(fileDate.ElementName);
				writeElementText("File",fileDate.File,writer);
				writer.WriteStartElement("Date");
				// TimeZone is kept only within -12 to 13 inclusive. Any other value is written as
				// 0: for example, 14 becomes "0" while -5 stays "-5".
				if(fileDate.TimeZone >= -12 && fileDate.TimeZone <= 13) writer.WriteAttributeString("TimeZone",fileDate.TimeZone.ToString());
				else writer.WriteAttributeString("TimeZone",0.ToString());
				// getDateString does not pad. For example, month 3 and day 7 become "-3-7", unlike
				// the padded ReleaseDate and BiosDate forms.
				writer.WriteString(getDateString(fileDate.Date));
				writer.WriteEndElement();
				writer.WriteEndElement();				
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._FileVersionElement">MSODescriptor._FileVersionElement</see> class 
		/// </summary>
		/// <param name="fileVersion"></param>
		/// <param name="writer"></param>
		public static void writeFileVersion(_FileVersionElement fileVersion, XmlTextWriter writer)
		{
			if(fileVersion != null)
			{
				writer.WriteStartElement(fileVersion.ElementName);
				// File is always written first, then Level or, only when Level is null, Version.
				writeElementText("File",fileVersion.File,writer);
				if(fileVersion.Level != null) writeElementText("Level",fileVersion.Level,writer);
				else if(fileVersion.Version != null) writeElementText("Version",fileVersion.Version,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._FileExistsElement">MSODescriptor._FileExistsElement</see> class 
		/// </summary>
		/// <param name="fileExists"></param>
		/// <param name="writer"></param>
		public static void writeFileExists(_FileExistsElement fileExists, XmlTextWriter writer)
		{
			if(fileExists != null)
			{
				writer.WriteStartElement(fileExists.ElementName);
				// The file path is the element text and may have been redirected on 64-bit.
				writer.WriteString(fileExists.File);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._HDDElement">MSODescriptor._HDDElement</see> class 
		/// </summary>
		/// <param name="hDD"></param>
		/// <param name="writer"></param>
		public static void writeHDD(_HDDElement hDD, XmlTextWriter writer)
		{
			if(hDD != null)
			{
				writer.WriteStartElement(hDD.ElementName);
					// Model is always written, then Level or, only when Level is null, Version.
					writeElementText("Model",hDD.Model,writer);
					if(hDD.Level != null) writeElementText("Level",hDD.Level,writer);
					else if(hDD.Version != null) writeElementText("Version",hDD.Version,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._CPUElement">MSODescriptor._CPUElement</see> class 
		/// </summary>
		/// <param name="cpuArchitecture"></param>
		/// <param name="writer"></param>
		public static void writeCPUAddressWidth(_CPUElement cpuArchitecture, XmlTextWriter writer)
		{
			if(cpuArchitecture != null)
			{
				// Each CPUTypes entry becomes an AddressWidth child. scanWow64 reads the same
				// array and treats exactly one "64" entry as a 64-bit requirement.
				writer.WriteStartElement(cpuArchitecture.ElementName);
					writeElementsTexts("AddressWidth",cpuArchitecture.CPUTypes,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._OSElement">MSODescriptor._OSElement</see> class 
		/// </summary>
		/// <param name="oS"></param>
		/// <param name="writer"></param>
		public static void writeOS(_OSElement oS, XmlTextWriter writer)
		{
			if(oS != null)
			{
				writer.WriteStartElement(oS.ElementName);
					// Each OS name becomes an OS child.
					writeElementsTexts("OS",oS.OsNames,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._OSLangElement">MSODescriptor._OSLangElement</see> class 
		/// </summary>
		/// <param name="oSLang"></param>
		/// <param name="writer"></param>
		public static void writeOSLang(_OSLangElement oSLang, XmlTextWriter writer)
		{
			if(oSLang != null)
			{
				writer.WriteStartElement(oSLang.ElementName);
					// Each Language is written through ToString as a Lang child.
					foreach(Language lang in oSLang.Langs)					
						writeElementText("Lang",lang.ToString(),writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._PnPIDElement">MSODescriptor._PnPIDElement</see> class 
		/// </summary>
		/// <param name="pnPID"></param>
		/// <param name="writer"></param>
		public static void writePnPID(_PnPIDElement pnPID, XmlTextWriter writer)
		{
			if(pnPID != null)
			{
				writer.WriteStartElement(pnPID.ElementName);
				// The single PnP ID is written as CDATA, the same way Uninstall writes its PnPID
				// list.
				writer.WriteCData(pnPID.PnPId);
				writer.WriteEndElement();
			}						
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._RegistryKeyElement">MSODescriptor._RegistryKeyElement</see> class 
		/// </summary>
		/// <param name="registryKey"></param>
		/// <param name="writer"></param>
		public static void writeRegistryKey(_RegistryKeyElement registryKey, XmlTextWriter writer)
		{
			if(registryKey != null)
			{
				writer.WriteStartElement(registryKey.ElementName);
				// Each key becomes a Key child. On 64-bit, changeMethod may have replaced these
				// strings with redirected ones.
				writeElementsTexts("Key",registryKey.Key,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._RegistryKeyValueElement">MSODescriptor._RegistryKeyValueElement</see> class 
		/// </summary>
		/// <param name="registryKeyValue"></param>
		/// <param name="writer"></param>
		public static void writeRegistryKeyValue(_RegistryKeyValueElement registryKeyValue, XmlTextWriter writer)
		{
			if(registryKeyValue != null)
			{
				writer.WriteStartElement(registryKeyValue.ElementName);
					// The type attribute comes from ToString. Key and KeyName are always written.
					// Then only the first non-null of KeyValue, Level and Version is written.
					writer.WriteAttributeString("type",registryKeyValue.Type.ToString());
					writeElementText("Key",registryKeyValue.Key,writer);
					writeElementText("KeyName",registryKeyValue.KeyName,writer);
					if(registryKeyValue.KeyValue != null) writeElementText("KeyValue",registryKeyValue.KeyValue,writer);
					else if(registryKeyValue.Level != null) writeElementText("Level",registryKeyValue.Level,writer);
					else if(registryKeyValue.Version != null) writeElementText("Version",registryKeyValue.Version,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._SupportedSystemsElement">MSODescriptor._SupportedSystemsElement</see> class 
		/// </summary>
		/// <param name="supportedSystems"></param>
		/// <param name="writer"></param>
		public static void writeSupportedSystems(_SupportedSystemsElement supportedSystems, XmlTextWriter writer)
		{
			if(supportedSystems != null)
			{
				writer.WriteStartElement(supportedSystems.ElementName);
				// Each entry becomes a System child.
				writeElementsTexts("System",supportedSystems.System,writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor._SystemVendorElement">MSODescriptor._SystemVendorElement</see> class 
		/// </summary>
		/// <param name="systemVendor"></param>
		/// <param name="writer"></param>
		public static void writeSystemVendor(_SystemVendorElement systemVendor, XmlTextWriter writer)
		{
			if(systemVendor != null)
			{
				writer.WriteStartElement(systemVendor.ElementName);
				// Each vendor name becomes a Name child.
				writeElementsTexts("Name",systemVendor.Name,writer);
				writer.WriteEndElement();
			}
		}
		
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.FileList">MSODescriptor.FileList</see> class 
		/// </summary>
		/// <param name="list"></param>
		/// <param name="writer"></param>
		private static void writeFileList(FileList list, XmlTextWriter writer)
		{			
			// Null or empty lists write nothing. The element name is the list type's ToString
			// form, and only License and Readme lists get a default attribute.
			if(list != null && list.Count > 0)
			{
				writer.WriteStartElement(list.Type.ToString());
				if(list.Type == FileListType.License || list.Type == FileListType.Readme)
					writer.WriteAttributeString("default",list.Default.ToString());
				// The list type is passed down so writeFile can decide whether each file carries
				// an id.
				foreach(FileElement file in list)
					writeFile(file, list.Type, writer);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.FileElement">MSODescriptor.FileElement</see> class 
		/// </summary>
		/// <param name="file"></param>
		/// <param name="listType"></param>
		/// <param name="writer"></param>
		public static void writeFile(FileElement file, FileListType listType, XmlTextWriter writer)
		{
			if(file != null)
			{
				writer.WriteStartElement(file.ElementName);
				// The id attribute appears only for License and Readme entries, matching the
				// default attribute on their list.
				if(listType == FileListType.License || listType == FileListType.Readme)
					writer.WriteAttributeString("id",file.Id.ToString());
				
				// Each file gets Name, CRC and Size children in that order. CRC is written as the
				// stored string.
				writer.WriteStartElement("Name");
				writer.WriteString(file.Name);
				writer.WriteEndElement();
									
				writer.WriteStartElement("CRC");
				writer.WriteString(file.CRC);
				writer.WriteEndElement();
				
				writer.WriteStartElement("Size");
				writer.WriteString(file.Size.ToString());
				writer.WriteEndElement();
				
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.CmdLineElement">MSODescriptor.CmdLineElement</see> class 
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="writer"></param>
		public static void writeCmdLine(CmdlineElement cmd, XmlTextWriter writer)
		{
			if(cmd != null)
			{
				// The context attribute is written as "user" only when UserContext is true.
				// Otherwise it is left out entirely.
				writer.WriteStartElement("Cmdline");
				writer.WriteAttributeString("id",cmd.Id.ToString());
				if(cmd.UserContext) writer.WriteAttributeString("context","user");
				writer.WriteString(cmd.Commad);
				writer.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Serializes an instance of <see cref="MSODescriptor.INFCmdElement">MSODescriptor.INFCmdElement</see> class 
		/// </summary>
		/// <param name="inf"></param>
		/// <param name="writer"></param>
		public static void writeINFCmd(INFCmdElement inf, XmlTextWriter writer)
		{
			if(inf != null)
			{
				// INFfile and Mfg are single children, while DeviceDesc may repeat, one child per
				// array entry.
				writer.WriteStartElement("INFCmd");
				writer.WriteAttributeString("id",inf.Id.ToString());
				writeElementText("INFfile",inf.INFfile,writer);
				writeElementText("Mfg",inf.MFG,writer);
				writeElementsTexts("DeviceDesc",inf.DeviceDesc,writer);
				writer.WriteEndElement();
			}
		}
		
		#endregion
		
		#region for WOW64 scan
		
		/// <summary>
		/// The redirection decision passed to changeMethod for each leaf rule. The scan flags are
		/// static and shared across the whole recursive walk.
		/// </summary>
		private static bool canChange = false;
                /// <summary>
                /// Set when the current And has an Or among its direct children.
                /// </summary>
                private static bool hasOr = false;
                /// <summary>
                /// Set by the last _CPUAddressWidth direct child of the current And, and true only
                /// when that child lists exactly "64".
                /// </summary>
                private static bool hasCpu = false;
                /// <summary>
                /// Set when the current And directly holds an _ExternalDetection, _Driver,
                /// _FileDate, _FileVersion, _RegistryKey or _RegistryKeyValue rule.
                /// </summary>
                private static bool hasOther = false;
                /// <summary>
                /// Set when an Or scanned under a 64-bit And has a direct _FileExists child. It is
                /// cleared only by resetScanFlags.
                /// </summary>
                private static bool hasFileExists = false;


		/// <summary>
		/// Must run before each top-level scan. canChange starts as true, so leaf rules that no And
		/// has judged get redirected.
		/// </summary>
		private static void resetScanFlags()
                {
                    canChange = true;
                    hasOr = false;
                    hasCpu = false;
                    hasOther = false;
                    hasFileExists = false;
                }

                /// <summary>
                /// Enclosures with a non-null Rules list update the flags and recurse into their
                /// children. Every other rule goes to changeMethod with the current canChange.
                /// Because canChange is global, a leaf inherits whatever value the most recently
                /// scanned enclosure left, including that of an earlier sibling.
                /// </summary>
                private static void scanWow64(IRule rule)
                {
                    if(rule != null)
                    {
                        if (rule.RuleType == RuleType.LogicalEnclosure && ((ILogicalEnclosure)rule).Rules!= null)
                        {
                            // This test runs only when an enclosing And set hasCpu and hasOr. For
                            // example, And{_CPUAddressWidth["64"], Or{_FileExists, _FileVersion}}
                            // makes the Or set canChange to false, so both of its children keep
                            // their paths.
                            if((rule is OrElement) && hasCpu && hasOr)
                            {
                                // Only the Or's direct children are checked for _FileExists.
                                // Nested enclosures are not searched here.
                                for(int i = 0; i < ((ILogicalEnclosure)rule).Rules.Count; i++)
                                {
                                    IRule r = ((ILogicalEnclosure)rule).Rules[i];
                                    string name = r.ElementName;
                                    if(name == "_FileExists") hasFileExists = true;
                                }
                                // The value set here also holds for leaves scanned after this Or
                                // under the same And. For example, in And{CPU["64"],
                                // Or{_FileExists}, _FileVersion} the trailing _FileVersion is not
                                // redirected.
                                if(hasCpu && hasOr && hasFileExists) canChange = false;
                                else canChange = true;
                            }

                            // Each And resets all flags through resetScanFlags before scanning its
                            // direct children, so flags from a previous And never leak into this
                            // one; children are then scanned recursively with the flags this And
                            // produced.
                            if(rule is AndElement)
                            {
                                resetScanFlags();
                                for (int i = 0; i < ((ILogicalEnclosure)rule).Rules.Count; i++)
                                {
                                    IRule r = ((ILogicalEnclosure)rule).Rules[i];
                                    string name = r.ElementName;

                                    switch(name)
                                    {
                                        case "Or":
                                        {
                                            hasOr=true;
                                            break;
                                        }
                                        case "_ExternalDetection":
                                        {
                                            hasOther = true;
                                            break;
                                        }
                                        case "_Driver":
                                        {
                                            hasOther = true;
                                            break;
                                        }
                                        case "_FileDate":
                                        {
                                            hasOther = true;
                                            break;
                                        }
                                        case "_FileVersion":
                                        {
                                            hasOther = true;
                                            break;
                                        }
                                        case "_RegistryKey":
                                        {
                                            hasOther = true;
                                            break;
                                        }
                                        case "_RegistryKeyValue":
                                        {
                                            hasOther = true;
                                            break;
                                        }
                                        case "_CPUAddressWidth":
                                        {
                                            // The array must have exactly one entry equal to "64".
                                            // For example, ["32","64"] or ["64","64"] leave hasCpu
                                            // false. A later CPU child overwrites the result of an
                                            // earlier one.
                                            if((((_CPUElement)r).CPUTypes.Length == 1)
                                               && (((_CPUElement)r).CPUTypes[0] == "64")) hasCpu = true;
                                            else hasCpu = false;
                                            break;
                                        }
				    }
                                }
                                // An And that needs a 64-bit CPU, holds a detection rule and has
                                // no Or stops redirection. For example,
                                // And{_CPUAddressWidth["64"], _FileVersion} gives false, while
                                // And{_FileVersion} gives true and the path is rewritten.
                                if(hasCpu && hasOther && !hasOr) canChange = false;
                                else canChange = true;
                            }
                            // Children are scanned in list order after this enclosure's flags are
                            // set. A nested And resets the flags for any siblings that follow it.
                            foreach(IRule r in ((ILogicalEnclosure)rule).Rules) scanWow64(r);
                        }
                        else changeMethod(rule, canChange);
                    }
                }
		#endregion
		
		#region Rule Element
		
		/// <summary>
		/// An enclosure with a non-null Rules list becomes an element named by ElementName that
		/// wraps its children, recursively. Everything else goes to writeMethod, which writes
		/// nothing for names outside its cases.
		/// </summary>
		public static void writeRule(IRule rule, XmlTextWriter writer)
		{
			if(rule != null)
			{
				if(rule.RuleType == RuleType.LogicalEnclosure && ((ILogicalEnclosure)rule).Rules != null)
				{
					writer.WriteStartElement(rule.ElementName);
					foreach(IRule item in ((ILogicalEnclosure)rule).Rules)
						writeRule(item, writer);
					writer.WriteEndElement();
				}
				else
					writeMethod(rule, writer);
			}
		}
		
		/// <summary>
		/// Rewrites the rule object itself. Path-based rules pass through driverRedirection and
		/// then programRedirection. Registry rules pass through registryRedirection. Other names,
		/// and any call with canChange false, leave the rule untouched.
		/// </summary>
		private static void changeMethod(IRule rule, bool canChange)
		{
			if(canChange)
			{
				switch(rule.ElementName)
				{
					case "_Driver":
					{
						string temp = ((_DriverElement)rule).File;
						temp = Wow6432.driverRedirection(temp);
						((_DriverElement)rule).File = Wow6432.programRedirection(temp);
						break;
					}
					case "_ExternalDetection":
					{
						string temp = ((_ExternalDetectionElement)rule).Value;
						temp = Wow6432.driverRedirection(temp);
						((_ExternalDetectionElement)rule).Value = Wow6432.programRedirection(temp);
						break;
					}
					case "_FileDate":
					{
						string temp = ((_FileDateElement)rule).File;
						temp = Wow6432.driverRedirection(temp);
						((_FileDateElement)rule).File = Wow6432.programRedirection(temp);
						break;
					}
					case "_FileVersion":
					{
						string temp = ((_FileVersionElement)rule).File;
						temp = Wow6432.driverRedirection(temp);
						((_FileVersionElement)rule).File = Wow6432.programRedirection(temp);
						break;
					}
					case "_FileExists":
					{
						string temp = ((_FileExistsElement)rule).File;
						temp = Wow6432.driverRedirection(temp);
						((_FileExistsElement)rule).File = Wow6432.programRedirection(temp);
						break;
					}
					case "_RegistryKey":
					{
						string[] temp = ((_RegistryKeyElement)rule).Key;
						// Each key is redirected separately into a new array of the same length,
						// which replaces the old Key array.
						ArrayList arrayTemp = new ArrayList();
						for(int i=0;i<temp.Length;i++)
						   arrayTemp.Add(Wow6432.registryRedirection(temp[i]));
						((_RegistryKeyElement)rule).Key = ((string[])arrayTemp.ToArray(typeof(string)));
						break;
					}
					case "_RegistryKeyValue":
					{
						string temp = ((_RegistryKeyValueElement)rule).Key;
						((_RegistryKeyValueElement)rule).Key = Wow6432.registryRedirection(temp);
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// The rule is cast by its ElementName, so a name must match its concrete type or the cast
		/// throws InvalidCastException. A name not listed writes nothing.
		/// </summary>
		public static void writeMethod(IRule rule, XmlTextWriter writer)
		{
			switch(rule.ElementName)
			{
				case "_AddRemovePrograms":
				{
					writeAddRemovePrograms((_AddRemoveProgramsElement)rule, writer);
					break;
				}
				case "_Bios":
				{
					writeBios((_BiosElement)rule, writer);
					break;
				}
				case "_BiosDate":
				{
					writeBiosDate((_BiosDateElement)rule, writer);
					break;
				}
				case "_Coreq":
				{
					writeCoreq((_CoreqElement)rule, writer);
					break;
				}
				case "_Driver":
				{
					writeDriver((_DriverElement)rule, writer);
					break;
				}
				case "_EmbeddedControllerVersion":
				{
					writeEmbeddedControllerVersion((_EmbeddedControllerVersionElement)rule, writer);
					break;
				}
				case "_ExternalDetection":
				{
					writeExternalDetection((_ExternalDetectionElement)rule, writer);
					break;
				}
				case "_FileDate":
				{
					writeFileDate((_FileDateElement)rule, writer);
					break;
				}
				case "_FileVersion":
				{
					writeFileVersion((_FileVersionElement)rule, writer);
					break;
				}
				case "_FileExists":
				{
					writeFileExists((_FileExistsElement)rule, writer);
					break;
				}
				case "_HDD":
				{
					writeHDD((_HDDElement)rule, writer);
					break;
				}
				case "_OS":
				{
					writeOS((_OSElement)rule, writer);
					break;
				}
				case "_OSLang":
				{
					writeOSLang((_OSLangElement)rule, writer);
					break;
				}
				case "_PnPID":
				{
					writePnPID((_PnPIDElement)rule, writer);					
					break;
				}
				case "_RegistryKey":
				{
					writeRegistryKey((_RegistryKeyElement)rule, writer);					
					break;
				}
				case "_RegistryKeyValue":
				{
					writeRegistryKeyValue((_RegistryKeyValueElement)rule, writer);					
					break;
				}
				case "_SupportedSystems":
				{
					writeSupportedSystems((_SupportedSystemsElement)rule, writer);					
					break;
				}
				case "_CPUAddressWidth":
				{
					writeCPUAddressWidth((_CPUElement)rule, writer);					
					break;
				}
				case "_SystemVendor":
				{
					writeSystemVendor((_SystemVendorElement)rule, writer);					
					break;
				}
			}
		}
		#endregion
		
		#region Elements
				
		/// <summary>
		/// A null array or null element name writes nothing. Otherwise each string becomes one
		/// element, in order.
		/// </summary>
		private static void writeElementsTexts(string elementName, string[] texts, XmlTextWriter writer)
		{
			if(texts !=null && elementName != null)
			{
				foreach(string text in texts)				
					writeElementText(elementName,text,writer);				
			}
		}
		
		/// <summary>
		/// There is no null check, so the element is written even when the text is null or empty.
		/// </summary>
		private static void writeElementText(string elementName, string text, XmlTextWriter writer)
		{
			writer.WriteStartElement(elementName);
			writer.WriteString(text);
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Writes one element per language, using Language.ToString as the text. A null array or
		/// name writes nothing.
		/// </summary>
		private static void writeLanguages(Language[] langs,string elementName, XmlTextWriter writer)
		{
			if(langs != null && elementName != null)
			{
				foreach(Language item in langs)
				{
					writer.WriteStartElement(elementName);
						writer.WriteString(item.ToString());
					writer.WriteEndElement();
				}
			}
		}
		
		/// <summary>
		/// Left-pads with zeros up to the given length and never truncates. For example, (7, 2)
		/// gives "07", and (12345, 4) stays "12345".
		/// </summary>
		private static string numberToString(int n, int length)
		{
			string rtrn = n.ToString();
			
			while(rtrn.Length < length)
				rtrn = "0" + rtrn;
			return rtrn;
		}
		
		/// <summary>
		/// The parts are joined with "-" and no padding. For example, month 3 and day 7 appear as
		/// "3" and "7".
		/// </summary>
		private static string getDateString(DateTime date)
		{			
			// Year, month and day are each converted through int-to-string concatenation.
			return date.Year + "-" + date.Month + "-" + date.Day;
		}
		#endregion
		
		/// <summary>
		/// Any IRule goes to writeRule regardless of its name. Other elements are chosen by
		/// ElementName and cast with as, so a mismatched type becomes null and is silently skipped.
		/// Names not listed write nothing. Only the Package case refreshes pcd, which the Severity
		/// case reads.
		/// </summary>
		public static void writeElement(IElement element, XmlTextWriter writer)
		{
			if(element != null && element is IRule) writeRule(element as IRule, writer);
			else if(element != null)
			{
				switch (element.ElementName)
				{
					case "Package":
					{						
						writePackage(element as PackageElement, writer);
						break;
					}
					case "Title":
					{
						writeTitle(element as TitleElement, writer);
						break;
					}
					case "Summary":
					{
						writeSummary(element as SummaryElement, writer);
						break;
					}
					case "Severity":
					{
						writeSeverity(element as SeverityElement, writer);
						break;
					}
					case "SeverityOverride":
					{
						writeSeverityOverride(element as SeverityOverrideElement, writer);
						break;
					}
					case "Vendor":
					{
						writeVendor(element as VendorElement, writer);
						break;
					}
					case "ExtractCommand":
					{
						writeExtractCommand(element as ExtractCommandElement, writer);
						break;
					}
					case "ReleaseDate":
					{
						writeReleaseDate(element as ReleaseDateElement, writer);
						break;
					}
					case "DiskSpaceNeeded":
					{
						writeDiskSpaceNeeded(element as DiskSpaceNeededElement, writer);
						break;
					}
					case "Reboot":
					{
						writeReboot(element as RebootElement, writer);
						break;
					}
					case "TargetApps":
					{
						writeTargetApps(element as TargetAppsElement, writer);					
						break;
					}
					case "Preload":
					{
						writePreload(element as PreloadElement, writer);
						break;
					}
					case "Install":
					{
						writeInstall(element as InstallElement, writer);
						break;
					}
					case "Uninstall":
					{
						writeUnistall(element as UninstallElement, writer);
						break;
					}
					case "DetectInstall":
					{
						writeDetectInstall(element as DetectInstallElement, writer);
						break;
					}
					case "Dependencies":
					{
						writeDependencies(element as DependenciesElement, writer);
						break;
					}
					case "Files":
					{
						writeFiles(element as FilesElement, writer);
						break;
					}
					case "PublishingInfo":
					{
						writePublishingInfo(element as PublishingInfoElement, writer);
						break;
					}
					case "Cmdline":
					{
						writeCmdLine(element as CmdlineElement, writer);
						break;
					}
					case "INFCmd":
					{
						writeINFCmd(element as INFCmdElement, writer);
						break;
					}					
				}
			}
		}
	}
}
