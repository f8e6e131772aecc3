using ADMIN;
using System;
using System.Windows.Forms;

namespace REGISTER
{
    /// <summary>
    /// Deserialized from the decrypted license XML; every string defaults to empty so an incomplete
    /// file reads as unregistered rather than null.
    /// </summary>
    public class licencja
    {
        public string program_nazwa = "";
        public string program_uid = "";

        public string user_nazwa = "";
        public string user_adres1 = "";
        public string user_adres2 = "";
        public string user_NIP = "";
        public string user_email = "";
        public string user_tel = "";

        public bool isSuperKey = false;
		public string uwagi = "";
		/// <summary>
		/// Doubles as the expiry date for every license, not only super keys; left unset it is
		/// DateTime.MinValue, so the license counts as expired.
		/// </summary>
		public DateTime superKeyTimeOut;


	}
	public class LICENCJE
	{
		public static string LIC_PROGRAM_NAME = "";
		public static string LIC_PROGRAM_UID = "";

		public static bool ALLOW_DEMO = true;

		public enum STATUS { NIEZAREJESTROWANY, ZAREJESTROWANY, DEMO, PO_TERMINIE }
		public static licencja LICENCJA_DLA;

		private static string root = "";

		public static string ROOT
		{
			get
			{
				// Cached on first access as the executable's folder with a trailing separator, so
				// file names can be appended directly.
				if (string.IsNullOrEmpty(root)) root = PROCKI.addFolderSeparator(System.IO.Path.GetDirectoryName(Application.ExecutablePath));
				return root;
			}
		}

		/// <summary>
		/// nazwa pliku
		/// </summary>
		public static string licenseFileName = "licencja.key";
		public static string superUserLicenseFileName = "licencjaSUP.key";

		/// <summary>
		/// Zwraca nazwe do pliku lecencji
		/// </summary>
		/// <param name="isSuperUser">Czy pobierac superusera pliku licencyjnego</param>
		/// <returns></returns>
		static string licencjaKEY(bool isSuperUser = false)
		{
			if (isSuperUser) return superUserLicenseFileName;
			return licenseFileName;
		}
		/// <summary>
		/// Czy obecny uzytkownik jest superuserem
		/// </summary>
		/// <returns></returns>
		internal static bool checkSUPER()
		{
			// Elevated rights count only for a registered, unexpired license matching this
			// program.
			if (checkCurrentStat() == STATUS.ZAREJESTROWANY)
			{
				return LICENCJA_DLA.isSuperKey;
			}

			return false;
		}

		/// <summary>
		/// ceka czy jest lic w root
		/// </summary>
		/// <returns></returns>
		public static bool isLicenseInRootFolder(bool isSuperUser = false)
		{
			return System.IO.File.Exists(ROOT + licencjaKEY(isSuperUser));
		}
		/// <summary>
		/// Wrzuca bezpośrednio lic do tab
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static string loadLicense(string file)
		{

			try
			{
				if (System.IO.File.Exists(file))
				{
					return System.IO.File.ReadAllText(file);
				}

			}
			catch (Exception e) { Log.AddException(e); }

			return "";
		}

		/// <summary>
		/// Wrzuca bezpośrednio lic z ROOTa
		/// </summary>
		/// <returns></returns>
		public static string loadROOTLicense(bool isSuperUser = false)
		{
			return loadLicense(ROOT + licencjaKEY(isSuperUser));
		}


		/// <summary>
		/// Ładuje i dekoduje XML
		/// </summary>
		/// <param name="file"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string loadAndDecodeLicense(string file, string key)
		{
			string license = loadLicense(file);
			// Empty file content or a failed decryption both give "".
			if (!string.IsNullOrEmpty(license)) return decodeXML(license, key);
			return "";
		}
		/// <summary>
		/// Dekoduje lic z ROOTa
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string loadAndDecodeROOTLicense(string key, bool isSuperUser = false)
		{
			return loadAndDecodeLicense(ROOT + licencjaKEY(isSuperUser), key);
		}

		/// <summary>
		/// Dekoduje lic z podanej ścieżki
		/// </summary>
		/// <param name="path"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string loadAndDecodePATHLicense(string path, string key, bool isSuperUser = false)
		{
			return loadAndDecodeLicense(PROCKI.addFolderSeparator(path) + licencjaKEY(isSuperUser), key);
		}
		/// <summary>
		/// Wrzuca lic z podanej ścieżki
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string loadPATHLicense(string path, bool isSuperUser = false)
		{
			return loadLicense(PROCKI.addFolderSeparator(path) + licencjaKEY(isSuperUser));
		}

		/// <summary>
		/// Dekoduje licencję do postaci XML
		/// </summary>
		/// <param name="codedXML"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string decodeXML(string codedXML, string key)
		{
			try
			{
				// Line breaks are removed before decryption so a wrapped file decodes like a
				// single-line one.
				string preparedXML = codedXML.Replace("\r\n", "");

				return INI_FILES.DecryptData(preparedXML, key);
			}
			catch (Exception e) { Log.AddException(e); }

			return "";
		}

		/// <summary>
		/// Wczytuje licencje z XML, przy bledzie zeruje licencje
		/// </summary>
		public static bool checkLicense(string XML)
		{
			try
			{
				LICENCJA_DLA = (licencja)ADMIN.PROCKI.XmlToObject(typeof(licencja), XML);
				return true;
			}
			catch (Exception e) { Log.AddException(e); LICENCJA_DLA = new licencja(); }
			return false;
		}

		/// <summary>
		/// Pobiera status rejestracj
		/// </summary>
		/// <returns></returns>
		public static STATUS checkCurrentStat()
		{
			try
			{
				// With no license, an empty name or UID, or a mismatch with this program, the
				// status is DEMO when demo is allowed and otherwise unregistered.
				if (LICENCJA_DLA == null) return ALLOW_DEMO ? STATUS.DEMO : STATUS.NIEZAREJESTROWANY;
				if (string.IsNullOrEmpty(LICENCJA_DLA.program_nazwa) || string.IsNullOrEmpty(LICENCJA_DLA.program_uid)) return ALLOW_DEMO ? STATUS.DEMO : STATUS.NIEZAREJESTROWANY;
				if (!LICENCJA_DLA.program_uid.Equals(LIC_PROGRAM_UID) || !LICENCJA_DLA.program_nazwa.Equals(LIC_PROGRAM_NAME)) return ALLOW_DEMO ? STATUS.DEMO : STATUS.NIEZAREJESTROWANY;

				// Compares dates only, so the license stays valid through the whole expiry day.
				if (DateTime.Now.Date <= LICENCJA_DLA.superKeyTimeOut.Date) return STATUS.ZAREJESTROWANY;
				return STATUS.PO_TERMINIE;
			}
			catch (Exception e) { Log.AddException(e); }
			// Any exception counts as unregistered, which makes exitifNotRegister close the
			// program.
			return STATUS.NIEZAREJESTROWANY;
		}

		

		
		/// <summary>
		/// Jak nie ma licki to wyjscie z programu
		/// </summary>
		public static void exitifNotRegister()
		{
			// Demo and expired states do not exit; only unregistered does, after INIT.UNLOAD runs.
			if (checkCurrentStat() == STATUS.NIEZAREJESTROWANY)
			{
				INIT.UNLOAD();
				Environment.Exit(0);
			}
		}
	}
}
