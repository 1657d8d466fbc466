using System;
using System.IO;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
	/// <summary>
	/// Client license information.
	/// </summary>
	public class License
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public License()
		{
		}

		/// <summary>
		/// Client Unique identifier
		/// </summary>
		[Category("Misc"), Description("Client Unique Identifier.")]
		public int ClientId { get; set; }

		/// <summary>
		/// Client first name.
		/// </summary>
		[Category("Personal"), Description("Client Name.")]
		public string Name { get; set; }

		/// <summary>
		/// Client last name.
		/// </summary>
		[Category("Personal"), Description("Client Name.")]
		public string SurName { get; set; }

		/// <summary>
		/// Client company name.
		/// </summary>
		[Category("Personal"), Description("Client Company Name.")]
		public string CompanyName { get; set; }

		/// <summary>
		/// Client machine unique identifier.
		/// </summary>
		[Category("License"), Description("Client's Comupter Unique Identifier.")]
		public string ComputerId { get; set; }

		/// <summary>
		/// License registration date.
		/// </summary>
		[Category("License"), Description("License registration date.")]
		public DateTime RegistrationDate { get; set; }

		/// <summary>
		/// Loads a license from physical file, deserializes it using XMLSerializer
		/// and returns a License object containing license information.
		/// </summary>
		/// <param name="FileName">Physical file name</param>
		/// <returns></returns>
		public static License FromFile(string FileName)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(License));
			FileStream stream = new FileStream(FileName, FileMode.Open);
			License license = (License)serializer.Deserialize(stream);
			stream.Close();
			return license;
		}

		/// <summary>
		/// Serializes a License object to a License file.
		/// </summary>
		/// <param name="FileName"></param>
		public void ToXMLFile(string FileName)
		{
			XmlSerializer serializer = new XmlSerializer(this.GetType());
			// CreateNew throws if the file already exists, so an existing license file is never
			// overwritten.
			FileStream stream = new FileStream(FileName, FileMode.CreateNew);
			serializer.Serialize(stream, this);
			stream.Close();
		}

		/// <summary>
		/// Returns an XML serialized License object as a string.
		/// </summary>
		/// <returns>XML serialized License object as a string.</returns>
		public string ToXML()
		{
			StringBuilder sb = new StringBuilder();
			StringWriter str = new StringWriter(sb);

			XmlTextWriter xtw = new XmlTextWriter(str);
			// The elements are written by hand in this fixed order; CompanyName is not included in
			// this output.
			xtw.WriteStartElement("License");

			xtw.WriteStartElement("ClientId");
			xtw.WriteValue(this.ClientId);
			xtw.WriteEndElement();

			xtw.WriteStartElement("Name");
			xtw.WriteValue(this.Name);
			xtw.WriteEndElement();

			xtw.WriteStartElement("SurName");
			xtw.WriteValue(this.SurName);
			xtw.WriteEndElement();

			xtw.WriteStartElement("ComputerId");
			xtw.WriteValue(this.ComputerId);
			xtw.WriteEndElement();

			xtw.WriteStartElement("RegistrationDate");
			xtw.WriteValue(this.RegistrationDate);
			xtw.WriteEndElement();

			xtw.WriteEndElement();

			xtw.Close();
			str.Close();

			return sb.ToString();
		}
	}



	public enum LicenseType { Valid, Expired, Bad, Registered }

	/// <summary>
	/// This class eases the job of checking the status of the 
	/// software's license eliminating the clutter from the 
	/// underlying logic.
	/// </summary>
	public class LicenseValidator
	{
		private static string computerId = "";//The computer's CPU ID cached

		/// <summary>
		/// Gets the root registry containing license information.
		/// </summary>
		public static RegistryKey LicenseRegKey
		{
			get
			{
				// CreateSubKey opens the key, creating it if missing, so reads and writes never
				// meet an absent key; every access opens a new handle.
				return Registry.CurrentUser.CreateSubKey(@"Software\SelviDex\Systemizer");
			}
		}

		/// <summary>
		/// Gets or sets the first run date from the registry.
		/// </summary>
		public static DateTime FirstRunDate
		{
			get
			{
				// An absent FRD value is reported as DateTime.MaxValue, which stands for "trial
				// not started".
				string str = LicenseRegKey.GetValue("FRD", "").ToString();
				if (str == "") return DateTime.MaxValue;
				
				// The value is stored as the decimal text of DateTime.ToBinary, so FromBinary
				// restores both the ticks and the Kind.
				return DateTime.FromBinary(long.Parse(str));
			}
			set
			{
				string str = LicenseRegKey.GetValue("FRD", "").ToString();
				// The first run date is written only once; any later assignment is ignored while
				// FRD holds a value.
				if (str != "") return;
				
				str = value.ToBinary().ToString();
				LicenseRegKey.SetValue("FRD", str);
			}
		}

		/// <summary>
		/// Gets or sets the last run date from the registry.
		/// </summary>
		public static DateTime LastRunDate
		{
			get
			{
				string str = LicenseRegKey.GetValue("LRD", "").ToString();
				if (str == "")
				{
					// When LRD is absent it is seeded from the first run date and then read back
					// through this getter, so the registry holds a value from then on.
					LastRunDate = FirstRunDate;
					return LastRunDate;
				}
				
				return DateTime.FromBinary(long.Parse(str));
			}
			set
			{
				string str = LicenseRegKey.GetValue("LRD", "0").ToString();
				
				str = value.ToBinary().ToString();
				LicenseRegKey.SetValue("LRD", str);
			}
		}

		/// <summary>
		/// Checks License Status
		/// </summary>
		/// <param name="FileName">License file's path</param>
		/// <returns>A LicenseType value indicating the license status.</returns>
		public LicenseType CheckLicense(string FileName)
		{
			LicenseType license = LicenseType.Valid;
			// The clock check runs first, so a Bad date result rejects the product even when a
			// valid license file exists.
			license = CheckDate();
			if (license == LicenseType.Bad) return license;

			if (!File.Exists(FileName))
			{
				// With no license file the product runs as a trial: Expired after seven days,
				// otherwise Valid.
				if (license == LicenseType.Expired) return license;
				return LicenseType.Valid;
			}
			// The signature is verified before the contents are deserialized, so altered license
			// data is rejected as Bad.
			if (!CheckIntegrity(FileName)) return LicenseType.Bad;
			return CheckData(FileName);
		}

		/// <summary>
		/// Checks the license if it is valid (was not altered after signing process).
		/// </summary>
		/// <param name="FileName">licence file name</param>
		/// <returns>True if license is valid, false if license is bad.</returns>
		public bool CheckIntegrity(string FileName)
		{
			Stream stream = null;
			string key = string.Empty;
			StreamReader reader;
			try
			{
				stream = typeof(LicenseValidator).Assembly.GetManifestResourceStream("Licensing.public.xml");
				reader = new StreamReader(stream);
				key = reader.ReadToEnd();
				reader.Close();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error: could not import public key: {0}", e.Message);
				return false;
			}
			
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString(key);
			
			XmlDocument doc = new XmlDocument();
			// With no resolver, loading the license fetches no external DTDs or entities.
			doc.XmlResolver = null;
			doc.Load(FileName);
			System.Security.Cryptography.Xml.SignedXml sxml = new System.Security.Cryptography.Xml.SignedXml(doc);
			
			XmlNode nod;
			try
			{
				// Only the first xmldsig Signature element is used; if there is none the indexer
				// throws and the catch returns false.
				nod = doc.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#")[0];
				sxml.LoadXml((XmlElement)nod);
			}
			catch 
			{
				Console.Error.WriteLine("Error: no signature found.");
				return false;
			}

			if (sxml.CheckSignature(rsa))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Performs a final check of the license data.
		/// </summary>
		/// <param name="FileName"></param>
		/// <returns></returns>
		public LicenseType CheckData(string FileName)
		{
			try
			{
				License license = License.FromFile(FileName);
				// An empty ComputerId means the license is not bound to a machine and is accepted
				// on any computer.
				if (license.ComputerId != "")
				{
					string str = GetComputerId();

					// The match ignores case; only the license side is trimmed here because
					// GetComputerId already returns trimmed text.
					if (license.ComputerId.ToUpper().Trim() != str.ToUpper())
						return LicenseType.Bad;
				}
				return LicenseType.Registered;
			}
			catch
			{
				// Any failure to read or deserialize the file counts as a bad license.
				return LicenseType.Bad;
			}
		}

		/// <summary>
		/// Checks the registry run dates for changes in date.
		/// </summary>
		/// <returns></returns>
		public LicenseType CheckDate()
		{
			DateTime lastRun = LastRunDate;
			DateTime firstRun = FirstRunDate;
			DateTime now = DateTime.Now;
			// The trial lasts seven days from the first run, and expiry is reported ahead of the
			// tamper checks below.
			if (now > firstRun + TimeSpan.FromDays(7))
			{
				return LicenseType.Expired;
			}
			// A last run later than the current time means the system clock was set back.
			if (lastRun > now) return LicenseType.Bad;
			if (firstRun > now) return LicenseType.Bad;
			return LicenseType.Valid;
		}

		/// <summary>
		/// Gets the first CPU's ID, cached after the first call.
		/// </summary>
		/// <returns>Computer's Unique ID</returns>
		public static string GetComputerId()
		{
			// The ID is cached once found; an empty result is not kept, so WMI is queried again on
			// the next call.
			if (LicenseValidator.computerId == "")
			{
				string cpuInfo = string.Empty;

				ManagementClass managClass = new ManagementClass("win32_processor");
				ManagementObjectCollection managCollec = managClass.GetInstances();
				foreach (ManagementObject managObj in managCollec)
				{
					if (cpuInfo == "")
					{//Get only the first CPU's ID
						// Only the first processor's processorID is read, so machines with several
						// CPUs bind to that one alone.
						cpuInfo = managObj.Properties["processorID"].Value.ToString();
						break;
					}
				}
				LicenseValidator.computerId = cpuInfo.Trim();
				return cpuInfo.Trim();
			}
			else
			{
				return LicenseValidator.computerId;
			}
		}
	}
}
