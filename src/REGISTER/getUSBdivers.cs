/*
 * Lists USB-attached logical drives and reads serial numbers for a drive letter through WMI
 * queries. getLogicalUsbDisks walks each USB physical disk to its partitions and then to their
 * logical disks, collecting captions such as "E:" and, optionally, volume labels.
 * getSerialNumberFromDriveLetter first maps the letter through Win32_LogicalDiskToPartition to a
 * USB physical disk and takes the serial part of its PNP device ID. Only when that yields nothing
 * does it fall back to the logical disk's volume serial. Failures are logged through
 * Log.AddException and returned as null or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using System.Management;
using ADMIN;

namespace REGISTER
{
    /// <summary>
    /// Klasa narzedziowa do dyskow usb
    /// </summary>
    public class getUSBdivers
    {
        /// <summary>
        /// Zwraca logiczne dyski USB
        /// </summary>
        /// <returns></returns>
        public static string[] getLogicalUsbDisks(bool withLabel)
        {

            // Counts the captions written so far, and is also the length of the trimmed result.
            int i = 0;
            try
            {
                string[] usbDisks;
                ManagementObjectCollection disks = new ManagementObjectSearcher(
                    "SELECT Caption, DeviceID FROM Win32_DiskDrive WHERE InterfaceType='USB'")
                    .Get();

                // Sized by the number of USB physical disks, though one disk can carry several
                // logical drives and another none, so the array may grow below or keep trailing
                // null slots.
                usbDisks = new string[disks.Count];

                foreach (ManagementObject disk in disks)
                    foreach (ManagementObject p in new ManagementObjectSearcher(
                        "ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + disk["DeviceID"] + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition").Get())
                        foreach (ManagementObject q in new ManagementObjectSearcher(
                            "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + p["DeviceID"] + "'} WHERE AssocClass = Win32_LogicalDiskToPartition").Get())
                        {
                            // Grows by one slot when disks contribute more logical drives than the
                            // initial size allows.
                            if (i >= usbDisks.Length) Array.Resize(ref usbDisks, i + 1);
                            usbDisks[i] = q["CAPTION"].ToString();
                            if (withLabel)
                            {
                                // The first character of the caption, such as "E" from "E:", is
                                // the drive letter passed to DriveInfo; a drive that is not
                                // ready, such as an empty card reader, gets an empty label.
                                DriveInfo udisk = new DriveInfo(usbDisks[i][0].ToString());                      
                                usbDisks[i] += " [" + (udisk.IsReady ? udisk.VolumeLabel : "") + "]";
                            }
                            i++;
                        }



                // When there are fewer captions than slots, the non-empty entries are copied into
                // an array of exactly i; for example, two USB disks with only one mounted drive
                // give a one-element result.
                if (i != usbDisks.Length)
                {
                    string[] okDisks = new string[i];

                    int ij = 0;
                    foreach (string xdsk in usbDisks)
                    {
                        if (!string.IsNullOrEmpty(xdsk))
                        {
                            okDisks[ij] = xdsk;
                            ij++;
                        }
                    }
                    return okDisks;
                }
                else return usbDisks;


            }
            catch (Exception e) { Log.AddException(e); return null; }


        }
        /// <summary>
        /// pobiera serial - na jakich dyskach ma tylko sens
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        public static string getVolumeSerial(string drive)
        {
            try
            {
                // Expects a bare letter such as "E", and the colon is added here to form the WMI
                // object path.
                ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + drive + ":\"");
                disk.Get();
                string volumeSerial = disk["VolumeSerialNumber"].ToString();
                disk.Dispose();
                return volumeSerial;
            }
            catch (Exception e) { Log.AddException(e); }

            // Reached only after an exception, which has already been logged.
            return "";
        }

        /// <summary>
        /// Użyc do pobierania serial - bo getVolumeSerial nie zawsze dziala
        /// </summary>
        /// <param name="driveLetter"></param>
        /// <returns></returns>
        public static string getSerialNumberFromDriveLetter(string driveLetter)
        {
            // Turns input such as "e" or "e:" into "E:", the form compared with the logical disk
            // IDs in matchDriveLetterWithSerial.
            string drive = driveLetter.ToUpper();
            if (!drive.Contains(":")) drive += ":";

            string serial = matchDriveLetterWithSerial(drive);
            if (!string.IsNullOrEmpty(serial)) return serial;


            // Falls back to the volume serial of the bare letter.
            return getVolumeSerial(drive.TrimEnd(':'));
        }

        /// <summary>
        /// parsuj dysk
        /// </summary>
        /// <param name="driveLetter"></param>
        /// <returns></returns>
        private static string matchDriveLetterWithSerial(string driveLetter)
        {

            string[] Info;
            string diskIndex;
            string dependentDrive;
            ManagementObjectSearcher searcher =
            new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDiskToPartition");

            foreach (ManagementObject queryObj in searcher.Get())
            {
                Info = null;
                // Dependent holds the quoted logical disk ID, e.g. "E:". Antecedent holds the
                // partition ID, e.g. "Disk #1, Partition #0", whose part before the comma yields
                // disk index "1".
                dependentDrive =
                  getValueInQuotes(queryObj["Dependent"].ToString());
                Info =
                    getValueInQuotes(queryObj["Antecedent"].ToString()).Split(',');
                diskIndex =
                    Info[0].Remove(0, 6).Trim(); // removes "Disk #" and trims

                if (dependentDrive == driveLetter)
                {

                    ManagementObjectSearcher searcherDriveInfoCollection =
                        new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");

                    foreach (ManagementObject diskDrive in searcherDriveInfoCollection.Get())
                    {
                        // The letter matches only if it sits on \\.\PHYSICALDRIVE plus the index
                        // and that drive reports a USB interface; otherwise the search goes on and
                        // ends with an empty string.
                        if ((diskDrive["Name"].ToString() == ("\\\\.\\PHYSICALDRIVE" + diskIndex)) & (diskDrive["InterfaceType"].ToString() == "USB"))
                        {
                            return parseSerialFromDeviceID(diskDrive["PNPDeviceID"].ToString());
                        }
                    }
                } // End of if statement
            } // End of foreach loop
            return "";
        }

        /// <summary>
        /// Takes the last backslash-separated segment of the PNP device ID and keeps the text
        /// before its first '&amp;', e.g. "USBSTOR\DISK&amp;VEN_A\ABC123&amp;0" gives "ABC123".
        /// </summary>
        private static string parseSerialFromDeviceID(string deviceId)
        {
            string[] splitDeviceId = deviceId.Split(new char[] { '\\' });
            string[] serialArray;
            int arrayLen = splitDeviceId.Length - 1;

            serialArray = splitDeviceId[arrayLen].Split(new char[] { '&' });

            string serial = serialArray[0];

            return serial;
        }
        /// <summary>
        /// Returns the text between the first and second double quotes of the value.
        /// </summary>
        private static string getValueInQuotes(string inValue)
        {
            string returnString = "";
            int firstIndex = 0;
            int secondIndex = 0;
            firstIndex = inValue.IndexOf("\"");
            secondIndex = inValue.IndexOf("\"", firstIndex + 1);
            returnString = inValue.Substring(firstIndex + 1, secondIndex - firstIndex - 1);

            return returnString;
        }

        
    }
}
