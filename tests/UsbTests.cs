/*
 * Wmi builds a WMI data file with three disk drives, two partitions and two logical disks, plus
 * association records that link drive to partition and partition to logical disk, and points
 * WMI_DATA at it. getUSBdivers is expected to follow those links from USB drives to their volumes.
 * For a USB drive the serial comes from the PNPDeviceID; otherwise it is the volume serial.
 */
using System;
using System.IO;
using REGISTER;
using Xunit;

namespace Tests
{
    /// <summary>
    /// getUSBdivers over a WMI data file: USB disk 1 holds volume E:, USB disk 2 none, the
    /// internal disk 0 holds C:.
    /// </summary>
    public class UsbTests
    {
        /// <summary>
        /// Antecedent and Dependent values are object paths that start with this host and namespace
        /// prefix.
        /// </summary>
        const string Host = @"\\TESTPC\root\cimv2:";

        /// <summary>
        /// eCaption sets the caption of volume E:, so a test can give it a path that really is a
        /// drive on this machine.
        /// </summary>
        static void Wmi(string eCaption)
        {
            Setup.Start();
            string d = "[Win32_DiskDrive]\nDeviceID=\\\\.\\PHYSICALDRIVE{0}\nName=\\\\.\\PHYSICALDRIVE{0}\nInterfaceType={1}\nPNPDeviceID={2}\n";
            string link = "[{0}]\nAntecedent=" + Host + "{1}\nDependent=" + Host + "{2}\n";
            string data = string.Format(d, 0, "IDE", @"IDE\DISKST500\5&1A2B&0&0.0.0")
                + string.Format(d, 1, "USB", @"USBSTOR\DISK&VEN_KINGSTON&PROD_DT\ABC123&0")
                + string.Format(d, 2, "USB", @"USBSTOR\DISK&VEN_X\EMPTY9&0")
                + "[Win32_DiskPartition]\nDeviceID=Disk #0, Partition #0\n[Win32_DiskPartition]\nDeviceID=Disk #1, Partition #0\n"
                + "[Win32_LogicalDisk]\nDeviceID=C:\nCaption=C:\nVolumeSerialNumber=C0FFEE00\n"
                + "[Win32_LogicalDisk]\nDeviceID=E:\nCaption=" + eCaption + "\nVolumeSerialNumber=12345678\n";
            // Links exist only for disks 0 and 1, so USB disk 2 has no partition and adds no
            // volume. The drive reference doubles each backslash of the DeviceID inside the quoted
            // key.
            foreach (string n in new[] { "0", "1" })
                data += string.Format(link, "Win32_DiskDriveToDiskPartition", "Win32_DiskDrive.DeviceID=\"\\\\\\\\.\\\\PHYSICALDRIVE" + n + "\"", "Win32_DiskPartition.DeviceID=\"Disk #" + n + ", Partition #0\"")
                    + string.Format(link, "Win32_LogicalDiskToPartition", "Win32_DiskPartition.DeviceID=\"Disk #" + n + ", Partition #0\"", "Win32_LogicalDisk.DeviceID=\"" + (n == "0" ? "C:" : "E:") + "\"");
            string file = Path.Combine(Path.GetTempPath(), "wmi_usb.ini");
            File.WriteAllText(file, data);
            Environment.SetEnvironmentVariable("WMI_DATA", file);
        }

        [Fact]
        public void getLogicalUsbDisks_lists_the_volumes_of_USB_disks_only()
        {
            Wmi("E:");
            // With false the captions are returned as they are.
            Assert.Equal(new[] { "E:" }, getUSBdivers.getLogicalUsbDisks(false));
            // E is no drive on this machine: DriveInfo refuses the name, and the whole list is null
            Assert.Null(getUSBdivers.getLogicalUsbDisks(true));

            Wmi("/");
            // With true each entry gets the volume label from DriveInfo in brackets, as in "/
            // [label]".
            Assert.Equal(new[] { "/ [" + new DriveInfo("/").VolumeLabel + "]" }, getUSBdivers.getLogicalUsbDisks(true));
        }

        [Fact]
        public void getSerialNumberFromDriveLetter_gives_the_USB_serial_else_the_volume_serial()
        {
            Wmi("E:");
            // A lower-case letter without a colon is accepted. The serial is the PNPDeviceID
            // segment after the last backslash, without "&0": "ABC123".
            Assert.Equal("ABC123", getUSBdivers.getSerialNumberFromDriveLetter("e"));
            // C: sits on the IDE disk, so its volume serial is returned.
            Assert.Equal("C0FFEE00", getUSBdivers.getSerialNumberFromDriveLetter("C:"));
            Assert.Equal("C0FFEE00", getUSBdivers.getVolumeSerial("C"));
            // A letter with no volume gives an empty string.
            Assert.Equal("", getUSBdivers.getVolumeSerial("Z"));
        }
    }
}
