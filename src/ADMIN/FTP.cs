/*
 * Runs single FTP operations through FtpWebRequest: download, upload, delete, rename, make
 * directories, listings, size and timestamp. Each operation calls doConnect to build and configure
 * a request for hostName plus the path, sets the Method, reads or writes ftpStream, then calls
 * doDisconnect, which closes the stream and response and drops the request. The request, response
 * and stream are instance fields shared by every operation, so calls on one instance must not
 * overlap. Failures are caught and passed to LogException, which keeps the message in lastError,
 * and the caller sees false, null, an empty string or {""}.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace ADMIN
{
	public class FTP : IDisposable
	{
		//member variables
		public string ServerName;
		/// <summary>
		/// Kept as text; hostName leaves the port out of the URI only when this is exactly "21".
		/// </summary>
		public string Port;
		public string UserName;
		/// <summary>
		/// Sent only when AnnonymousLogin is false; otherwise doConnect uses fixed anonymous
		/// credentials.
		/// </summary>
		public string Pass;

		//added
		public FtpWebRequest ftpRequest = null;
		/// <summary>
		/// These three fields hold the request in flight. doDisconnect is the one place that closes
		/// them and sets them back to null.
		/// </summary>
		public FtpWebResponse ftpResponse = null;
		Stream ftpStream = null;
		/// <summary>
		/// Chunk size for every copy loop below; a 5000-byte file moves as 2048, 2048 and 904
		/// bytes, then a read of 0 ends the loop.
		/// </summary>
		private int bufferSize = 2048;
		//optional
		public bool AnnonymousLogin = true;
		public bool PassiveMode = true;
		public bool BinaryMode = true;
		public bool KeepAlive = true;

		//public
		public FTP()
		{
		}
		public FTP(string serverName, string port, string userName, string pass, bool annonymousLogin, bool passiveMode, bool binaryMode, bool keepAlive)
		{
			this.setParameters(serverName, port, userName, pass, annonymousLogin, passiveMode, binaryMode, keepAlive);
		}

		//destructor
		~FTP()
		{
			// The finalizer goes through the public Dispose, so doDisconnect runs on this path as
			// well.
			if (!this.disposed)
				Dispose();
		}

		private bool disposed;
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposed flag is set even when disposing is false, so a second call does nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					this.doDisconnect();
				}
			}
			this.disposed = true;
		}

		public string hostName
		{
			get
			{
				if (Port == "21")
					return PROCKI.addSlash(ServerName);
				else
					return PROCKI.addSlash(ServerName + ":" + Port);
			}
		}

		public bool doConnect(string path)
		{
			try
			{
				// Creating the request sends nothing to the server. Contact happens later, in
				// GetResponse or GetRequestStream. A malformed URI throws here, is logged, and
				// makes doConnect return false.
				ftpRequest = (FtpWebRequest)WebRequest.Create(hostName + PROCKI.removeBeginBackslashesAndSlashes(path));
				if (!AnnonymousLogin)
					ftpRequest.Credentials = new NetworkCredential(UserName, Pass);
				else
					ftpRequest.Credentials = new NetworkCredential("anonymous", "anonymous@dot.com");

				ftpRequest.UseBinary = BinaryMode;
				ftpRequest.UsePassive = PassiveMode;
				// With KeepAlive true the control connection may stay open after doDisconnect, so
				// later requests to the same host can reuse it.
				ftpRequest.KeepAlive = KeepAlive;

				return true;
			}
			catch (Exception ex)
			{
				LogException(ex);
			}
			return false;
		}

        public string lastError = "";
        /// <summary>
        /// lastError is only overwritten here. It is cleared only in DirectoryExists, so in other
        /// code it may hold the message from an earlier call.
        /// </summary>
        void LogException(Exception ex)
        {
            Log.AddException(ex);
            this.lastError = ex.Message;
        }

        /// <summary>
        /// The stream is closed before the response. Each close has its own catch, so a failed
        /// close still nulls the field and the rest of the teardown goes on. A call when all fields
        /// are already null does nothing and returns true.
        /// </summary>
        public bool doDisconnect()
		{
			try
			{
				//disconect response
				if (ftpStream != null)
				{
                    try
                    {
                        // For uploads this closes the request stream, and that ends the data
                        // transfer. No response is read afterwards.
                        ftpStream.Close();
                        ftpStream.Dispose();
                        ftpStream = null;
                    }
                    catch
                    {
                        ftpStream = null;
                    }
				}
				//response
				if (ftpResponse != null)
				{
                    try
                    {
                        ftpResponse.Close();
                        ftpResponse = null;
                    }
                    catch
                    {
                        ftpResponse = null;
                    }
				}
				//request
				if (ftpRequest != null)
					ftpRequest = null;
				return true;
			}
			catch (Exception ex)
			{
				LogException(ex);
			}
			return false;
		}

		/// <summary>
		/// FileMode.Create replaces an existing local file. A failed copy can leave a partial file
		/// on disk, because the method returns false without removing it.
		/// </summary>
		public bool downloadFileToDisc(string remoteFile, string localFile)
		{
			bool successed = true;

			if (doConnect(remoteFile))
			{

				try {
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
					ftpStream = ftpResponse.GetResponseStream();

					FileStream fileStream = new FileStream(localFile, FileMode.Create);

					//prepare for 
					byte[] bytes = new byte[bufferSize];
					
					//read first
					int length = 0;
					try
					{
						length = ftpStream.Read(bytes, 0, this.bufferSize);
						while (length > 0)
						{
							//process buffer
							fileStream.Write(bytes, 0, length);

							//and read again
							length = ftpStream.Read(bytes, 0, this.bufferSize);
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
						successed = false;
					}
					// Sits after the inner catch, so the local file is also closed when a read or
					// write fails part way.
					fileStream.Close();
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}

				//disconnect
				doDisconnect();
				return successed;
			}
			return false;
		}

		//or 
		public Stream downloadFileToStream(string remoteFile)
		{
			bool successed = true;

			if (doConnect(remoteFile))
			{

				try {
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
					ftpStream = ftpResponse.GetResponseStream();

					// The caller owns the returned MemoryStream. The whole file is held in memory.
					Stream result = new MemoryStream();

					//prepare for 
					byte[] bytes = new byte[bufferSize];
					
					//read first
					int length = ftpStream.Read(bytes, 0, this.bufferSize);
					try
					{
						while (length > 0)
						{
							//process buffer
							result.Write(bytes, 0, length);

							//and read again
							length = ftpStream.Read(bytes, 0, this.bufferSize);
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
						successed = false;
					}

                    // On success the response is disconnected and the MemoryStream is returned
                    // rewound to its start.
                    result.Position = 0;
                    // On failure control falls through to the disconnect below and null is
                    // returned, so partly read data is dropped.
                    if (successed)
                    {
                        doDisconnect();
					    return result;
                    }
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}

				//disconnect
				doDisconnect();
				return null;
			}
			return null;
	
		}

		/// <summary>
		/// The result grows by one chunk per read. Example: chunks of 2048 and 904 bytes. The first
		/// chunk allocates 2048 and copies into 0..2047. The second sets next_length to 2048,
		/// resizes to 2952 and copies into 2048..2951. An empty remote file leaves result null, so
		/// null comes back even on success.
		/// </summary>
		public byte[] downloadFileToArray(string remoteFile)
		{
			bool successed = true;

			if (doConnect(remoteFile))
			{

				try {
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
					ftpStream = ftpResponse.GetResponseStream();

					//prepare for 
					byte[] bytes = new byte[bufferSize];
					int length = 0;
					byte[] result = null;

					//read first
					length = ftpStream.Read(bytes, 0, this.bufferSize);
					int next_length = 0;

					try
					{
						while (length > 0)
						{
							//process buffer
							if (result == null)
							{
								result = new byte[length];
							}
							else
							{
								next_length = result.Length;
								Array.Resize(ref result, result.Length + length);
							}

							for (int ix = next_length; ix < next_length + length; ix++)
							{
								result[ix] = bytes[ix - next_length];
							}

							//and read again
							length = ftpStream.Read(bytes, 0, this.bufferSize);
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
						successed = false;
					}

					// As in downloadFileToStream, the response is disconnected before returning.
					if (successed)
					{
						doDisconnect();
						return result;
					}
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}

				//disconnect
				doDisconnect();
				return null;
			}
			return null;
		}


		/// <summary>
		/// Tests existence by starting a download and reading up to two bytes. The answer is true
		/// when neither GetResponse nor Read throws. A missing file, a refused login or an
		/// unreachable host all give false, and each is logged.
		/// </summary>
		public bool FileExists(string remoteFile)
		{
			bool ret = false;
			if (doConnect(remoteFile))
			{
				try {
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
					ftpStream = ftpResponse.GetResponseStream();

					//prepare for 
					byte[] bytes = new byte[2];
					
					//read first
					ftpStream.Read(bytes, 0, 2);
					ret = true;
				}
				catch (Exception ex)
				{
					LogException(ex);
					ret = false;
				}

				//disconnect
				doDisconnect();
			}
			return ret;
		}

		/// <summary>
		/// FileMode.Open requires that the local file exists; if it does not, the outer catch
		/// returns false before any data is sent.
		/// </summary>
		public bool uploadFileFromDisc(string remoteFile, string localFile)
		{
			bool successed = true;

			if (doConnect(remoteFile))
			{
				try {
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
					ftpStream = ftpRequest.GetRequestStream();
					FileStream fileStream = new FileStream(localFile, FileMode.Open);

					//prepare for reading
					byte[] bytes = new Byte[bufferSize];

					//first read
					int length = fileStream.Read(bytes, 0, this.bufferSize);

					try
					{
						while (length != 0)
						{
							//process buffer
							ftpStream.Write(bytes, 0, length);

							//and read again
							length = fileStream.Read(bytes, 0, this.bufferSize);
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
						successed = false;
					}
					fileStream.Close();
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}
				// Closing the request stream inside doDisconnect finishes the upload. The return
				// value reflects only exceptions thrown while opening and writing the stream.
				doDisconnect();
				return successed;
			}
			return false;
		}

		//or 
		public bool uploadFileFromStream(string remoteFile, Stream stream)
		{
			bool successed = true;

			if (doConnect(remoteFile))
			{
				try {
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
					ftpStream = ftpRequest.GetRequestStream();
					// The stream must be seekable. The whole stream is sent from its start,
					// whatever its position was, and it is left open for the caller.
					stream.Position = 0;

					//prepare for reading
					byte[] bytes = new Byte[bufferSize];

					//first read
					int length = stream.Read(bytes, 0, this.bufferSize);

					try
					{
						while (length != 0)
						{
							//process buffer
							ftpStream.Write(bytes, 0, length);

							//and read again
							length = stream.Read(bytes, 0, this.bufferSize);
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
						successed = false;
					}
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}
				doDisconnect();
				return successed;
			}
			return false;
		}
	
		//or
		public bool uploadFileFromArray(string remoteFile, byte[] data)
		{
			bool successed = true;

			if (doConnect(remoteFile))
			{
				try
				{
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;

					ftpStream = ftpRequest.GetRequestStream();
					// A null array throws here; the exception is logged and the method returns
					// false.
					ftpStream.Write(data, 0, data.Length);
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}

				doDisconnect();
				return successed;
			}
			return false;
		}

		/// <summary>
		/// GetResponse throws WebException on an error reply from the server, so success means the
		/// server accepted the delete.
		/// </summary>
		public bool deleteFile(string deleteFile)
		{
			bool successed = true;

			if (doConnect(deleteFile))
			{
				try {
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}
				doDisconnect();
				return successed;
			}
			return false;
		}

		public bool deleteDirectory(string deleteFile)
		{
			bool successed = true;

			if (doConnect(deleteFile))
			{
				try {
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.RemoveDirectory;
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}
				doDisconnect();
				return successed;
			}
			return false;
		}

		public bool rename(string currentFileNameAndPath, string newFileName)
		{
			bool successed = true;

			if (doConnect(currentFileNameAndPath))
			{
				try
				{
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.Rename;
					// newFileName is sent as given; it is not passed through PROCKI or hostName.
					ftpRequest.RenameTo = newFileName;
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}
				doDisconnect();
				return successed;
			}
			return false;
		}

		/// <summary>
		/// The inner catch swallows every MakeDirectory error, and doDisconnect catches its own
		/// errors. So this returns true whenever doConnect succeeds, whether or not the directory
		/// was created.
		/// </summary>
		public bool createDirectory(string newDirectory)
		{
			bool successed = true;

			if (doConnect(newDirectory))
			{
				try
				{
					try
					{
						//setup request
						ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
						ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
					}
					catch
					{
					}
					doDisconnect();
				}
				catch (Exception ex)
				{
					LogException(ex);
					successed = false;
				}
				return successed;
			}
			else
				return false;
		}

		/// <summary>
		/// A listing that fails after connecting goes through LogException and sets lastError,
		/// which gives false. An empty directory makes Split throw inside the silent catch in
		/// directoryListSimple, so lastError stays empty and the result is true.
		/// </summary>
		public bool DirectoryExists(string directory)
		{
			lastError = "";
			string[] arr = directoryListSimple(directory);
			if (arr == null || lastError != "" )
				return false;
			else
				return true;
		}

		/// <summary>
		/// Example: "/a/b/c" sends MakeDirectory for "/a", then "/a/b", then "/a/b/c". Errors for
		/// levels that already exist are swallowed, and the final DirectoryExists check decides the
		/// result.
		/// </summary>
		public bool createAllSubDirs (string newDirectory)
		{
			bool successed=true;
			try {
				if (DirectoryExists(newDirectory))
					return true;
			
				string[] arr = newDirectory.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				if (arr != null && arr.Length > 0)
				{
					for (int i=0; i<arr.Length; i++)
					{
						string cmd = "";
						for (int j=0; j<=i; j++)
							cmd += "/" + arr[j];
						// The result of doConnect is not checked. If it fails, ftpRequest is null,
						// and the NullReferenceException on the next line lands in the silent
						// catch.
						this.doConnect(cmd);
						try
						{
							//setup request
							ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
							ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
						}
						catch
						{
						}
						this.doDisconnect();
					}
				}
			} 
			catch (Exception ex)
			{
				LogException(ex);
				successed=false;
			}
			if (successed)
				return DirectoryExists(newDirectory);
			else
				return false;
		
		}

		/// <summary>
		/// Returns LastModified formatted by DateTime.ToString with the current culture, and an
		/// empty string when the request fails. The stream and response are closed here, and
		/// doDisconnect then clears the fields.
		/// </summary>
		public string getFileCreatedDateTime(string fileName)
		{
			if (doConnect(fileName))
			{
				try
				{
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
					ftpStream = ftpResponse.GetResponseStream();
					StreamReader sr = new StreamReader(ftpStream);
					String datetime = null;

					try
					{
						datetime = ftpResponse.LastModified.ToString();
					}
					catch (Exception ex)
					{
						LogException(ex);
					}

					sr.Close();
					ftpStream.Close();
					ftpResponse.Close();
					ftpRequest = null;
					this.doDisconnect();

					return datetime;
				}
				catch (Exception ex)
				{
					LogException(ex);
				}
				this.doDisconnect();
			}
			return "";
		}

		/// <summary>
		/// Returns ContentLength as text, for example "5000", or an empty string when the request
		/// fails.
		/// </summary>
		public string getFileSize(string fileName)
		{
			if (doConnect(fileName))
			{
				try
				{
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;
					
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
					ftpStream = ftpResponse.GetResponseStream();
					StreamReader sr = new StreamReader(ftpStream);
					String fileSize = ftpResponse.ContentLength.ToString();

					try
					{
						// The size comes in the SIZE reply (ContentLength); the data stream is
						// empty, so this loop reads nothing.
						while (sr.Peek() != -1)
						{
							fileSize = sr.ReadToEnd();
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
					}

					sr.Close();
					this.doDisconnect();

					return fileSize;
				}
				catch (Exception ex)
				{
					LogException(ex);
				}
				this.doDisconnect();
			}
			return "";
		}

		//NLST - List of file names
		public string[] directoryListSimple(string directory)
		{
			// NLST gives one name per line. A failure before reading, including a failed
			// doConnect, returns {""}.
			if (doConnect(directory))
			{
				try
				{
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
					
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
					ftpStream = ftpResponse.GetResponseStream();
					StreamReader sr = new StreamReader(ftpStream);
					String Names = null;

					try
					{
						while (sr.Peek() != -1)
						{
							// Lines are joined with "|" and split again without empty entries. No
							// lines leaves Names null, Split throws, and the fallback {""} is returned.
							Names = Names + sr.ReadLine() + "|";
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
					}

					sr.Close();
					this.doDisconnect();
					try
					{
						string[] fileNames = Names.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						return fileNames;
					}
					catch (Exception) { }
				}
				catch (Exception ex)
				{
					LogException(ex);
				}
				this.doDisconnect();
			}
			return new string[] { "" };
		}



		//LIST - Lists all line by line with file
		public string[] directoryListDetailed(string directory)
		{
			// LIST lines come back raw in the server's own format. Unlike directoryListSimple, an
			// empty listing here logs the Split exception and so sets lastError.
			if (doConnect(directory))
			{
				try
				{
					//setup request
					ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
					
					ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
					ftpStream = ftpResponse.GetResponseStream();
					StreamReader sr = new StreamReader(ftpStream);
					String Names = null;

					try
					{
						while (sr.Peek() != -1)
						{
							Names = Names + sr.ReadLine() + "|";
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
					}

					sr.Close();
					this.doDisconnect();
					try
					{
						string[] fileNames = Names.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						return fileNames;
					}
					catch (Exception ex)
					{
						LogException(ex);
					}
				}
				catch (Exception ex)
				{
					LogException(ex);
				}
				this.doDisconnect();
			}
			return new string[] { "" };
		}


		internal void setParameters(string serverName, string port, string userName, string pass, bool annonymousLogin, bool passiveMode, bool binaryMode, bool keepAlive)
		{
			this.ServerName = serverName;
			if (!serverName.ToLower().StartsWith("ftp://"))
				this.ServerName = "ftp://" + serverName;
			this.Port = port;
			this.UserName = userName;
			this.Pass = pass;
		
			this.AnnonymousLogin = annonymousLogin;
			this.PassiveMode = passiveMode;
			this.BinaryMode = binaryMode;
			this.KeepAlive = keepAlive;

		}
	}
}
