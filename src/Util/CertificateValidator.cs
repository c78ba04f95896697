using System;
using System.Security.Cryptography.X509Certificates;
using System.Net;

namespace Telrevex.Util
{
	/// <summary>
	/// Accepts a server certificate that has no certificateProblem when a CN part of its subject is
	/// one of the names in the static certificates list or a host under one.
	/// </summary>
	public class CertificateValidator:ICertificatePolicy
	{

        #region ICertificatePolicy Members

        public static String[] certificates = null;
		
		public CertificateValidator()
		{
			
		
		}
		public bool CheckValidationResult(ServicePoint srvPoint,X509Certificate certificate,
			WebRequest request,int certificateProblem)
		{
			Console.WriteLine("\"--"+certificate.GetName() + "--\"");
			// certificates must be set before a check runs; a null list throws here, outside the
			// try.
			for(int i= 0; i<certificates.Length; i++)
				Console.WriteLine("\""+certificates[i]+"\"" );
			
			string certName=certificate.GetName();
			string[] namesProps=certName.Split(',');
			
			bool result=false;
			//In the case that a case is thrown
			try
			{
				for (int i= 0; i< namesProps.Length; i++)
				{
					if (namesProps[i].Trim().StartsWith("CN="))
					{
						for (int j=0; j<certificates.Length;j++)
						{
							if (certificateProblem == 0 && IsNamed(namesProps[i], certificates[j]))
								result=true;
							Console.WriteLine("\nValidation of {0} with {1} Result: {2}", namesProps[i], certificates[j], result);
						}
					}	
				}
				
			}
			catch
			{	
				Console.WriteLine("Exception in the CertificateValidator class");
			}
			return result;
		
		}
		
#endregion

		/// <summary>
		/// Order-insensitive check that certs holds the same number of names as certificates and
		/// each of its names appears there.
		/// </summary>
		public static bool Equals(string[] certs)
		{
			if (certs == null && certificates == null)
				return true;

			if (certs == null || certificates == null)
				if (certs != null || certificates != null)
					return false;

			if (certs.Length != certificates.Length)
				return false;
		
			System.Collections.IList list = certificates;
			foreach (String cert in certs)
				if (!list.Contains(cert))
					return false;

			return true;
			
		}
		/// <summary>
		/// Whether a part of a certificate subject, such as " CN=www.vendor.example", is the CN of
		/// the name or of a host under it: "www.vendor.example" and "vendor.example" match
		/// "vendor.example"; "evil-vendor.example" does not.
		/// </summary>
		internal static bool IsNamed(string subjectPart, string name)
		{
			string part = subjectPart.Trim();
			return part == "CN=" + name || (part.StartsWith("CN=") && part.EndsWith("." + name));
		}

		public static void Main()
		{
			String[] testCerts= {"ibm.com", "evritra.com"};
			Console.WriteLine(Equals(testCerts));
			Console.WriteLine(Equals(null));
			testCerts = new String[]{"ibm.com", "evritra.com"};
			certificates = new String[]{"ibm.com", "evritra.com"};
			Console.WriteLine(Equals(testCerts));
			testCerts =new String[] {"ibm.com", "evritra.com", "cooldevice.com"};
			Console.WriteLine(Equals(testCerts));
			
		}
    }
}
