using System;
using System.IO;
using System.Xml;
using System.Xml.Resolvers;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Text;
using System.Windows.Forms;
using Telrevex.Util.Log;
using System.Management;
namespace Telrevex.XmlPackageProcessor
{
    class XmlEngine
    {
        /// <summary>
        /// This flag is shared by both Validate overloads and by ValidationHandler. It is reset
        /// before each parse.
        /// </summary>
        private static bool validationErrors=false;
        private static ILogger logger = new NullLogger();
        private static PCDDescriptorVersionValue pcd = PCDDescriptorVersionValue.Instance;

        /// <summary>
        ///  The logger to record managing messages
        /// </summary>
        public static ILogger Logger
        {
            get { return logger; }
            set
            {
                // A null logger is rejected so that every logging call in this class can skip null
                // checks.
                if (value == null) throw new NullReferenceException("The logger can not be null");
                logger = value;
            }
        }
		/// <summary>
		#region Saves a PackageElement into a xml file
        /// Function name:SavePackage
        /// Date:2008-08-27
		/// Parameter:[in]The specified element to be saved
		/// Parameter:[in]The specified file path to be saved
        /// Return:None
		#endregion
		/// </summary>
        public static void SavePackage(PackageElement package, String fileName)
        {
			try
			{
                PCDDescriptorVersionValue pcd = PCDDescriptorVersionValue.Instance;
                // Versions 229 and 200 are always saved as 230. This updates the shared singleton,
                // so later reads of the version also see 230.
                if (pcd.PCDDescriptorVersion == "229" || pcd.PCDDescriptorVersion == "200")
                    pcd.PCDDescriptorVersion = "230";
                
				XmlTextWriter xmlWriter = new XmlTextWriter(fileName,Encoding.UTF8);
				try
				{
					xmlWriter.Formatting = Formatting.Indented;
					XmlPackageWriter.Write(package,xmlWriter);
					xmlWriter.Flush();
				}
				finally
				{
					// The writer must be closed before writeVersion reopens the same file for
					// reading and overwriting, and also when writing fails.
					xmlWriter.Close();
				}
                // The stamp is added in a second pass, after the package has been fully written to
                // disk.
                writeVersion(fileName);
			}
			catch(Exception e)
			{
                logger.Log(Level.Severe, "An error has ocurred saving the XML Descriptor in file " + fileName, e);

				// Every failure during saving or stamping is logged and rethrown as
				// PackageConversionException, with the original exception kept as the inner one.
				throw new PackageConversionException("The package could not be saved, original message: "+e.Message,e);
			}
        }
        private static void writeVersion(String file)
        {
            //write to xmlfile
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file);
            // This second reader is only used to find out whether the file starts with an XML
            // declaration.
            XmlTextReader reader = new XmlTextReader(file);
            reader.XmlResolver = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    PCDDescriptorVersionValue pcd = PCDDescriptorVersionValue.Instance;
                    if (pcd.PCDDescriptorVersion == "229" || pcd.PCDDescriptorVersion == "200")
                        pcd.PCDDescriptorVersion = "230";

                    // The leading "0" makes "230" become version="0230". getVersion relies on this
                    // prefix when it cuts the number back out.
                    String strData = "version=\"0" + pcd.PCDDescriptorVersion + "\"";
                    XmlProcessingInstruction xpi = doc.CreateProcessingInstruction("pcdDescriptor", strData);

