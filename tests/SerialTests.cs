/*
 * Tests drive the serial port window and the static SerialPortCFG API over a virtual cable, and
 * read what the program sends at the peer end. Dialog writes a WMI data file that lists one serial
 * port and points WMI_DATA at it, so the window's port list comes from that file. Setup.Answer
 * then hands the open window to the test body on the UI loop. Port settings live in static fields
 * of SerialPortCFG and in the shared Config table, so a test that depends on saved values resets
 * them with SetDefault and WriteCFG before it opens the window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ADMIN;
using ADMIN.COMPONENTS;
using ADMIN.SERIAL_PORT;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The serial port window and SerialPortCFG over the virtual cable (run.sh starts it):
    /// /dev/ttyUSB0 is the program's end, $SERIAL_PEER the device's end.
    /// </summary>
    public class SerialTests
    {
        /// <summary>
        /// PickTty looks for this path followed by a space, and the WMI file gives it as the
        /// DeviceID of the only serial port.
        /// </summary>
        const string Tty = "/dev/ttyUSB0";

        /// <summary>Opens the window as the start program does; act runs on it, then it closes.</summary>
        static void Dialog(Action<SerialPortConfig> act)
        {
            // Start returns at once after its first call, so every helper and test can call it.
            Setup.Start();
            string wmi = Path.Combine(Path.GetTempPath(), "wmi_serial.ini");
            // The caption names the port in parentheses, and the first test expects the list entry
            // "Tty - USB Serial Port ", with the parenthesised name removed but the space before
            // it kept.
            File.WriteAllText(wmi, "[Win32_SerialPort]\nDeviceID=" + Tty + "\nCaption=USB Serial Port (" + Tty + ")\n");
            Environment.SetEnvironmentVariable("WMI_DATA", wmi);
            // A failed assertion inside act is captured here instead of escaping from the timer
            // tick inside the modal loop, and the capture keeps its original stack trace.
            ExceptionDispatchInfo err = null;
            Setup.Answer<SerialPortConfig, DialogResult>(() => new SerialPortConfig().ShowDialog(), f =>
            {
                try { act(f); } catch (Exception e) { err = ExceptionDispatchInfo.Capture(e); }
                // Answer needs act to close the window, or ShowDialog never returns. A Cancel or
                // Start click may already have closed it, so it is closed here only if it is still
                // visible.
                if (f.Visible) f.Close();
            });
            // This rethrows on the test thread after ShowDialog has returned, so the original
            // failure is what gets reported.
            err?.Throw();
        }

        /// <summary>
        /// Setup.Find searches child controls recursively and uses Single, so a name that matches
        /// no control, or more than one, throws.
        /// </summary>
        static T C<T>(Form f, string name) where T : Control { return Setup.Find<T>(f, name); }
        static void Click(Form f, string name) { C<Button>(f, name).PerformClick(); }
        static string[] Items(ComboBox c) { return c.Items.Cast<object>().Select(o => o.ToString()).ToArray(); }

        static void PickTty(Form f)
        {
            ComboBox c = C<ComboBox>(f, "comboBoxCom");
            // The trailing space stops a longer device name such as ttyUSB01 from matching. If
            // nothing matches, FindIndex gives -1 and the combo box ends up with no selection.
            c.SelectedIndex = Array.FindIndex(Items(c), s => s.StartsWith(Tty + " "));
        }

        static SerialPort Peer()
        {
            // If SERIAL_PEER is unset or empty, /tmp/serial_peer is used.
            SerialPort p = new SerialPort(Setup.Env("SERIAL_PEER", "/tmp/serial_peer"));
            p.Open();
            return p;
        }

        static string Got(SerialPort peer, int n)
        {
            // The result of WaitFor is ignored. On a timeout, whatever has arrived is read and the
            // caller's equality check fails. The pause after the wait lets any extra bytes, such
            // as a doubled line end, arrive so that ReadExisting includes them in the mismatch.
            Setup.WaitFor(() => peer.BytesToRead >= n, 5);
            Thread.Sleep(100);
            return peer.ReadExisting();
        }

        [Fact]
        public void Window_lists_ports_with_WMI_names_and_marks_a_missing_saved_port()
        {
            Setup.Start();
            // COM9 is saved before the window opens and is not in the WMI list, so the window is
            // expected to show the saved name followed by its warning text.
            SerialPortCFG.SetDefault();
            SerialPortCFG.Port = "COM9";
            SerialPortCFG.WriteCFG();
            string[] ports = null; string shown = null;
            Dialog(f =>
            {
                ComboBox c = C<ComboBox>(f, "comboBoxCom");
                ports = Items(c);
                shown = c.Text;
                // Cancel closes the window itself, so Dialog skips its own Close.
                Click(f, "myButtonCancel");
            });
            Assert.Contains(Tty + " - USB Serial Port ", ports);
            Assert.Equal("COM9 - !!! brak portu o takiej nazwie w systemie !!!", shown);
        }

        [Fact]
        public void OK_saves_the_settings_in_the_machine_section_and_they_read_back()
        {
            Setup.Start();
            SerialPortCFG.SetDefault();
            SerialPortCFG.WriteCFG();
            DialogResult r = DialogResult.None;
            Dialog(f =>
            {
                // Going by the assertion below, parity index 2 gives Even, data bits index 2 gives
                // 7, stop bits index 3 gives Two and line end index 2 gives "\n"; the baud rate is
                // typed as text.
                PickTty(f);
                C<ComboBox>(f, "comboBoxBaud").Text = "19200";
                C<ComboBox>(f, "comboBoxParity").SelectedIndex = 2;
                C<ComboBox>(f, "comboBoxBits").SelectedIndex = 2;
                C<ComboBox>(f, "comboBoxStopBits").SelectedIndex = 3;
                C<ComboBox>(f, "comboBoxLineEnd").SelectedIndex = 2;
                Click(f, "myButtonStart");
                r = f.DialogResult;
            });
            Assert.Equal(DialogResult.OK, r);
            // SetDefault runs first, so the values checked are the ones read back from Config and
            // not the ones the window left in the static fields.
            SerialPortCFG.SetDefault();
            SerialPortCFG.ReadCFG();
            Assert.Equal(new object[] { Tty, 19200, Parity.Even, 7, StopBits.Two, "\n" },
                new object[] { SerialPortCFG.Port, SerialPortCFG.baud, SerialPortCFG.parity, SerialPortCFG.dataBits, SerialPortCFG.stopBits, SerialPortCFG.Terminal_koniecLinii });
            // The baud rate is stored as the string "19200" in this machine's copy of
            // PortCfgSection.
            Assert.Equal("19200", Config.ReadValue(Config.machine(SerialPortCFG.PortCfgSection), "BAUD_RATE"));
        }

        [Fact]
        public void Test_refuses_a_bad_baud_then_opens_the_port_sends_with_the_line_end_and_Stop_closes_it()
        {
            // The peer end is opened before the window, so bytes the program writes are waiting
            // there when Got reads.
            using (SerialPort peer = Peer())
                Dialog(f =>
                {
                    LED led = C<LED>(f, "led1");
                    PickTty(f);
                    C<ComboBox>(f, "comboBoxLineEnd").SelectedIndex = 1;
                    // A non-numeric baud rate must make button3 set an error on the baud box and
                    // leave the port closed, which the LED still being off shows.
                    C<ComboBox>(f, "comboBoxBaud").Text = "szybko";
                    Click(f, "button3");
                    // The error provider is a private field, so it is read by reflection.
                    var ep = (ErrorProvider)typeof(SerialPortConfig).GetField("errorProvider1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    Assert.Equal("Wprowadź poprawną wartość", ep.GetError(C<ComboBox>(f, "comboBoxBaud")));
                    Assert.True(led.isOFF);

                    C<ComboBox>(f, "comboBoxBaud").Text = "9600";
                    Click(f, "button3");
                    Assert.True(led.isON);
                    // With line end index 1, each CRLF in the text becomes "\r" and one more "\r"
                    // goes at the end: "AT\r\nZ" is sent as the five bytes A, T, CR, Z, CR.
                    C<TextBox>(f, "textBox2").Text = "AT\r\nZ";
                    Click(f, "button1");
                    Assert.Equal("AT\rZ\r", Got(peer, 5));
                    // typed as a person types (xdotool): Return sends the line with the chosen end, once
                    System.Drawing.Point at = C<TextBox>(f, "textBox2").PointToScreen(new System.Drawing.Point(20, 10));
                    Process.Start("xdotool", "mousemove " + at.X + " " + at.Y + " click 1 type AT").WaitForExit();
                    Process.Start("xdotool", "key Return").WaitForExit();
                    Assert.Equal("AT\r", Got(peer, 3));

                    Click(f, "button5");
                    // The LED may not go off at the moment of the click, so it is polled for up to
                    // 5 seconds.
                    Assert.True(Setup.WaitFor(() => led.isOFF, 5));
                });
        }

        [Fact]
        public void HEX_sends_the_bytes_the_text_spells()
        {
            using (SerialPort peer = Peer())
                Dialog(f =>
                {
                    PickTty(f);
                    C<ComboBox>(f, "comboBoxBaud").Text = "9600";
                    Click(f, "button3");
                    // In HEX mode the three space-separated pairs become the bytes 0x41, 0x42 and
                    // 0x0A, which are read as "AB\n".
                    C<CheckBox>(f, "checkBoxHEX").Checked = true;
                    C<TextBox>(f, "textBox2").Text = "41 42 0a";
                    Click(f, "button1");
                    Assert.Equal("AB\n", Got(peer, 3));
                });
        }

        [Fact]
        public void InitCom_WriteCommLines_and_CloseCom_drive_a_port_from_code()
        {
            Setup.Start();
            using (SerialPort peer = Peer())
            using (SerialPort sp = new SerialPort())
            {
                // WriteCommLines takes its line end from this static field: "a\r\nb" goes out as
                // "a\rb\r", four bytes.
                SerialPortCFG.Terminal_koniecLinii = "\r";
                // InitCom and CloseCom report success as a bool.
                Assert.True(SerialPortCFG.InitCom(sp, Tty, 9600, Parity.None, 8, StopBits.One));
                Assert.True(sp.IsOpen);
                Assert.True(SerialPortCFG.WriteCommLines(sp, "a\r\nb"));
                Assert.Equal("a\rb\r", Got(peer, 4));
                Assert.True(SerialPortCFG.CloseCom(sp));
                Assert.False(sp.IsOpen);

                // A failed open returns false instead of throwing and leaves a message in
                // LastError. The same SerialPort is reused after CloseCom.
                Assert.False(SerialPortCFG.InitCom(sp, "/dev/ttyNOPORT", 9600, Parity.None, 8, StopBits.One));
                Assert.NotEmpty(SerialPortCFG.LastError);
            }
        }

        [Fact]
        public void ReadCFG_maps_parity_and_stop_bits_and_clamps_data_bits()
        {
            Setup.Start();
            // Values are written to the machine-prefixed section but read with the bare name, so
            // ReadCFG is expected to look in this machine's section.
            string s = Config.machine("SERIAL_RULES");
            Action<string, string, int> read = (p, st, b) =>
            {
                Config.WriteValue(s, "PARITY", p);
                Config.WriteValue(s, "STOP_BITS", st);
                Config.WriteValue(s, "DATA_BITS", b);
                SerialPortCFG.ReadCFG("SERIAL_RULES");
            };
            // The cases show that parity and stop bits are matched whatever their case. Parity
            // also accepts a first letter such as o or S, stop bits accept "1", and data bits are
            // clamped to 5..8, so 9 becomes 8 and 4 becomes 5.
            read("even", "two", 9);
            Assert.Equal(new object[] { Parity.Even, StopBits.Two, 8 }, new object[] { SerialPortCFG.parity, SerialPortCFG.stopBits, SerialPortCFG.dataBits });
            read("Mark", "OnePointFive", 4);
            Assert.Equal(new object[] { Parity.Mark, StopBits.OnePointFive, 5 }, new object[] { SerialPortCFG.parity, SerialPortCFG.stopBits, SerialPortCFG.dataBits });
            read("o", "NONE", 6);
            Assert.Equal(new object[] { Parity.Odd, StopBits.None, 6 }, new object[] { SerialPortCFG.parity, SerialPortCFG.stopBits, SerialPortCFG.dataBits });
            read("S", "1", 7);
            Assert.Equal(new object[] { Parity.Space, StopBits.One, 7 }, new object[] { SerialPortCFG.parity, SerialPortCFG.stopBits, SerialPortCFG.dataBits });
            // An unknown parity letter gives Parity.None.
            read("x", "Two", 5);
            Assert.Equal(Parity.None, SerialPortCFG.parity);
        }

        [Fact]
        public void ReadCFG_gives_defaults_for_a_new_section_and_keeps_a_saved_line_end_NONE()
        {
            Setup.Start();
            // A section that was never written gives COM1, 9600, None, 8, One and "\r\n".
            SerialPortCFG.ReadCFG("SERIAL_NEVER_SAVED");
            Assert.Equal(new object[] { "COM1", 9600, Parity.None, 8, StopBits.One, "\r\n" },
                new object[] { SerialPortCFG.Port, SerialPortCFG.baud, SerialPortCFG.parity, SerialPortCFG.dataBits, SerialPortCFG.stopBits, SerialPortCFG.Terminal_koniecLinii });

            // An empty line end that has been saved must read back as empty and not fall back to
            // the default "\r\n".
            SerialPortCFG.Terminal_koniecLinii = "";
            SerialPortCFG.WriteCFG("SERIAL_NO_LINE_END");
            SerialPortCFG.ReadCFG("SERIAL_NO_LINE_END");
            Assert.Equal("", SerialPortCFG.Terminal_koniecLinii);
        }

        [Fact]
        public void INITIALIZE_gives_a_new_machine_the_shared_serial_settings()
        {
            Setup.Start();
            // A new machine: its settings hold only the shared section, no section of its own.
            INI_FILES saved = Config.ini;
            // A fresh table leaves only the shared section and no section for this machine. The
            // finally block puts the shared table back and unsubscribes
            // INIT.Application_ThreadException once, to balance the extra INITIALIZE call.
            Config.ini = new INI_FILES();
            try
            {
                Config.WriteValue(SerialPortCFG.PortCfgSection, "PORT", "/dev/ttyS7");
                Config.WriteValue(SerialPortCFG.PortCfgSection, "BAUD_RATE", 4800);
                INIT.INITIALIZE();
                SerialPortCFG.ReadCFG();
                Assert.Equal("/dev/ttyS7", SerialPortCFG.Port);
                Assert.Equal(4800, SerialPortCFG.baud);
            }
            finally
            {
                Config.ini = saved;
                Application.ThreadException -= INIT.Application_ThreadException;
            }
        }
    }
}
