/*
 * Aggregates every part of a package descriptor: identity strings plus one sub-element per
 * section, such as title, install, uninstall, rules and files. The version is read from the shared
 * PCDDescriptorVersionValue singleton rather than stored. Equality walks the sub-elements with
 * Object.Equals, so each comparison passes to that element's own Equals, and ToString renders
 * through XmlEngine.GetXml.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for PackageElement.
	/// </summary>
	[Serializable]
	public class PackageElement:IElement
	{
		/// <summary>
		/// Id, name and version are stored here but are not part of package equality.
		/// </summary>
		private string id;
		private string name;
		private string version;
		/// <summary>
		/// Every section starts null. A null section equals only a null section in the other
		/// package.
		/// </summary>
		private TitleElement title;
		private SummaryElement summary;
		private SeverityElement severity;
		private SeverityOverrideElement severityOverride;
		private VendorElement vendor;
		private ExtractCommandElement extractCommand;
		private ReleaseDateElement releaseDate;
		private DiskSpaceNeededElement diskSpaceNeeded;
		private	RebootElement reboot;
		private TargetAppsElement targetApps;
		private PreloadElement preload;
		private InstallElement install;
		private URLElement url;
		private UninstallElement uninstall;
		private DetectInstallElement detectInstall;
		private DependenciesElement dependencies;
		private FilesElement files;
		private PublishingInfoElement publishingInfo;

		/// <summary>
		/// This property has no setter. It returns whatever was last stored in the singleton, or
		/// null if nothing was, so changing that value changes every PackageElement at once.
		/// </summary>
		public string PCDDescriptorVersion
		{
			get
			{
				// Instance creates the singleton on first use, so this line never yields null.
				PCDDescriptorVersionValue pcdVersion = PCDDescriptorVersionValue.Instance;
				if(pcdVersion.PCDDescriptorVersion != null)
					return pcdVersion.PCDDescriptorVersion;
				else
					return null;
			}
		}

		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		public TitleElement Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public SummaryElement Summary
		{
			get
			{
				return summary;
			}
			set
			{
				summary = value;
			}
		}

		public SeverityElement Severity
		{
			get
			{
				return severity;
			}
			set
			{
				severity = value;
			}
		}

		public SeverityOverrideElement SeverityOverride
		{
			get
			{
				return severityOverride;
			}
			set
			{
				severityOverride = value;
			}
		}

		public VendorElement Vendor
		{
			get
			{
				return vendor;
			}
			set
			{
				vendor = value;
			}
		}

		public ExtractCommandElement ExtractCommand
		{
			get
			{
				return extractCommand;
			}
			set
			{
				extractCommand = value;
			}
		}

		public ReleaseDateElement ReleaseDate
		{
			get
			{
				return releaseDate;
			}
			set
			{
				releaseDate = value;
			}
		}

		public DiskSpaceNeededElement DiskSpaceNeeded
		{
			get
			{
				return diskSpaceNeeded;
			}
			set
			{
				diskSpaceNeeded = value;
			}
		}

		public RebootElement Reboot
		{
			get
			{
				return reboot;
			}
			set
			{
				reboot = value;
			}
		}

		public TargetAppsElement TargetApps
		{
			get
			{
				return targetApps;
			}
			set
			{
				targetApps = value;
			}
		}

		public PreloadElement Preload
		{
			get
			{
				return preload;
			}
			set
			{
				preload = value;
			}
		}

		public URLElement Url
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}

		public InstallElement Install
		{
			get
			{
				return install;
			}
			set
			{
				install = value;
			}
		}

		public UninstallElement Uninstall
		{
			get
			{
				return uninstall;
			}
			set
			{
				uninstall = value;
			}
		}

		public DetectInstallElement DetectInstall
		{
			get
			{
				return detectInstall;
			}
			set
			{
				detectInstall = value;
			}
		}

		public DependenciesElement Dependencies
		{
			get
			{
				return dependencies;
			}
			set
			{
				dependencies = value;
			}
		}

		public FilesElement Files
		{
			get
			{
				return files;
			}
			set
			{
				files = value;
			}
		}

		public PublishingInfoElement PublishingInfo
		{
			get
			{
				return publishingInfo;
			}
			set
			{
				publishingInfo = value;
			}
		}

		/// <summary>
		/// Two packages are equal when seventeen sections match. Id, Name, Version, Reboot and the
		/// descriptor version are not compared, so packages differing only in those are equal.
		/// </summary>
		public  override bool Equals(object obj)
		{
			PackageElement pe = obj as PackageElement;
			bool ret = false;

			if(pe != null)
			{
				// The && chain stops at the first section that differs. Severity is read through
				// its field, which holds the same value the Severity property returns.
				ret = Object.Equals(this.Title, pe.Title) &&
					Object.Equals(this.Summary, pe.Summary) &&
					Object.Equals(this.severity, pe.severity) &&
					Object.Equals(this.SeverityOverride, pe.SeverityOverride) &&
					Object.Equals(this.ExtractCommand, pe.ExtractCommand) &&
					Object.Equals(this.Vendor, pe.Vendor) &&
					Object.Equals(this.ReleaseDate, pe.ReleaseDate) &&
					Object.Equals(this.Preload, pe.Preload) &&
					Object.Equals(this.DiskSpaceNeeded, pe.DiskSpaceNeeded) &&
					Object.Equals(this.TargetApps, pe.TargetApps) &&
					Object.Equals(this.Install, pe.Install) &&
					Object.Equals(this.Url, pe.Url) &&
					Object.Equals(this.Uninstall, pe.Uninstall) &&
					Object.Equals(this.DetectInstall, pe.DetectInstall) &&
					Object.Equals(this.Dependencies, pe.Dependencies) &&
					Object.Equals(this.Files, pe.Files) &&
					Object.Equals(this.PublishingInfo, pe.PublishingInfo);
			}

			return ret;
		}

	
	
		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		/// <summary>
		/// Every package returns the hash of the constant "Package", so all packages share one
		/// hash. This always agrees with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ElementName.GetHashCode();
		}

		#region IElement Members

		/// <summary>
		/// This is also the string whose hash GetHashCode returns.
		/// </summary>
		public string ElementName
		{
			get
			{
				return "Package";
			}
		}

		#endregion
	}
}