                    XmlElement root = doc.DocumentElement;
                    // The instruction goes between the declaration and the root element. If no
                    // declaration is found, no stamp is inserted and the file is saved unchanged.
                    doc.InsertBefore(xpi, root);                
                    break;
                }
            }
 
            reader.Close();

            // This overwrites the file that was just written, now with the stamp included.
            doc.Save(file);

        }
        private static void getVersion(string fileName)
        {
            String version = null;
            // This counts the pcdDescriptor processing instructions; other instructions, such as
            // a stylesheet link, are not version stamps.
            int vesionCount = versionNumber(fileName);
            if (vesionCount == 0)
            {
                // A file with no stamp is treated as version 229.
                PCDDescriptorVersionValue.Instance.PCDDescriptorVersion = "229";
            }
            else if (vesionCount == 1)
            {
                XmlTextReader reader = new XmlTextReader(fileName);
                reader.XmlResolver = null;
                try
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.ProcessingInstruction && reader.Name == "pcdDescriptor")
                        {
                            version = reader.Value;
                            version = rearrangeVersion(version);
                            // The check is case-insensitive, which lets "0230x" through. The value is
                            // upper-cased first so setVersion receives "230X".
                            if (isValidVersion(version))
                            {
                                version = version.ToUpper();
                                // The ten characters `version="0` and the closing quote are removed.
                                // For example, version="0230" is 15 characters long, so Substring(10,
                                // 4) gives "230".
                                setVersion(version.Substring(10, (version.Length - 1) - 10));
                            }
                            else
                            {
                                // An unrecognized stamp is still stored, upper-cased and with the same
                                // prefix and quote removed, so callers can see which value the file
                                // held.
                                PCDDescriptorVersionValue.Instance.PCDDescriptorVersion = version.Substring(10, (version.Length - 1) - 10).ToUpper();
                                logger.Log(Level.Severe, "version = " + PCDDescriptorVersionValue.Instance.PCDDescriptorVersion + ", It is not a invalid version string");
                            }
                        }
                    }
                }
                finally
                {
                    reader.Close();
                }
            }
            else if (vesionCount > 1)
            {
                PCDDescriptorVersionValue.Instance.PCDDescriptorVersion = "InvalidVersion";
                logger.Log(Level.Severe, "more than one version description");
            }          
        }
        private static void setVersion(String version)
        {
            // Any value other than these four leaves the current version unchanged.
            if (version == "200")
                PCDDescriptorVersionValue.Instance.PCDDescriptorVersion = "200";
            else if (version == "229")
                PCDDescriptorVersionValue.Instance.PCDDescriptorVersion = "229";
            else if (version == "230")
                PCDDescriptorVersionValue.Instance.PCDDescriptorVersion = "230";
            else if (version == "230X" || version == "230x")
                PCDDescriptorVersionValue.Instance.PCDDescriptorVersion = "230X";         
        }
        private static String rearrangeVersion(String version)
        {
            // Spaces and tabs are removed so that forms like `version = "0230"` reduce to the
            // exact strings isValidVersion compares against.
            String[] atmp=version.Split(new char[2]{' ','\t'});
            int i;
            version = null;
            for (i = 0; i < atmp.Length; i++)
            {
                // Trim also strips any other whitespace, such as line breaks, from the ends of
                // each piece.
                atmp[i] = atmp[i].Trim();
                version += atmp[i];
            }
            return version;
        }
        private static int versionNumber(String file)
        {
            int number = 0;
            XmlTextReader reader = new XmlTextReader(file);
            reader.XmlResolver = null;
            try
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.ProcessingInstruction && reader.Name == "pcdDescriptor")
                        number++;
                }
            }
            catch (Exception e)
            {
                logger.Log(Level.Severe, "The file: " + file + "is not a valid xml document, the version will be set to invalidversion, the error message is: " + e.Message);
                PCDDescriptorVersionValue.Instance.PCDDescriptorVersion = "InvalidVersion";
                // A parse failure returns 10 so that getVersion takes its "more than one" branch.
                // That branch sets "InvalidVersion" again and adds a log entry.
                return 10;
            }
            finally
            {
                reader.Close();
            }
            return number;
        }
        private static bool isValidVersion(String version)
        {
            bool isValid = false;
            version = version.ToLower(); 
            if (version == "version=\"0229\"" ||
                version == "version=\"0230\"" ||
                version == "version=\"0230x\"" ||
                version == "version=\"0200\"")
            {
                isValid = true;
            }
            return isValid;
        }
        /// <summary>
		#region Loads and parses the content from the specified XML
        /// Function name: LoadPackageFromXml
        /// Date:2008-08-27
		/// Parameter:[in]The XML contentto be parsed
        /// Return:[out]The parsed domain object
		#endregion
		/// </summary>
        public static PackageElement LoadPackageFromXml(String xml)
        {
            // External resource resolution is switched off on this reader.
            XmlTextReader reader = new XmlTextReader(new StringReader(xml));
            reader.XmlResolver = null;
            return XmlPackageReader.Load(reader);
        }

		/// <summary>
        #region Lodas the content from the specified package file
        /// Function name:LoadPackage
        /// Date:2008-08-27
        /// Parameter:[in]The specified package file to be parsed
        /// Return:[out]The specified package file
		#endregion
		/// </summary>
        public static PackageElement LoadPackage(String file)
        {
           
            // This must run first: it sets the shared descriptor version from the file's stamp
            // before the content is parsed.
            getVersion(file);
            String content;
            TextReader streamR = new StreamReader(file);
            content = streamR.ReadToEnd();
            streamR.Close();
            return LoadPackageFromXml(content);
        }

		/// <summary>
        #region Validates an XML with an schema
        /// Function name:Validate
        /// Date:2008-08-27
        /// Parameter:[in]The specified XML object to be validated
        /// Parameter:[in]The specified schema file path
        /// Return:[out]true if XML validates correctly. false if not.
		#endregion
		/// </summary>
        public static bool Validate(String xml, String schemaPath)
        {
            logger.Log(Level.Fine, "Validating XML");
            //1. Create the schema XmlTextReader object
            XmlTextReader xmlReader = null;
            // 2. Create XmlSchemaCollection object and add XSD to it.
            XmlSchemaCollection xmlSchema = null;
            // 3. Create XmlValidatingReader object and load the XML document.
            XmlValidatingReader validatingReader = null;
            // 4. Set the validation event handler
            try
            {
                xmlReader = new XmlTextReader(schemaPath);
                xmlSchema = new XmlSchemaCollection();
                xmlSchema.Add(null, xmlReader);

                // The string is parsed as a complete document, with external resources switched
                // off by a resolver that knows no documents; a null resolver would also make the
                // validator skip the schemas added below.
                validatingReader = new XmlValidatingReader(xml, XmlNodeType.Document, null);
                validatingReader.XmlResolver = new XmlPreloadedResolver(XmlKnownDtds.None);
                validatingReader.Schemas.Add(xmlSchema);
                validatingReader.ValidationType = ValidationType.Schema;
                validatingReader.ValidationEventHandler += new ValidationEventHandler(ValidationHandler);
                //5. Parse XML document.
                validationErrors = false;
                while (validatingReader.Read())
                    ;
                // The result comes from the flag, which ValidationHandler sets for every warning
                // or error raised while reading.
                validatingReader.Close();
               
            }
            catch (Exception)
            {
                // Any exception, including a schema that is missing or unreadable, is reported as
                // a failed validation rather than thrown.
                validationErrors = true;
            }
            finally
            {
                if (xmlReader != null) xmlReader.Close();
            }
            return !validationErrors;
        }

		/// <summary>
        #region Validates an XML with an schema
        /// Function name: Validate
        /// Date:2008-08-27
        /// Parameter:[in]The specified XML object to be validated
        /// Parameter:[in]The specified schema file path
        /// Return:[out]true if XML validates correctly. false if not.
		#endregion
		/// </summary>
        public static bool Validate(XmlReader reader, String schemaPath)
        {
            // 1. Create XmlTextReader object and instantiate it.
            XmlTextReader xmlReader = null;
            // 2. Create XmlSchemaCollection object and add XSD to it.
            XmlSchemaCollection xmlSchema = null;
            // 3. Create XmlValidatingReader object and load the XML document.
            XmlValidatingReader validatingReader = null;
            // 4. Set the validation event handler
            try
            {
                xmlReader = new XmlTextReader(schemaPath);
                xmlSchema = new XmlSchemaCollection();
                xmlSchema.Add(null, xmlReader);

                // This wraps the caller's reader, and closing the validating reader also closes
                // it.
                validatingReader = new XmlValidatingReader(reader);
                validatingReader.XmlResolver = new XmlPreloadedResolver(XmlKnownDtds.None);
                validatingReader.Schemas.Add(xmlSchema);
                validatingReader.ValidationType = ValidationType.Schema;
                validatingReader.ValidationEventHandler += new ValidationEventHandler(ValidationHandler);
                //5. Parse XML document.
                validationErrors = false;
                while (validatingReader.Read())
                    ;
                validatingReader.Close();

            }
            catch (Exception e)
            {
                logger.Log(Level.Warning, "An error has ocurred validating the XML Descriptor", e);
                // Exceptions count as validation failure, just like handler events.
                validationErrors = true;
            }
            finally
            {
                if (xmlReader != null) xmlReader.Close();
            }
            return !validationErrors;
        }
		/// <summary>
        #region Handler that manages the validation process
        /// Function name: ValidationHandler
        /// Date:2008-08-27
        /// Parameter:[in]The sender object
        /// Parameter:[in]The argument of validation
        /// Return:None
		#endregion
		/// </summary>
        private static void ValidationHandler(object sender, ValidationEventArgs args)
        {
            logger.Log(Level.Severe, "Error validating the XML descriptor: Severity:" + args.Severity + " Message:" + args.Message);
            // Both warnings and errors mark the document invalid.
            validationErrors = true;
        }
		/// <summary>
        #region Gets the XML for a IElement with its attributes and children
        /// Function name:GetXml
        /// Date:2008-08-27
        /// Parameter:[in]The element to convert
        /// Return:[out]The string that is the XML content
		#endregion
		/// </summary>
        public static String GetXml(IElement element)
        {
            String xml = null;
            try
            {
                StringBuilder sb = new StringBuilder();
                // No formatting is set, so the element is written without indentation.
                XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb));
                XmlPackageWriter.writeElement(element, writer);
                // Closing the writer flushes any pending output into the builder before it is
                // read.
                writer.Close();
                xml = sb.ToString();
            }
            catch (Exception e)
            {
                // Conversion errors are wrapped in PackageConversionException, the same type
                // SavePackage throws.
                throw new PackageConversionException("An error ocurred converting the element to xml: " + e.Message, e);
            }
            return xml;
        }
    }
}
