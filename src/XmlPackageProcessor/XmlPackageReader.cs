/*
 * Turns an XML package descriptor into a PackageElement tree. Load parses the document and hands
 * its root to loadPackage, which picks the known child elements by name and sends each to its own
 * loader. Those loaders build element objects from attributes, inner text and child lists. Rule
 * sections (SeverityOverride, DetectInstall, Dependencies) are read recursively: And, Or and Not
 * nodes nest further rules, and other rule names are mapped to method loaders. The descriptor
 * version is stored in the shared pcd field when loadPackage starts; loadPackage and loadOS both
 * read it to choose which sections and which OS name forms to use.
 */
using System;
using System.Xml;
using System.Collections;

using Telrevex.XmlPackageProcessor.Util;
using Telrevex.Util.Log;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Specifies methods for obtaining a package from an XML source
	/// </summary>
	internal class XmlPackageReader
	{
        /// <summary>
        /// Descriptor version holder, set again at the start of every loadPackage call. loadPackage
        /// reads it to choose which sections to load, and loadOS reads it later to decide whether
        /// to expand OS names, so rule loaders only see the right version after loadPackage has
        /// run.
        /// </summary>
        private static PCDDescriptorVersionValue pcd;

		#region Static members

		/// <summary>
		/// Every language that a "*" entry in an OS language rule expands to (24 entries).
		/// getOsLanguages returns this array itself rather than a copy.
		/// </summary>
		private static Language[] languages = new Language[]
			{
				Language.AR,
				Language.CHS,
				Language.CHT,
				Language.CS,
				Language.DA,
				Language.DE,
				Language.EL,
				Language.EN,
				Language.ES,
				Language.FI,
				Language.FR,
				Language.HE,
				Language.HU,
				Language.IT,
				Language.JP,
				Language.KO,
				Language.NL,
				Language.NO,
				Language.PL,
				Language.PTB,
				Language.PTG,
				Language.RU,
				Language.SV,
				Language.TR
			};
		/// <summary>
		/// Top-level child element names of a descriptor. loadPackage reads the result of
		/// getElementsList by position, so index 0 is Title, 16 is Summary and 17 is URL;
		/// reordering or inserting here shifts every index used there.
		/// </summary>
		private static string[] packageElements = new string[]
			{
				"Title",
				"Severity",
				"SeverityOverride",
				"Vendor",
				"ExtractCommand",
				"ReleaseDate",
				"DiskSpaceNeeded",
				"Reboot",
				"TargetApps",
				"Preload",
				"Install",
				"Uninstall",
				"DetectInstall",
				"Dependencies",
				"Files",
				"PublishingInfo",
				"Summary",
				"URL"
			};

		/// <summary>
		/// Names treated as logical enclosures; matching is exact and case-sensitive.
		/// </summary>
		private static string[] logicalEncNames = new String[]
			{
				"Or",
				"And",
				"Not"
			};

		/// <summary>
		/// Names accepted as method rules by isRuleName. A child whose name is not here or in
		/// logicalEncNames is skipped when rules are gathered, even if loadMethod has a case for
		/// it.
		/// </summary>
		private static String[] methodsNames = new String[]
			{
				"_AddRemovePrograms",
				"_Bios",
				"_BiosDate",
				"_Coreq",
				"_CPUAddressWidth",
				"_Driver",
				"_EmbeddedControllerVersion",
				"_ExternalDetection",
				"_FileDate",
				"_FileVersion",
				"_FileExists",
				"_HDD",
				"_OS",
				"_OSLang",
				"_PnPID",
				"_RegistryKey",
				"_RegistryKeyValue",
				"_SupportedSystems",
				"_SystemVendor"
			};
		/// <summary>
		/// Logger instance.
		/// </summary>
		private static ILogger logger = new NullLogger();

		/// <summary>
		/// Gets or sets the Logger object.
		/// </summary>
		public static ILogger Logger
		{
			// Starts as a NullLogger, so logging calls work before any logger is assigned.
			get
			{
				return logger;
			}
			set
			{
				// A null logger is refused with NullReferenceException, so the static logger field
				// is never null and the Log calls need no checks.
				if (null == value)
					throw new NullReferenceException("The logger can not be null");
				logger = value;
			}
		}
		#endregion

		/// <summary>
		/// Loads the descriptor file and returns a package element.
		/// </summary>
		/// <param name="reader">A XmlTextReader with the Xml file.</param>
		/// <returns>The package element representing the Xml descriptor.</returns>
		public static PackageElement Load(XmlTextReader reader)
		{
			// This instance is replaced by the loadPackage result on success; on failure the
			// method throws instead of returning it.
			PackageElement packageElement = new PackageElement();
			try
			{
				logger.Log(Level.Fine, "Loading document");
				XmlDocument document = new XmlDocument();
				// Parse errors in the XML surface here and are converted in the catch below.
				document.Load(reader);
				XmlNode descriptorNode = document.DocumentElement;
				// The root element is the package node itself; its name, id and version attributes
				// become package properties.
				packageElement = loadPackage(descriptorNode);
			}
			catch (Exception exp)
			{
				// Every failure, whether from XML parsing or from any loader, is logged and
				// rethrown as PackageConversionException with the original exception kept as the
				// inner exception.
				logger.Log(Level.Fine, "An error has ocurred loading the XML Descriptor", exp);
				throw new PackageConversionException("Package could not be loaded: " + exp.Message, exp);
			}
			return packageElement;
		}

		#region Package Elements load methods
		/// <summary>
		/// Builds the package from the root node. A null node gives an empty PackageElement rather
		/// than null.
		/// </summary>
		private static PackageElement loadPackage(XmlNode node)
		{
            // Refreshes the shared version holder first; the version checks below and loadOS
            // depend on it.
            pcd = PCDDescriptorVersionValue.Instance;
            logger.Log(Level.Finer, "Loading package elements");
			PackageElement package = new PackageElement();
			if (node != null)
			{
				// One slot per name in packageElements, holding the first child with that name or
				// null; each loader returns null for a null node, so absent sections stay null.
				XmlNode[] nodes = getElementsList(node, packageElements);
				package.Name = getAttribute(node, "name");
				package.Id = getAttribute(node, "id");
				package.Version = getAttribute(node, "version");
				package.Title = loadTitle(nodes[0]);
                // Summary is read only for versions "230", "230X" and "230x". For example, with
                // "230X" the Summary and URL sections are loaded, while ReleaseDate,
                // DiskSpaceNeeded and Install are not.
                if (pcd.PCDDescriptorVersion == "230" || pcd.PCDDescriptorVersion == "230X" || pcd.PCDDescriptorVersion == "230x")
                    package.Summary = loadSummary(nodes[16]);
				package.Severity = loadSeverity(nodes[1]);
				package.SeverityOverride = loadSeverityOverride(nodes[2]);
				package.Vendor = loadVendor(nodes[3]);
                // ReleaseDate, DiskSpaceNeeded and Install are read only for "230", "229" and
                // "200"; any other version leaves them null even when the elements are present.
                if (pcd.PCDDescriptorVersion == "230" || pcd.PCDDescriptorVersion == "229" || pcd.PCDDescriptorVersion == "200")
                {
                    package.ReleaseDate = loadReleaseDate(nodes[5]);
                    package.DiskSpaceNeeded = loadDiskSpaceNeeded(nodes[6]);
                    package.Install = loadInstall(nodes[10]);
                }
                package.ExtractCommand = loadExtractCommand(nodes[4]);
                package.Reboot = loadReboot(nodes[7]);
                package.TargetApps = loadTargetApps(nodes[8]);
                package.Preload = loadPreload(nodes[9]);
                // URL is read only for the "230X" and "230x" versions.
                if (pcd.PCDDescriptorVersion == "230X" || pcd.PCDDescriptorVersion == "230x")
                    package.Url = loadURL(nodes[17]);
                package.Uninstall = loadUnistall(nodes[11]);
                package.DetectInstall = loadDetectInstall(nodes[12]);
                package.Dependencies = loadDependencies(nodes[13]);
                package.Files = loadFiles(nodes[14]);
				package.PublishingInfo = loadPublishingInfo(nodes[15]);
               
            }
			return package;
		}

		/// <summary>
		/// A missing or unknown "default" attribute makes Enum.Parse throw an ArgumentException
		/// (ArgumentNullException for a missing one), so the default language falls back to EN.
		/// Parsing ignores case, so "en" and "EN" both give Language.EN.
		/// </summary>
		protected static TitleElement loadTitle(XmlNode node)
		{
			TitleElement titleElement = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading Title element");
				titleElement = new TitleElement();
				try
				{
					titleElement.Default = (Language) Enum.Parse(Language.EN.GetType(),getAttribute(node, "default"), true);
				}
				catch(ArgumentException)
				{
					titleElement.Default = Language.EN;
				}
				XmlNodeList childNodes = node.ChildNodes;
				// Sized for every child node, including text and comment nodes, because the number
				// of Desc children is not known until the loop ends.
				DescElement[] titleDescs = new DescElement[childNodes.Count];
				int descIndex = 0;
				foreach(XmlNode childNode in childNodes)
					if(childNode.Name.Equals("Desc"))
						titleDescs[descIndex++] = loadDesc(childNode);
				// When every child was a Desc the array is used as it is. Otherwise it is trimmed:
				// for example, 3 children made of 2 Desc nodes and 1 comment give descIndex 2, and
				// an array of 2 is filled from titleDescs through Misc.CopyArray.
				if(descIndex == childNodes.Count)
					titleElement.Descs = titleDescs;
				else
				{
					titleElement.Descs = new DescElement[descIndex];
					Misc.CopyArray(titleDescs, titleElement.Descs);
				}
			}
			return titleElement;
		}

		/// <summary>
		/// Reads a Summary section like loadTitle does, but each Desc becomes a TextElement through
		/// loadText.
		/// </summary>
		protected static SummaryElement loadSummary(XmlNode node)
		{
			SummaryElement summaryElement = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading Summary element");
				summaryElement = new SummaryElement();
				try
				{
					summaryElement.Default = (Language) Enum.Parse(Language.EN.GetType(),getAttribute(node, "default"), true);
				}
				catch(ArgumentException)
				{
					summaryElement.Default = Language.EN;
				}
				XmlNodeList childNodes = node.ChildNodes;
				TextElement[] summaryDescs = new TextElement[childNodes.Count];
				int descIndex = 0;
				foreach(XmlNode childNode in childNodes)
					if(childNode.Name.Equals("Desc"))
						summaryDescs[descIndex++] = loadText(childNode);
				if(descIndex == childNodes.Count)
					summaryElement.Descs = summaryDescs;
				else
				{
					summaryElement.Descs = new TextElement[descIndex];
					Misc.CopyArray(summaryDescs, summaryElement.Descs);
				}
			}
			return summaryElement;
		}

		protected static SeverityElement loadSeverity(XmlNode node)
		{
			SeverityElement severityElement = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading Severity element");
				severityElement = new SeverityElement();
				try
				{
					// The type attribute is a number cast to SeverityType. A missing attribute
					// makes int.Parse throw ArgumentNullException, so the type becomes Optional.
					severityElement.Type = (SeverityType)int.Parse(getAttribute(node, "type"));
				}
				catch(ArgumentException)
				{
					severityElement.Type = SeverityType.Optional;
				}
			}
			return severityElement;
		}

		protected static SeverityOverrideElement loadSeverityOverride(XmlNode node)
		{
			SeverityOverrideElement severityOverrideElement = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading SeverityOverride element");
				severityOverrideElement = new SeverityOverrideElement();
				try
				{
					// Same numeric parsing as loadSeverity, but a missing type falls back to
					// Recomended instead.
					severityOverrideElement.Type = (SeverityType)int.Parse(getAttribute(node, "type"));
				}
				catch(ArgumentException)
				{
					severityOverrideElement.Type = SeverityType.Recomended;
				}
				// Only the first child that is a rule name becomes the override rule; any further
				// rule children are ignored.
				severityOverrideElement.Rule = loadRule(node.ChildNodes);
			}
            return severityOverrideElement;
		}

		protected static VendorElement loadVendor(XmlNode node)
		{
			VendorElement field = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading Vendor element");
				field = new VendorElement();
				// InnerText joins all descendant text, so nested markup inside Vendor is flattened
				// into one string.
				field.VendorValue = node.InnerText;
			}
			return field;
		}

		protected static ExtractCommandElement loadExtractCommand(XmlNode node)
		{
			ExtractCommandElement field = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading ExtractCommand element");
				field = new ExtractCommandElement();
				field.Command = node.InnerText;
			}
			return field;
		}

		protected static ReleaseDateElement loadReleaseDate(XmlNode node)
		{
			ReleaseDateElement field = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading ReleaseDate element");
				field = new ReleaseDateElement();
				// An unparsable or empty date does not fail the load; parseDateString yields
				// DateTime.MinValue instead.
				field.Date = parseDateString(node.InnerText);
			}
			return field;
		}

		protected static DiskSpaceNeededElement loadDiskSpaceNeeded(XmlNode node)
		{
			DiskSpaceNeededElement field = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading DiskSpaceNeeded element");
				field = new DiskSpaceNeededElement();
				try
				{
					// The space value is parsed as a 64-bit integer from the element text.
					field.Space = Int64.Parse(node.InnerText);
				}
				catch(ArgumentException)
				{
					field.Space = -1;
				}
			}
			return field;
		}

		protected static RebootElement loadReboot(XmlNode node)
		{
			RebootElement field = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading Reboot element");
				field = new RebootElement();
				try
				{
					// The type attribute is a number cast to RebootType; a missing attribute gives
					// ArgumentNullException and the Default type.
					int rbValue = int.Parse(getAttribute(node, "type"));
					field.Type = (RebootType)rbValue;
				}
				catch(ArgumentException)
				{
					field.Type = RebootType.Default;
				}
			}
			return field;
		}

		protected static TargetAppsElement loadTargetApps(XmlNode node)
		{
			TargetAppsElement field = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading TargetApp element");
				field = new TargetAppsElement();
				// Collects the text of each Name child in document order; other children are
				// skipped.
				field.Names = getTextFromElements(node.ChildNodes, "Name");
			}
			return field;
		}

		protected static PreloadElement loadPreload(XmlNode node)
		{
			PreloadElement preloadElement = null;
			if (node != null)
			{
				preloadElement = new PreloadElement();
				// InnerXml keeps the raw markup of the Preload contents as a string instead of
				// parsing it.
				preloadElement.Comment = node.InnerXml;
			}
			return preloadElement;
		}

        /// <summary>
        /// Reads a URL section: the default language falls back to EN, and each Desc child becomes
        /// a UrlTextElement.
        /// </summary>
        protected static URLElement loadURL(XmlNode node)
        {
            URLElement urlElement = null;
            if (node != null)
            {
                logger.Log(Level.Finer, "Loading Install element");
                urlElement = new URLElement();
                try
                {
                    urlElement.Default = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "default"), true);
                }
                catch (ArgumentException)
                {
                    urlElement.Default = Language.EN;
                }
                urlElement.Descs = loadURLList(node.ChildNodes);
            }
            return urlElement;
        }

        /// <summary>
        /// Packs the Desc children into an array, trimming it when other child nodes were present.
        /// A null list yields null.
        /// </summary>
        private static UrlTextElement[] loadURLList(XmlNodeList childs)
        {
            UrlTextElement[] urlTexts = null;
            if (null != childs)
            {
                UrlTextElement[] aux = new UrlTextElement[childs.Count];
                int i = 0;
                foreach (XmlNode child in childs)
                    if (child.Name.Equals("Desc"))
                        aux[i++] = loadURLText(child);
                if (i == childs.Count)
                    urlTexts = aux;
                else
                {
                    urlTexts = new UrlTextElement[i];
                    Misc.CopyArray(aux, urlTexts);
                }
            }
            return urlTexts;
        }

        private static UrlTextElement loadURLText(XmlNode node)
        {
            UrlTextElement urlText = null;
            if (null != node)
            {
                urlText = new UrlTextElement();
                try
                {
                    // A missing or unknown id attribute falls back to EN.
                    urlText.Id = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);
                }
                catch (ArgumentException)
                {
                    urlText.Id = Language.EN;
                }
                urlText.Desc = node.InnerText;
            }
            return urlText;
        }

		protected static InstallElement loadInstall(XmlNode node)
		{
			InstallElement installElement = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading Install element");
				installElement = new InstallElement();
				try
				{
					// The type attribute is matched against InstallType names ignoring case; a
					// missing or unknown value gives cmd.
					installElement.Type = (InstallType)Enum.Parse(InstallType.cmd.GetType(), getAttribute(node, "type"), true);
				}
				catch(ArgumentException)
				{
					installElement.Type = InstallType.cmd;
				}
				try
				{
					installElement.Default = (Language) Enum.Parse(Language.EN.GetType(),getAttribute(node, "default"), true);
				}
				catch(ArgumentException)
				{
					installElement.Default = Language.EN;
				}
				try
				{
					// The expected return code defaults to 0 when the rc attribute is absent.
					installElement.RC = int.Parse(getAttribute(node, "rc"));
				}
				catch(ArgumentException)
				{
					installElement.RC = 0;
				}
				// The type decides which children are read: for inf only INFCmd children are
				// loaded and Cmdline is left unset; for any other type only Cmdline children are
				// read.
				if(installElement.Type == InstallType.inf)
				{
					XmlNodeList childNodes = node.ChildNodes;
					INFCmdElement[] infCmds = new INFCmdElement[childNodes.Count];
					int infIndex = 0;
					foreach(XmlNode childNode in childNodes)
						if(childNode.Name.Equals("INFCmd"))
							infCmds[infIndex++] = loadINFCmd(childNode);
					if(infIndex == childNodes.Count)
						installElement.INFCmd = infCmds;
					else
					{
						installElement.INFCmd = new INFCmdElement[infIndex];
						Misc.CopyArray(infCmds, installElement.INFCmd);
					}
				}
				else
				{
					installElement.Cmdline = loadCmdlineList(node.ChildNodes);
				}
			}
			return installElement;
		}

		/// <summary>
		/// Unlike loadInstall, a missing or unknown type or rc leaves the property at whatever the
		/// UninstallType object already holds, with no explicit fallback. The type then picks the
		/// payload: PnPID texts for inf, Command texts for arp, and Cmdline elements for anything
		/// else.
		/// </summary>
		protected static UninstallElement loadUnistall(XmlNode node)
		{
			UninstallElement unInstallElm = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading Uninstall element");
				unInstallElm = new UninstallElement();
				try
				{
					unInstallElm.Type = (UninstallType)Enum.Parse(UninstallType.cmd.GetType(),getAttribute(node, "type"), true);
				}catch(ArgumentException){}
				try
				{
					unInstallElm.RC = int.Parse(getAttribute(node, "rc"));
				}
				catch(ArgumentException){}
				if(unInstallElm.Type == UninstallType.inf)
				{
					unInstallElm.PNPID = getTextFromElements(node.ChildNodes, "PnPID");
				}
				else if(unInstallElm.Type == UninstallType.arp)
				{
					unInstallElm.Command = getTextFromElements(node.ChildNodes, "Command");
				}
				else
				{
					unInstallElm.Cmdline = loadCmdlineList(node.ChildNodes);
				}
			}
			return unInstallElm;
		}

		protected static DetectInstallElement loadDetectInstall(XmlNode node)
		{
			DetectInstallElement detectInstall = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading DetectInstall element");
				detectInstall = new DetectInstallElement();
				// Only the first rule child is used; it may be a logical enclosure holding a whole
				// tree of rules.
				detectInstall.Rule = loadRule(node.ChildNodes);
			}
			return detectInstall;
		}

		protected static DependenciesElement loadDependencies(XmlNode node)
		{
			DependenciesElement dependencies = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading Dependencies element");
				dependencies = new DependenciesElement();
				dependencies.Rule = loadRule(node.ChildNodes);
			}
			return dependencies;
		}

		protected static FilesElement loadFiles(XmlNode node)
		{
			FilesElement filesElement = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading Files element");
				filesElement = new FilesElement();
				// Each of the four subsections is optional; a missing one gives a null FileList
				// for its property.
				XmlNode[] nodes = getElementsList(node, new String[]
					{
						"Installer",
						"Readme",
						"License",
						"External"
					});
				filesElement.Installers = loadFileList(nodes[0],FileListType.Installer);
				filesElement.Readmes = loadFileList(nodes[1],FileListType.Readme);
				filesElement.Licenses = loadFileList(nodes[2],FileListType.License);
				filesElement.Externals = loadFileList(nodes[3],FileListType.External);
			}
			return filesElement;
		}

		#region 1 lvl Rules
		protected static PublishingInfoElement loadPublishingInfo(XmlNode node)
		{
			PublishingInfoElement field = null;
			if (node != null)
			{
				logger.Log(Level.Finer, "Loading PublishingInfo element");
				field = new PublishingInfoElement();
				// Each subsection is optional and leaves its property unset when absent. OSLang
				// texts that do not name a Language are dropped by getLanguageFromElements.
				XmlNode[] nodes = getElementsList(node, new String[]
					{
						"MTMs",
						"OSs",
						"OSLangs"
					});
				if (null != nodes)
				{
					if (null != nodes[0])
						field.MTMs = getTextFromElements(nodes[0].ChildNodes, "MTM");
					if (null != nodes[1])
						field.OSs = getTextFromElements(nodes[1].ChildNodes, "OS");
					if (null != nodes[2])
						field.OSLangs = getLanguageFromElements(nodes[2].ChildNodes, "OSLang");
				}
			}
			return field;
		}

        protected static _AddRemoveProgramsElement loadAddRemovePrograms(XmlNode node)
		{
			_AddRemoveProgramsElement rule = null;
			if(node != null)
			{
				rule = new _AddRemoveProgramsElement();
				rule.Id = getTextFromElements(node.ChildNodes, "Id");
			}
			return rule;
		}
		protected static _BiosElement loadBios(XmlNode node)
		{
			_BiosElement rule = null;
			if(node != null)
			{
				rule = new _BiosElement();
				rule.Level = getTextFromElements(node.ChildNodes, "Level");
			}
			return rule;
		}
		protected static _BiosDateElement loadBiosDate(XmlNode node)
		{
			_BiosDateElement rule = null;
			if(node != null)
			{
				rule = new _BiosDateElement();
				// Each Date child text is parsed on its own; an unparsable one becomes
				// DateTime.MinValue rather than being dropped, so the output keeps one entry per
				// Date child.
				string[] dates = getTextFromElements(node.ChildNodes, "Date");
				DateTime[] dts = new DateTime[dates.Length];
				for (int i=0; i<dts.Length; ++i)
					dts[i] = parseDateString(dates[i]);
				rule.Date = dts;
			}
			return rule;
		}
		protected static _CoreqElement loadCoreq(XmlNode node)
		{
			_CoreqElement rule = null;
			if(node != null)
			{
				rule = new _CoreqElement();
				XmlNode[] nodes = getElementsList(node, new String[]
					{
						"Level",
						"Version"
					});
				// Level takes precedence: when both Level and Version children exist, only Level
				// is stored and Version stays unset.
				rule.Name = getAttribute(node, "name");
				if(nodes[0] != null)
					rule.Level = nodes[0].InnerText;
				else if(nodes[1] != null)
					rule.Version = nodes[1].InnerText;
			}
			return rule;
		}
		protected static _DriverElement loadDriver(XmlNode node)
		{
			_DriverElement rule = null;
			if(node != null)
			{
				rule = new _DriverElement();
				XmlNode[] nodes = getElementsList(node, new String[]
					{
						"File",
						"ServiceName",
						"Date",
						"Level",
						"Version"
					});
				rule.File = (nodes[0] != null ? nodes[0].InnerText : null);
				rule.ServiceName = (nodes[1] != null ? nodes[1].InnerText : null);
				// HasDate records whether a Date child existed, since an absent date and an
				// unparsable one would otherwise both look like DateTime.MinValue.
				if(nodes[2] != null)
				{
					rule.Date = parseDateString(nodes[2].InnerText);
					rule.HasDate = true;
				}
				else
					rule.HasDate = false;
				// Level takes precedence over Version, as in loadCoreq.
				if(nodes[3] != null)
					rule.Level = nodes[3].InnerText;
				else if(nodes[4] != null)
					rule.Version = nodes[4].InnerText;
			}
			return rule;
		}
		protected static _EmbeddedControllerVersionElement loadEmbeddedControllerVersion(XmlNode node)
		{
			_EmbeddedControllerVersionElement rule = null;
			if(node != null)
			{
				rule = new _EmbeddedControllerVersionElement();
				String[] nodes = getTextFromElements(node.ChildNodes, "Level");
				// If there is any Level child, the Level list is used and Version is not read;
				// otherwise the Version texts are stored, and they may form an empty array.
				if(nodes != null && nodes.Length>0)
					rule.Level = nodes;
				else
					rule.Version = getTextFromElements(node.ChildNodes, "Version");
			}
			return rule;
		}
		protected static _ExternalDetectionElement loadExternalDetection(XmlNode node)
		{
			_ExternalDetectionElement rule = null;
			if(node != null)
			{
				rule = new _ExternalDetectionElement();
				try
				{
					// A missing rc attribute leaves RC at the value the new object already holds.
					rule.RC= int.Parse(getAttribute(node, "rc"));
				}
				catch(ArgumentException){}
				rule.Value = node.InnerText;
			}
			return rule;
		}
		protected static _FileDateElement loadFileDate(XmlNode node)
		{
			_FileDateElement rule = null;
			if(node != null)
			{
				rule = new _FileDateElement();
				XmlNode[] nodes = getElementsList(node, new String[]
					{
						"File",
						"Date"
					});
				rule.File = (nodes[0] != null ? nodes[0].InnerText : null);
				// TimeZone is an attribute of the Date child, not of the rule node. It becomes 0
				// when absent; when there is no Date child, neither Date nor TimeZone is set.
				if(nodes[1] != null)
				{
					rule.Date = parseDateString(nodes[1].InnerText);
					try
					{
						rule.TimeZone = Int16.Parse(getAttribute(nodes[1],"TimeZone"));
					}
					catch(ArgumentException)
					{
						rule.TimeZone = 0;
					}
				}
			}
			return rule;
		}
		protected static _FileVersionElement loadFileVersion(XmlNode node)
		{
			_FileVersionElement rule = null;
			if(node != null)
			{
				rule = new _FileVersionElement();
				XmlNode[] nodes = getElementsList(node, new String[]
					{
						"File",
						"Level",
						"Version"
					});
				rule.File = (nodes[0] != null ? nodes[0].InnerText : null);
				// Level takes precedence over Version.
				if(nodes[1] != null)
					rule.Level = nodes[1].InnerText;
				else if(nodes[2] != null)
					rule.Version = nodes[2].InnerText;
			}
			return rule;
		}
		protected static _FileExistsElement loadFileExists(XmlNode node)
		{
			_FileExistsElement rule = null;
			if(node != null)
			{
				rule = new _FileExistsElement();
				rule.File = node.InnerText;
			}
			return rule;
		}
		protected static _HDDElement loadHDD(XmlNode node)
		{
			_HDDElement rule = null;
			if(node != null)
			{
				rule = new _HDDElement();
				XmlNode[] nodes = getElementsList(node, new String[]
					{
						"Model",
						"Level",
						"Version"
					});
				rule.Model = (nodes[0] != null ? nodes[0].InnerText : null);
				// Level takes precedence over Version.
				if(nodes[1] != null)
					rule.Level = nodes[1].InnerText;
				else if(nodes[2] != null)
					rule.Version = nodes[2].InnerText;
			}
			return rule;
		}

		protected static _OSElement loadOS(XmlNode node)
		{
			_OSElement os = null;
			if(node != null)
			{
				os = new _OSElement();
				os.OsNames = getTextFromElements(node.ChildNodes, "OS");

                // For versions "229" and "200", short OS names are expanded into full edition
                // names and unknown entries are dropped. For example, ["XP.SP1", "2K"] becomes
                // WXP-HOME.SP1, WXP-PRO.SP1, W2K-ADVSRV, W2K-SRV and W2K-PRO, five entries in
                // order. For other versions the names are kept as written.
                if (pcd.PCDDescriptorVersion == "229" || pcd.PCDDescriptorVersion == "200")
                {
                    ArrayList osList = new ArrayList();
                    for (int i = 0; i < os.OsNames.Length; i++)
                    {
                        if (os.OsNames[i].CompareTo("2K") == 0)
                        {
                            osList.Add("W2K-ADVSRV");
                            osList.Add("W2K-SRV");
                            osList.Add("W2K-PRO");
                        }
                        else if (os.OsNames[i].CompareTo("2K.SP1") == 0)
                        {
                            osList.Add("W2K-ADVSRV.SP1");
                            osList.Add("W2K-SRV.SP1");
                            osList.Add("W2K-PRO.SP1");
                        }
                        else if (os.OsNames[i].CompareTo("2K.SP2") == 0)
                        {
                            osList.Add("W2K-ADVSRV.SP2");
                            osList.Add("W2K-SRV.SP2");
                            osList.Add("W2K-PRO.SP2");
                        }
                        else if (os.OsNames[i].CompareTo("2K.SP3") == 0)
                        {
                            osList.Add("W2K-ADVSRV.SP3");
                            osList.Add("W2K-SRV.SP3");
                            osList.Add("W2K-PRO.SP3");
                        }
                        else if (os.OsNames[i].CompareTo("2K.SP4") == 0)
                        {
                            osList.Add("W2K-ADVSRV.SP4");
                            osList.Add("W2K-SRV.SP4");
                            osList.Add("W2K-PRO.SP4");
                        }
                        else if (os.OsNames[i].CompareTo("2K.*") == 0 || os.OsNames[i].CompareTo("2K*") == 0)
                        {
                               osList.Add("W2K-ADVSRV.*");
                               osList.Add("W2K-SRV.*");
                               osList.Add("W2K-PRO.*");
                        }
                        else if (os.OsNames[i].CompareTo("XP") == 0)
                        {
                            osList.Add("WXP-HOME");
                            osList.Add("WXP-PRO");
                        }
                        else if (os.OsNames[i].CompareTo("XP.SP1") == 0)
                        {
                            osList.Add("WXP-HOME.SP1");
                            osList.Add("WXP-PRO.SP1");
                        }
                        else if (os.OsNames[i].CompareTo("XP.SP2") == 0)
                        {
                            osList.Add("WXP-HOME.SP2");
                            osList.Add("WXP-PRO.SP2");
                        }
                        else if (os.OsNames[i].CompareTo("XP.*") == 0 || os.OsNames[i].CompareTo("XP*") == 0)
                        {
                            osList.Add("WXP-HOME.*");
                            osList.Add("WXP-PRO.*");
                        }
                    }

                    // The list replaces the original names, so any name that matched no case above
                    // is absent from the result.
                    os.OsNames = null;
                    os.OsNames = new string[osList.Count];

                    for (int i = 0; i < osList.Count; i++)
                    {
                        os.OsNames[i] = osList[i].ToString();
                    }
                }
			}
			return os;
		}

        /// <summary>
        /// Keeps only the AddressWidth values "32" and "64", preserving their order. For example,
        /// ["32", "16", "64"] becomes ["32", "64"]. An empty list is left as the empty array that
        /// getTextFromElements returned.
        /// </summary>
        protected static _CPUElement loadCPUAddressWidth(XmlNode node)
        {
            ArrayList cpuTypeList = new ArrayList();
            _CPUElement cpu = null;
            if (node != null)
            {
                cpu = new _CPUElement();
                cpu.CPUTypes = getTextFromElements(node.ChildNodes, "AddressWidth");
                if (cpu.CPUTypes.Length > 0)
                {
                    for (int i = 0; i < cpu.CPUTypes.Length; i++)
                    {
                        // The comparison is an exact string match, so values with spaces around
                        // them are also dropped.
                        if (cpu.CPUTypes[i] != "32" && cpu.CPUTypes[i] != "64")
                        {
                            continue;
                        }
                        cpuTypeList.Add(cpu.CPUTypes[i]);
                    }

                    cpu.CPUTypes = null;
                    cpu.CPUTypes = new string[cpuTypeList.Count];

                    for (int i = 0; i < cpuTypeList.Count; i++)
                    {
                        cpu.CPUTypes[i] = cpuTypeList[i].ToString();
                    }
                }
            }
            return cpu;
        }

        protected static _OSLangElement loadOSLang(XmlNode node)
		{
			_OSLangElement field = null;
			if(node != null)
			{
				field = new _OSLangElement();
				// Lang children become Language values; a "*" entry turns the list into the full
				// languages array.
				field.Langs = getOsLanguages(node.ChildNodes);
			}
			return field;
		}

		protected static _PnPIDElement loadPnPID(XmlNode node)
		{
			_PnPIDElement rule = null;
			if(node != null)
			{
				rule = new _PnPIDElement();
				rule.PnPId = node.InnerText;
			}
			return rule;
		}
		protected static _RegistryKeyElement loadRegistryKey(XmlNode node)
		{
			_RegistryKeyElement rule = null;
			if(node != null)
			{
				rule = new _RegistryKeyElement();
				rule.Key = getTextFromElements(node.ChildNodes, "Key");
			}
			return rule;
		}
		protected static _RegistryKeyValueElement loadRegistryKeyValue(XmlNode node)
		{
			_RegistryKeyValueElement rule = null;
			if(node != null)
			{
				rule = new _RegistryKeyValueElement();
				try
				{
					// The key type is matched against KeyType names ignoring case; a missing or
					// unknown value leaves Type unchanged.
					rule.Type = (KeyType)Enum.Parse(KeyType.REG_BINARY.GetType(), getAttribute(node, "type"), true);
				}
				catch(ArgumentException){}
				XmlNode[] nodes = getElementsList(node, new String[]
					{
						"Key",
						"KeyName",
						"KeyValue",
						"Level",
						"Version"
					});
				rule.Key = (nodes[0] != null ? nodes[0].InnerText : null);
				rule.KeyName = (nodes[1] != null ? nodes[1].InnerText : null);
				// Only one comparison value is kept, in the order KeyValue, then Level, then
				// Version; a later one is ignored whenever an earlier one exists.
				if(nodes[2] != null)
					rule.KeyValue = nodes[2].InnerText;
				else if(nodes[3] != null)
					rule.Level = nodes[3].InnerText;
				else if(nodes[4] != null)
					rule.Version = nodes[4].InnerText;
			}
			return rule;
		}
		protected static _SupportedSystemsElement loadSupportedSystems(XmlNode node)
		{
			_SupportedSystemsElement rule = null;
			if(node != null)
			{
				rule = new _SupportedSystemsElement();
				rule.System = getTextFromElements(node.ChildNodes, "System");
			}
			return rule;
		}
		protected static _SystemVendorElement loadSystemVendor(XmlNode node)
		{
			_SystemVendorElement rule = null;
			if(node != null)
			{
				rule = new _SystemVendorElement();
				rule.Name = getTextFromElements(node.ChildNodes, "Name");
			}
			return rule;
		}
		#endregion

		#region Rules Load Method
		/// <summary>
		/// Gathers every rule child in document order into a RuleList, skipping text nodes,
		/// comments and unknown names. A null list yields null rather than an empty RuleList.
		/// </summary>
		protected static RuleList loadRuleList(XmlNodeList nodeList)
		{
			if(nodeList != null)
			{
				ArrayList rules = new ArrayList();
				foreach(XmlNode node in nodeList)
					if(isRuleName(node.Name))
						rules.Add(loadRule(node));
				IRule[] irules = (IRule[]) rules.ToArray(typeof(IRule));
				return new RuleList(irules);
			}
			return null;
		}

		/// <summary>
		/// Returns the first rule child and ignores the rest; it gives null when the list is null
		/// or has no rule child.
		/// </summary>
		protected static IRule loadRule(XmlNodeList nodeList)
		{
			if(nodeList != null)
			{
				foreach(XmlNode node in nodeList)
					if(isRuleName(node.Name))
						return loadRule(node);
			}
			return null;
		}

		/// <summary>
		/// Sends And, Or and Not nodes to the enclosure loader and every other node to loadMethod.
		/// Callers pass only nodes that passed isRuleName.
		/// </summary>
		protected static IRule loadRule(XmlNode node)
		{
			if(node != null)
			{
				//logical
				//methods
				if(isLogicalEnclosureName(node.Name))
					return loadLogicalEnclosure(node);
				else
					return loadMethod(node);
			}
			return null;
		}

		/// <summary>
		/// And and Or take all rule children through loadRuleList, which recurses back into
		/// loadRule, so nesting may go to any depth. Any other name reaching here is handled as
		/// Not.
		/// </summary>
		private static IRule loadLogicalEnclosure(XmlNode node)
		{
			//logical
			if(node.Name.Equals("And"))
			{
				AndElement and = new AndElement();
				and.Rules = loadRuleList(node.ChildNodes);
				return and;
			}
			else if(node.Name.Equals("Or"))
			{
				OrElement or = new OrElement();
				or.Rules = loadRuleList(node.ChildNodes);
				return or;
			}
			else
			{
				NotElement not = new NotElement();
				// Not wraps a single rule: only its first rule child is added, and a Not with no
				// rule child is returned with nothing added.
				IRule temp = loadRule(node.ChildNodes);
				if(temp != null) not.Rules.Add(temp);
				return not;
			}
		}

		/// <summary>
		/// Maps a method element name to its loader. A name with no loader yields null, which the
		/// caller passes on as a null rule.
		/// </summary>
		private static IRule loadMethod(XmlNode node)
		{
			// The cases must match the methodsNames array, because isRuleName filters on that array
			// first. The match is case-sensitive, so "_os" gets no loader.
			switch (node.Name)
			{
				// There is one case for each of the 19 names in methodsNames.
				case "_AddRemovePrograms":
					return loadAddRemovePrograms(node);
				case "_Bios":
					return loadBios(node);
				case "_BiosDate":
					return loadBiosDate(node);
				case "_Coreq":
					return loadCoreq(node);
				case "_Driver":
					return loadDriver(node);
				case "_EmbeddedControllerVersion":
					return loadEmbeddedControllerVersion(node);
				case "_ExternalDetection":
					return loadExternalDetection(node);
				case "_FileDate":
					return loadFileDate(node);
				case "_FileVersion":
					return loadFileVersion(node);
				case "_FileExists":
					return loadFileExists(node);
				case "_HDD":
					return loadHDD(node);
				case "_OS":
					return loadOS(node);
				case "_OSLang":
					return loadOSLang(node);
				case "_PnPID":
					return loadPnPID(node);
				case "_RegistryKey":
					return loadRegistryKey(node);
				case "_RegistryKeyValue":
					return loadRegistryKeyValue(node);
				case "_SupportedSystems":
					return loadSupportedSystems(node);
				case "_CPUAddressWidth":
					return loadCPUAddressWidth(node);
				case "_SystemVendor":
					return loadSystemVendor(node);
			}
			return null;
		}
		#endregion

		#endregion

		#region Tools methods
		/// <summary>
		/// Loads an instance of DescElement object from the given node.
		/// </summary>
		/// <param name="node">A XmlNode containing the info.</param>
		/// <returns>The created DescElement object.</returns>
		private static DescElement loadDesc(XmlNode node)
		{
			// Unlike loadCmdline, a missing or unknown id does not fall back to EN; Id keeps the
			// value the new DescElement already holds.
			DescElement result = null;
			if (node != null)
			{
				result = new DescElement();
				try
				{
					result.Id = (Language) Enum.Parse(Language.EN.GetType(),getAttribute(node, "id"), true);
				}
				catch(ArgumentException){}
				result.Value = node.InnerText;
			}
			return result;
		}

		/// <summary>
		/// Loads an instance of TextElement object from the given node.
		/// </summary>
		/// <param name="node">A XmlNode containing the info.</param>
		/// <returns>The created TextElement object.</returns>
		private static TextElement loadText(XmlNode node)
		{
			// A missing or unknown id leaves Id unchanged, as in loadDesc.
			TextElement result = null;
			if (node != null)
			{
				result = new TextElement();
				try
				{
					result.Id = (Language) Enum.Parse(Language.EN.GetType(),getAttribute(node, "id"), true);
				}
				catch(ArgumentException){}
				result.Desc = node.InnerText;
			}
			return result;
		}

		#region HelpMethods

		/// <summary>
		/// Loads an instance of CmdlineElement objects from the given list of nodes.
		/// </summary>
		/// <param name="childs">List of XmlNode containing the info.</param>
		/// <returns>An array of CmdlineElemnt objects.</returns>
		private static CmdlineElement[] loadCmdlineList(XmlNodeList childs)
		{
			CmdlineElement[] cmdlines = null;
			if (null != childs)
			{
				// Sized for all child nodes and trimmed afterwards when non-Cmdline children were
				// present, as in loadTitle.
				CmdlineElement[] aux = new CmdlineElement[childs.Count];
				int i = 0;
				foreach (XmlNode child in childs)
					if (child.Name.Equals("Cmdline"))
						aux[i++] = loadCmdline(child);
				if (i == childs.Count)
					cmdlines = aux;
				else
				{
					cmdlines = new CmdlineElement[i];
					Misc.CopyArray(aux, cmdlines);
				}
			}
			return cmdlines;
		}

		/// <summary>
		/// Loads an instances of CmdlineElement object from the given node.
		/// </summary>
		/// <param name="node">A XmlNode containing the info.</param>
		/// <returns>The created CmdlineElement object.</returns>
		private static CmdlineElement loadCmdline(XmlNode node)
		{
			CmdlineElement cmdline = null;
			if (null != node)
			{
				cmdline = new CmdlineElement();
				try
				{
					cmdline.Id = (Language)Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);
				}
				catch (ArgumentException)
				{
					cmdline.Id = Language.EN;
				}
                // The context attribute compares case-insensitively against "USER": "user" or
                // "User" set UserContext to true, while a missing or different value sets false.
                string cont = getAttribute(node, "context");
                if ((null != cont) && (cont.ToUpper().CompareTo("USER") == 0))
                    cmdline.UserContext = true;
                else
                cmdline.UserContext = false;
				// The command line is the element's full inner text.
				cmdline.Commad = node.InnerText;
			}
			return cmdline;
		}

		/// <summary>
		/// Loads an instances of INFCmdElement object from the given node.
		/// </summary>
		/// <param name="node">A XmlNode containing the info.</param>
		/// <returns>The created INFCmdElement object.</returns>
		private static INFCmdElement loadINFCmd(XmlNode node)
		{
			INFCmdElement infcmd = null;
			if (null != node)
			{
				infcmd = new INFCmdElement();
				// INFfile and Mfg are the first children with those names; a missing one gives a
				// null property.
				XmlNode[] nodes = getElementsList(node, new String[] { "INFfile", "Mfg"});
				// This id parse has no try/catch, so a missing or unknown id throws here and Load
				// turns the error into a PackageConversionException.
				infcmd.Id = (Language) Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);
				if (null != nodes)
				{
					infcmd.INFfile = (nodes[0] != null ? nodes[0].InnerText : null);
					infcmd.MFG = (nodes[1] != null ? nodes[1].InnerText : null);
				}
				// Every DeviceDesc child is kept in document order, so a command may list several
				// device descriptions.
				ArrayList dds = new ArrayList();
				foreach (XmlNode child in node.ChildNodes)
					if (child.Name.Equals("DeviceDesc"))
						dds.Add(child.InnerText);

				String[] ddss = new string[dds.Count];
				for (int i = 0; i < ddss.Length; i++)
					ddss[i] = dds[i] as String;

				infcmd.DeviceDesc = ddss;
			}
			return infcmd;
		}

		/// <summary>
		/// Loads an instance of FileList object from the given node.
		/// </summary>
		/// <param name="node">A XmlNode containing the info.</param>
		/// <param name="type">A FileListType containing the file list type.</param>
		/// <returns>The created FileList object.</returns>
		private static FileList loadFileList(XmlNode node, FileListType type)
		{
			FileList fileList = null;
			if(node != null)
			{
				// The list is created with its type so that the four lists built by loadFiles can
				// be told apart.
				fileList = new FileList(type);
				try
				{
					fileList.Default = (Language) Enum.Parse(Language.EN.GetType(),getAttribute(node, "default"), true);
				}
				catch(ArgumentException){}
				int i=0;
				// Each File child is stored at the next index of the list, starting from 0, and
				// other children are skipped; a missing default attribute leaves Default
				// unchanged.
				foreach(XmlNode childNode in node.ChildNodes)
					if(string.Compare(childNode.Name,"File")==0)
						fileList[i++] = loadFile(childNode);
			}
			return fileList;
		}

		/// <summary>
		/// Loads an instance of FileElement object from the given node.
		/// </summary>
		/// <param name="node">A XmlNode containing the info.</param>
		/// <returns>The created FileElement object.</returns>
		private static FileElement loadFile(XmlNode node)
		{
			FileElement file = null;
			if (node != null)
			{
				file = new FileElement();
				XmlNode[] nodes = getElementsList(node, new String[]{"Name", "CRC", "Size"});
				try
				{
					file.Id = (Language) Enum.Parse(Language.EN.GetType(), getAttribute(node, "id"), true);
				}
				catch(ArgumentException){}
				file.Name = (nodes[0] != null ? nodes[0].InnerText : null);
				file.CRC = (nodes[1] != null ? nodes[1].InnerText : null);
				try
				{
					// A missing Size child gives 0; otherwise the text is parsed as a 64-bit size.
					file.Size = (nodes[2] != null ? long.Parse(nodes[2].InnerText) : 0);
				}
				catch(ArgumentException){}
			}
			return file;
		}
        #endregion
        #region HelpMethods for getting data from XmlNodes

        /// <summary>
		/// Obtains the child nodes named as specified
		/// </summary>
		/// <param name="node">XmlNode to get the childs from.</param>
		/// <param name="elementNames">Names of the elements to be returned.</param>
		/// /// <returns>The child nodes named as specified.</returns>
		private static XmlNode[] getElementsList(XmlNode node, string[] elementNames)
		{
			// The result is parallel to elementNames: slot i holds the first child named
			// elementNames[i], or null if there is none. For example, names {"File", "Date"} with
			// children Date then File give nodes[0] = File and nodes[1] = Date. Later duplicates
			// are ignored.
			XmlNode[] nodes = new XmlNode[elementNames.Length];
			XmlNodeList childNodes = node.ChildNodes;
			for(int i = 0; i < elementNames.Length; i++)
				for(int j=0; j<childNodes.Count; j++)
					if(elementNames[i].Equals(childNodes[j].Name))
					{
						nodes[i] = childNodes[j];
						break;
					}
			return nodes;
		}

		/// <summary>
		/// Gets the value of the specified attribute.
		/// </summary>
		/// <param name="node">XmlNode with the attribute.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <returns>The value of the attribute.</returns>
		private static String getAttribute(XmlNode node, String attributeName)
		{
			// Returns null for a missing attribute. Callers use that null to trigger the
			// ArgumentNullException caught by their parse fallbacks.
			XmlAttributeCollection atts = node.Attributes;
			if(atts.GetNamedItem(attributeName) != null)
			return atts.GetNamedItem(attributeName).Value;
			return null;
		}

		/// <summary>
		/// Gets the value of the specified language attribute.
		/// </summary>
		/// <param name="node">XmlNode with the language attribute.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <returns>The language of the attribute.</returns>
		private static Language getLanguageAttribute(XmlNode node, string attributeName)
		{
            
			// A missing or unknown language gives EN; case is ignored.
			String lang = getAttribute(node,attributeName);
			Language result = Language.EN;
			if(lang != null)
			{
				try
				{
					result = (Language) Enum.Parse(result.GetType(), lang, true);
				}
				catch(ArgumentException){}
			}
			return result;
		}


		/// <summary>
		/// Checks if the given element name represents a rule name (method or a logicalEnclosure).
		/// </summary>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>True if it is a rule name, false otherwise.</returns>
		private static bool isRuleName(String elementName)
		{
			return isLogicalEnclosureName(elementName) || isMethodName(elementName);
		}

		/// <summary>
		/// Checks if the given name is a logical element (And, Or or Not).
		/// </summary>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>True if the element name refers to a logical element, false otherwise.</returns>
		private static bool isLogicalEnclosureName(string elementName)
		{
			// Exact, case-sensitive comparison: "and" is not a logical enclosure.
			foreach(string aux in logicalEncNames)
				if(elementName.Equals(aux))
					return true;
			return false;
		}

		/// <summary>
		/// Checks if the given name is a method name.
		/// </summary>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>True if the element name refers to a method, false otherwise.</returns>
		private static bool isMethodName(String elementName)
		{
			// Exact, case-sensitive comparison against methodsNames.
			foreach(string aux in methodsNames)
				if(elementName.Equals(aux))
					return true;
			return false;
		}

		private static DateTime parseDateString(string dateStr)
		{
			DateTime result;
			result = new DateTime();
			try
			{
				// Parsing follows the current culture's date formats. Any failure, including a
				// null string, leaves DateTime.MinValue, the value of a default DateTime.
				result = DateTime.Parse(dateStr);
			}
			catch(Exception){}
			return result;
		}

		/// <summary>
		/// Obtains the text of the specified elements from the given node.
		/// </summary>
		/// <param name="node">XmlNode with the element.</param>
		/// <param name="elementNames">The array of elements to search for.</param>
		/// <returns>An array of Strings containing the text of the specified elements.</returns>
		private static string[] getTextFromElements(XmlNodeList nodeList, String elementName)
		{
			string[] runParams = null;
			if (nodeList != null && elementName != null)
			{
				// Sized for every node in the list; unmatched nodes leave trailing slots that are
				// cut off below.
				string[] aux = new string[nodeList.Count];
				int i=0;
				foreach (XmlNode node in nodeList)
					if(node.Name.CompareTo(elementName) == 0)
						aux[i++] = node.InnerText;
				// The array is used as it is only when every node matched; otherwise its first i
				// entries are copied into an exact-size array, so callers never see null padding.
				// A list with no matches yields an empty array, not null.
				if(i == nodeList.Count)
					runParams = aux;
				else
				{
					runParams = new string[i];
					Array.Copy(aux, 0, runParams, 0, i);
				}
			}
			return runParams;
		}

		private static string getTextFromElement(XmlNode node)
		{
			string result = null;
			if (null != node)
				result = node.InnerText;
			return result;
		}

		/// <summary>
		/// Obtains the Language walue of the specified elements from the given node.
		/// </summary>
		/// <param name="node">XmlNode with the element.</param>
		/// <param name="elementNames">The array of elements to search for.</param>
		/// <returns>An array of Language containing the language of the specified elements.</returns>
		private static Language[] getLanguageFromElements(XmlNodeList nodeList, String elementName)
		{
			Language[] langs = null;
			if (nodeList != null && elementName != null)
			{
				Language[] aux = new Language[nodeList.Count];
				int i=0;
				foreach (XmlNode node in nodeList)
					if(node.Name.Equals(elementName))
						try{aux[i] = (Language) Enum.Parse(Language.EN.GetType(), node.InnerText, true); i++;}catch(ArgumentException){}
				if(i == nodeList.Count)
					langs = aux;
				else
				{
					langs = new Language[i];
					for (int j=0;j<langs.Length;j++)
					langs[j] = aux[j];
				}
			}
			return langs;
		}

		/// <summary>
		/// Obtains an array of Language from the specified element.
		/// </summary>
		/// <param name="nodeList">List of XmlNodes with the elements.</param>
		/// <param name="elementName">Name of the element to search for.</param>
		/// <returns>An array of Language containing the language of the. It can be null.</returns>
		private static Language[] getOsLanguages(XmlNodeList nodeList)
		{
			// Only children named Lang are read; the comparison is case-sensitive.
			String elementName = "Lang";
			Language[] langs = null;
			if(nodeList != null)
			{
				ArrayList aux = new ArrayList();
				foreach (XmlNode node in nodeList)
					if(String.Compare(node.Name, elementName)==0)
				{
					//if one of the languages is '*' then all languages are possible.
					if (String.Compare(node.InnerText, "*")==0)
						return languages;
					try
					{
						// Unknown language names are skipped quietly, so the result may be shorter
						// than the number of Lang children, or empty.
						Language lang = (Language) Enum.Parse(Language.EN.GetType(), node.InnerText, true);
						aux.Add(lang);
					}
					catch(Exception){}
				}
				// The ArrayList is converted to a typed Language array; a null node list gives
				// null.
				langs = aux.ToArray(Language.EN.GetType()) as Language[];
			}
			return langs;
		}
        #endregion
        #endregion
	}
}
