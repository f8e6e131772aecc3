/*
 * Holds process-wide FTP settings in static fields and one shared FTP instance. INIT loads the
 * settings from the Config section "FTP" and pushes them into the shared instance, creating it
 * first if needed. setParameters stores new values, saves them and pushes them into an existing
 * instance. CloseFTP disconnects, disposes and clears that instance. The password is written
 * through PROCKI.encode and read back through PROCKI.decode, so those two must stay paired.
 */
using System;

namespace ADMIN
{
    public class FTP_controller
    {
        /// <summary>
        /// Null until INIT runs. After CloseFTP the next INIT builds a new instance.
        /// </summary>
        static public FTP ftp = null;

        static public string ServerName;
        static public string Port;
        static public string UserName;
        static public string Pass;
        /// <summary>
        /// The current values are the fallbacks passed to ReadBoolValue in loadCFG, so these
        /// initial values apply when nothing else has set them.
        /// </summary>
        static public bool AnnonymousLogin = true;
        static public bool PassiveMode = true;
        static public bool BinaryMode = true;
        static public bool KeepAlive = true;

        const string section = "FTP";

        /// <summary>
        /// If loadCFG throws, the exception is logged and the shared instance is neither created
        /// nor updated.
        /// </summary>
        static public void INIT()
        {
            try
            {
                loadCFG();
                if (ftp == null)
                {
                    ftp = new FTP();
                }
                ftp.setParameters(ServerName, Port, UserName, Pass, AnnonymousLogin, PassiveMode, BinaryMode, KeepAlive);
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
            }
        }

        static public void CloseFTP()
        {
            try
            {
                if (ftp != null)
                {
                    ftp.doDisconnect();
                    ftp.Dispose();
                    ftp = null;
                }
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
            }
        }

        static public void setParameters(string serverName, string port, string userName, string pass, bool annonymousLogin, bool passiveMode, bool binaryMode, bool keepAlive)
        {
            ServerName = serverName;
            Port = port;
            UserName = userName;
            Pass = pass;

            AnnonymousLogin = annonymousLogin;
            PassiveMode = passiveMode;
            BinaryMode = binaryMode;
            KeepAlive = keepAlive;
          
            saveCFG();

            if (ftp != null)
                ftp.setParameters(serverName, port, userName, pass, annonymousLogin, passiveMode, binaryMode, keepAlive);
        }

        static public void saveCFG()
        {
            saveCFG(section);
        }

        /// <summary>
        /// All eight values are written before WriteConfig is called. The section argument lets the
        /// same settings go under another name.
        /// </summary>
        static public void saveCFG(string section)
        {
            string path = Config.machine(section);
            Config.WriteValue(path, "ServerName", ServerName);
            Config.WriteValue(path, "Port", Port);
            Config.WriteValue(path, "UserName", UserName);
            Config.WriteValue(path, "Pass", PROCKI.encode(Pass));
            Config.WriteValue(path, "AnnonymousLogin", AnnonymousLogin);
            Config.WriteValue(path, "PassiveMode", PassiveMode);
            Config.WriteValue(path, "BinaryMode", BinaryMode);
            Config.WriteValue(path, "KeepAlive", KeepAlive);
            Config.WriteConfig();
        }

        static public void loadCFG()
        {
            loadCFG(section);
        }

        static public void loadCFG(string section)
        {
            string path = Config.machine(section);
            ServerName = Config.ReadValue(path, "ServerName");
            if (!ServerName.ToLower().StartsWith("ftp://"))
                ServerName = "ftp://" + ServerName;
            Port = Config.ReadValue(path, "Port");
            UserName = Config.ReadValue(path, "UserName");
            Pass = PROCKI.decode(Config.ReadValue(path, "Pass"));

            AnnonymousLogin = Config.ReadBoolValue(path, "AnnonymousLogin", AnnonymousLogin);
            PassiveMode = Config.ReadBoolValue(path, "PassiveMode", PassiveMode);
            BinaryMode = Config.ReadBoolValue(path, "BinaryMode", BinaryMode);
            KeepAlive = Config.ReadBoolValue(path, "KeepAlive", KeepAlive);
          }
     

    }
}
