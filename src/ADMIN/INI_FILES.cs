/*
 * Keeps an INI-style text file in memory as an ArrayList of lines, optionally stored on disk as
 * Base64 text encrypted with a key derived from a password. ReadIni loads the file, decrypting it
 * if needed, splitting it into lines and dropping blank ones. Lookups scan the lines, matching
 * section headers and keys without regard to case, and a key search stops at the next header.
 * WriteValue, RemoveValue, the rename methods and the clone methods edit the list in place;
 * nothing reaches disk until WriteIni serializes the lines again, putting a blank line before
 * section headers.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Drawing;

namespace ADMIN
{
	/// <summary>
	/// Dispose only clears and releases the line list; the disposed flag makes repeated calls do
	/// nothing.
	/// </summary>
	public class INI_FILES:IDisposable
	{
		private bool disposed = false;

		public string FileName;
		private bool _opened = false;
		public ArrayList file = null;
		/// <summary>
		/// Defaults to encrypted, and the parameterless constructor keeps that.
		/// </summary>
		public bool IsEncrypted = true;
		/// <summary>
		/// When decryption fails, ReadIni reads the file again as plain text instead of failing.
		/// </summary>
		public bool AllowToNotEncrypted=false;

		public INI_FILES()
		{
			InitList();
		}

		/// <summary>
		/// The flags are set before ReadIni because ReadIni consults them; a failed read leaves an
		/// empty list and opened false.
		/// </summary>
		public INI_FILES(string filename, bool _IsEncrypted, bool _AllowToNotEncrypted)
		{
			IsEncrypted = _IsEncrypted;
			AllowToNotEncrypted = _AllowToNotEncrypted;

			InitList();
			ReadIni(filename);
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	 
		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Dispose managed resources.
					if (file != null)
					{
						file.Clear();
						file = null;
					}
					GC.Collect();
				}
			}
			disposed = true;
		}

		/// <summary>
		/// True only after ReadIni has loaded a file.
		/// </summary>
		public bool opened { get { return _opened; } }


		private void InitList()
		{
			if (file == null) file = new ArrayList();
		}

		
 
		/// <summary>
		/// UTF-8 bytes are encrypted with ISO10126 padding and returned as Base64;
		/// DecryptData(string, string) reverses exactly these steps with the same padding.
		/// </summary>
		public static string EncryptData(string data, string password)
		{
			if (data == null) throw new ArgumentNullException("data");
			if (password == null) throw new ArgumentNullException("password");
 
			byte[] encData = EncryptData(Encoding.UTF8.GetBytes(data), password, PaddingMode.ISO10126);
			return Convert.ToBase64String(encData);
		}
 
		public static string DecryptData(string data, string password)
		{
			// (1) chk args....

			if (data == null) throw new ArgumentNullException("data");
			if (password == null) throw new ArgumentNullException("password");
 
 
			// (2) convert base64 string into a byte array and decrypt it
 
			byte[] encData = Convert.FromBase64String(data);
			byte[] decData = DecryptData(encData, password, PaddingMode.ISO10126);
 
			// (3) convert byte array into a string....
			return Encoding.UTF8.GetString(decData);
		}
 
		/// <summary>
		/// Key and IV each take 16 bytes from a derivation of the password with a fixed salt, so
		/// the same password yields the same key and IV on every call and files written earlier can
		/// be read back. Empty data is rejected with ArgumentNullException.
		/// </summary>
		public static byte[] EncryptData(byte[] data, string password, PaddingMode paddingMode)
		{
			if (data == null || data.Length == 0) throw new ArgumentNullException("data");
			if (password == null) throw new ArgumentNullException("password");
 
			PasswordDeriveBytes password_derived_bytes = new PasswordDeriveBytes(password, Encoding.UTF8.GetBytes("Salt"));
			RijndaelManaged rm_alg = new RijndaelManaged();
			rm_alg.Padding = paddingMode; // you must be sure enDeCrypt padding modes are the same....
		 
			// create a encryptor and a stream and....
			// pass the data (original plain text) via the stream so that it is encrypted "on the way"
			// through....


			ICryptoTransform transform = rm_alg.CreateEncryptor(password_derived_bytes.GetBytes(16), password_derived_bytes.GetBytes(16));//(rgbKey, rgbIV);
			using (MemoryStream outStream = new MemoryStream())
			using (CryptoStream encStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write))
			{
				encStream.Write(data, 0, data.Length);
				// FlushFinalBlock writes the padded last block before the buffer is copied out.
				encStream.FlushFinalBlock();
				return outStream.ToArray();
			}
		}
 
		/// <summary>
		/// The output buffer is sized to the ciphertext length, since decrypted data with padding
		/// removed is never longer. The result is trimmed to the count the Read call returned.
		/// </summary>
		public static byte[] DecryptData(byte[] data, string password, PaddingMode paddingMode)
		{
			if (data == null || data.Length == 0) throw new ArgumentNullException("data");
			if (password == null) throw new ArgumentNullException("password");
 
			PasswordDeriveBytes password_derived_bytes = new PasswordDeriveBytes(password, Encoding.UTF8.GetBytes("Salt"));
			RijndaelManaged rm_alg= new RijndaelManaged();
			rm_alg.Padding = paddingMode; // you must be sure enDeCrypt padding modes are the same....
		 
			// create a decryptor and a stream and
			// pass the data through the stream so that it is decrypted when
			// read back....

			ICryptoTransform transform = rm_alg.CreateDecryptor(password_derived_bytes.GetBytes(16), password_derived_bytes.GetBytes(16));//(rgbKey, rgbIV);
			using (MemoryStream inStream = new MemoryStream(data))
			using (CryptoStream decStream = new CryptoStream(inStream, transform, CryptoStreamMode.Read))
			{
				byte[] newData = new byte[data.Length];	// 'newData' is bigger than it needs to be....
				int newDataLen = decStream.Read(newData, 0, newData.Length);

				if (newDataLen < newData.Length)
				{
					byte[] returnData = new byte[newDataLen];
					Buffer.BlockCopy(newData, 0, returnData, 0, newDataLen);

					// return the properly dimensioned array that is
					// the decrypted data....

					return returnData;
				} 
				else
				{
					// assume it was newData that was returned....
					return newData;
				}
			}
		}


		private void Append(string wiersz)
		{
			InitList();
			file.Add(wiersz);
		}

		private void Insert(int index, string wiersz)
		{
			InitList();
			file.Insert(index, wiersz);
		}

		/// <summary>
		/// Resets opened and FileName first, creates the directory if it is missing, and returns
		/// false without touching the list when the file does not exist. Any exception also gives
		/// false.
		/// </summary>
		public bool ReadIni(string filename)
		{
			bool Return = false;

			_opened = false;
			FileName = null;

			try
			{
				string path = Path.GetDirectoryName(Path.GetFullPath(filename));

				if (Directory.Exists(path)==false)
					Directory.CreateDirectory(path);

				if (Directory.Exists(path)==true)
				{
					if (File.Exists(filename)==true)	// plik istnieje
					{
						string fileread = File.ReadAllText(filename);


						try
						{
							if (IsEncrypted == true)
							{
								fileread = DecryptData(fileread, "<CONFIG_ENCRYPTION_PASSWORD>");
							}
						}
						catch
						{
							// Decryption failed: either read the raw text when plain files are
							// allowed, or give up, leaving opened false.
							if (AllowToNotEncrypted == true)
								fileread = File.ReadAllText(filename);
							else
								return false;
						}


						// For example "a=1\r\n\r\n[S]\r\n" becomes the lines "a=1" and "[S]";
						// lines that are empty after removing leading spaces are also skipped.
						string[] table = fileread.Replace("\r", "").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

						InitList();
						file.Clear();
						foreach (string wiersz in table)
						{
							if (PROCKI.removeBeginSpaces(wiersz) != "")
								Append(wiersz);
						}

						FileName = filename;
						_opened = true;
						Return = true;
					}
				}
			}
			catch
			{
				_opened = false;
				FileName = null;
				Return = false;
			}

			return Return;
		}

		/// <summary>
		/// For the lines "a=1", "[S]", "b=2" the text is "a=1\r\n\r\n[S]\r\nb=2\r\n"; no blank line
		/// is added before a header at index 0 or one already preceded by a blank line. The
		/// existing file is deleted before writing, and any exception, including a null list,
		/// returns false.
		/// </summary>
		public bool	WriteIni(string filename)
		{
			bool Return = false;
			
			try
			{
				string tekst;

				string writeData = "";

				for (int i = 0; i < file.Count; i++)
				{
					tekst = file[i].ToString();
					if ((isSection(tekst) == true) && (i > 0) && (PROCKI.removeBeginSpaces(file[i - 1].ToString()) != "")) 
						writeData += "\r\n";

					writeData += tekst + "\r\n";
				}

				if (IsEncrypted == true)
				{
					writeData = EncryptData(writeData, "<CONFIG_ENCRYPTION_PASSWORD>");
				}


				if (File.Exists(filename)==true)	// plik istnieje
					File.Delete(filename);				// usuwanie pliku

				File.WriteAllText(filename, writeData);

				Return = true;

			}
			catch
			{
				Return = false;
			}
			return Return;
		}

		/// <summary>
		/// Returns the lowercased text before the first '=' after leading spaces are removed, with
		/// no trimming before the '=', so "Key =v" gives "key " and "=v" gives "".
		/// </summary>
		private string getKeyString(string wiersz)
		{
			string wiersz1=PROCKI.removeBeginSpaces(wiersz).ToLower();
			if (wiersz1.IndexOf('=') > 0)
				return wiersz1.Substring(0, wiersz1.IndexOf('=')).ToLower();
			else
				return "";
		}

		/// <summary>
		/// Everything after the first '=' is kept as is, with its case and spaces; a line with no
		/// '=' or starting with '=' gives "".
		/// </summary>
		private string getValueString(string wiersz)
		{
			if (wiersz.IndexOf('=') > 0)
				return wiersz.Substring(wiersz.IndexOf('=') + 1, wiersz.Length - (wiersz.IndexOf('=') + 1));			
			else
				return "";
		}

		/// <summary>
		/// A header is any line whose trimmed text starts with '[' and ends with ']'.
		/// </summary>
		private bool isSection(string Section)
		{
			string A = PROCKI.removeBeginSpaces(PROCKI.removeEndSpaces(Section));
			if (A.Length > 0)
			{
				if ((A[0] == '[') && (A[A.Length - 1] == ']'))
					return true;
			}
			return false;
		}
                   
		/// <summary>
		/// "S" becomes "[S]" and "[S" becomes "[S]"; an empty name stays empty.
		/// </summary>
		private string addKlamerki(string Section)
		{
			if ((Section.Length > 0) && (Section[0] != '['))
				Section = "[" + Section;
			if ((Section.Length > 0) && (Section[Section.Length - 1] != ']'))
				Section += "]";
			return Section;
		}


		/// <summary>
		/// The loop runs backwards and overwrites the result, so the lowest index, the first header
		/// in the file, wins. The comparison is with the whole lowercased line, so a header stored
		/// with surrounding spaces does not match.
		/// </summary>
		public int getSectionLine(string Section)
		{
			if (file == null) return -1;
			int SectionLine = -1;

			if ((Section != null) && (Section != ""))
			{
				Section = addKlamerki(PROCKI.removeBeginSpaces(PROCKI.removeEndSpaces(Section)).ToLower());
				for (int i = file.Count - 1; i > -1; i--)
				{
					if (file[i].ToString().ToLower() == Section) SectionLine = i;
				}
			}
			return SectionLine;
		}


		/// <summary>
		/// The first pass needs a header containing both the section fragment and the machine name;
		/// if none is found, a second pass accepts any header containing the fragment. In both
		/// passes the first such header in the file wins.
		/// </summary>
		public int getSectionLineByFragment(string Section, string machineName)
		{
			if (file == null) return -1;
			int SectionLine = -1;

			if ((Section != null) && (Section != ""))
			{
				if (string.IsNullOrEmpty(machineName) == false)
				{
					machineName = machineName.ToLower();
					Section = PROCKI.removeBeginSpaces(PROCKI.removeEndSpaces(Section)).ToLower();
					for (int i = file.Count - 1; i > -1; i--)
					{
						string ln = file[i].ToString().ToLower();
						if (isSection(ln) == true)
						{
							if (ln.IndexOf(Section) > -1)
							{
								if (ln.IndexOf(machineName) > -1)
									SectionLine = i;
							}
						}
					}
				}

				if (SectionLine == -1)
				{
					for (int i = file.Count - 1; i > -1; i--)
					{
						string ln = file[i].ToString().ToLower();
						if (isSection(ln) == true)
						{
							if (ln.IndexOf(Section) > -1)
								SectionLine = i;
						}
					}
				}
			}
			return SectionLine;
		}

		/// <summary>
		/// Any exception during the lookup is treated as a missing key.
		/// </summary>
		public bool isKeyExists(string Section, string Key)
		{
		  try
		  {
				if (file != null) return (getLine(Section, Key) > -1);
		  }
		  catch
		  {}
		  return false;
		}

		private int getLine(string Section,string Key)
		{
			if (file.Count > 0)
			{
				int SectionLine = getSectionLine(Section);
				for (int i = SectionLine + 1; i < file.Count; i++)
				{
					if (isSection(file[i].ToString()) == true) return -1;

					if (getKeyString(file[i].ToString().ToLower()) == Key.ToLower())
						return i;
				}
			}
			return -1;
		}

		private int getLine(int SectionLine, string Key)
		{
			if ((file != null) && (file.Count > 0))
			{
				for (int i = SectionLine + 1; i < file.Count; i++)
				{
					if (isSection(file[i].ToString()) == true) return -1;
					if (Key.ToLower() == getKeyString(file[i].ToString()).ToLower())
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Color becomes "A;R;G;B", so opaque red is "255;255;0;0"; Font goes through
		/// FontConverter, DateTime uses "yyyy-MM-dd HH:mm:ss", and other values use ToString. A
		/// leading '\0' or any exception gives "".
		/// </summary>
		private string Convert_To_String(object obj)
		{
			try
			{
				if (obj == null) return "";
				string result=obj.ToString();
				if (obj is System.Drawing.Color)
				{
					System.Drawing.Color clr = (Color)obj;
					result = clr.A.ToString() + ";" + clr.R.ToString() + ";" + clr.G.ToString() + ";" + clr.B.ToString();
				}
				else if (obj is System.Drawing.Font)
				{
					Font fn = (Font)obj;
					FontConverter fc = new FontConverter();
					result = fc.ConvertToString(fn);
				}
				else if ((obj is DateTime?) || (obj is DateTime)) 
				{
					if (obj == null)
						result = "";
					else
						result = ((DateTime)obj).ToString("yyyy-MM-dd HH:mm:ss");
				}

				if ((result.Length > 0) && (result[0]=='\0')) result="";
				return result;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Returns the index of the last line before the next section header, or the last index of
		/// the list when the section is the last one; WriteValue inserts new keys after this line.
		/// </summary>
		public int findEndOfSection(int SectionLine)
		{
			for (int i = SectionLine + 1; i < file.Count; i++)
			{
				if (isSection(file[i].ToString()) == true)
				{
					int j = i;
					while ((PROCKI.removeBeginSpaces(file[j].ToString()) == "")&&(j>-1)) 
					{
						j--;
					}

					if (isSection(file[i].ToString()) == false) return j;
					if (j > 0) return j - 1;
					return j;
				}
			}

			return file.Count - 1;
		}

		/// <summary>
		/// A missing section gets its header appended at the end, followed by the key, except that
		/// with an empty section name an existing key before the first header is replaced. An
		/// existing key in a present section is replaced in place, and a new one is inserted at the
		/// end of its section. Keys are written with the caller's casing.
		/// </summary>
		public void WriteValue(string Section, string Key, object val)
		{
			string value = Convert_To_String(val);
			int SectionLine = getSectionLine(Section);

			if (SectionLine < 0)
			{
				if (!string.IsNullOrEmpty(Section))
					Append(addKlamerki(Section));
				int line = getLine(SectionLine, Key);
				if (line > -1 && string.IsNullOrEmpty(Section))
					file[line]=Key+"="+value;
				else
					Append(Key+"="+value);
			}
			else
			{
				int line = getLine(SectionLine, Key);
				if (line > 0)
					file[line] = Key + "=" + value;
				else
				{
					SectionLine = findEndOfSection(SectionLine);
					
					if (SectionLine < file.Count - 1)
						Insert(SectionLine + 1, Key + "=" + value);
					else
						Append(Key + "=" + value);
				}
			}
		}

		/// <summary>
		/// Removes only the first matching line in the section.
		/// </summary>
		public bool RemoveValue(string Section, string Key)
		{
			int line = getLine(Section, Key);
			if (line > -1)
			{
				file.RemoveAt(line);
				return true;
			}
			else return false;
		}

		/// <summary>
		/// A missing key and a key with an empty value both return "".
		/// </summary>
		public string ReadValue(string Section,string Key)
		{
			int line = getLine(Section, Key);
			if (line > -1)
				return getValueString(Convert_To_String(file[line]));
			else
				return "";
		}

		/// <summary>
		/// Keeps the value and rewrites the line with the new key name.
		/// </summary>
		public void RenameKeyName(string Section, string oldKey, string newKey)
		{
			int line = getLine(Section, oldKey);
			if (line > -1)
			{
				file[line] = newKey + "=" + getValueString(Convert_To_String(file[line]));
			}
		}

		/// <summary>
		/// Renames only the first matching header; the brackets are added if the new name lacks
		/// them.
		/// </summary>
		public void RenameSectionName(string section, string newSection)
		{
			int line = getSectionLine(section);
			if (line > -1)
			{
				file[line] = addKlamerki(newSection);
			}
		}

		/// <summary>
		/// The return value is the section name to use: newSection when it already exists or the
		/// copy was made, oldSection when the source is missing or both names differ only by case.
		/// Lines between the source header and the next header are appended as a new section at the
		/// end of the file, and an empty source section appends nothing while still returning
		/// newSection.
		/// </summary>
		public string CloneSection(string oldSection, string newSection)
		{
			if (oldSection.ToLower() == newSection.ToLower()) return oldSection;
			if (getSectionLine(newSection) > -1) return newSection;

			int SectionLine = getSectionLine(oldSection);
			if (SectionLine > -1)
			{
				int EndLine = -1;
				for (int i = SectionLine+1; i < file.Count; i++)
				{
					if (isSection(file[i].ToString()) == true)
					{
						break;
					}
					EndLine=i;
				}
				SectionLine++;
				if (SectionLine <= EndLine)
				{
					Append(addKlamerki(newSection));
					for (int i = SectionLine; i <= EndLine; i++)
						Append(file[i].ToString());
				}
				return newSection;
			}
			else return oldSection;
		}

		/// <summary>
		/// Same as CloneSection, but the source is found through getSectionLineByFragment, which
		/// prefers a header that also contains machineName.
		/// </summary>
		public string CloneSectionBySectionFragment(string oldSection, string newSection, string machineName)
		{
			if (oldSection.ToLower() == newSection.ToLower()) return oldSection;
			if (getSectionLine(newSection) > -1) return newSection;

			int SectionLine = getSectionLineByFragment(oldSection, machineName);
			
			if (SectionLine > -1)
			{
				int EndLine = -1;
				for (int i = SectionLine+1; i < file.Count; i++)
				{
					if (isSection(file[i].ToString()) == true)
					{
						break;
					}
					EndLine=i;
				}
				SectionLine++;
				if (SectionLine <= EndLine)
				{
					Append(addKlamerki(newSection));
					for (int i = SectionLine; i <= EndLine; i++)
						Append(file[i].ToString());
				}
				return newSection;
			}
			else return oldSection;
		}

	}
}
