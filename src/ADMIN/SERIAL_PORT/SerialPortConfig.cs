/*
 * Provides a dialog for choosing and testing serial-port settings, saved under a section name
 * (PREFIX) through SerialPortCFG. On load it lists the system's COM ports, labels them with WMI
 * captions, reads the saved settings and shows them in the combo boxes. Test and OK turn the combo
 * selections back into port parameters and open serialPort1 through SerialPortCFG.InitCom.
 * Received data reaches the log box through myDelegate on the UI thread, and typed text is sent
 * with the chosen line end, as text or as parsed hex. The combo item order set in
 * InitializeComponent is what the index switches in setFormVaules and configSerial rely on.
 */
using ADMIN.COMPONENTS;
using System;
using System.Windows.Forms;
using System.Management;
using System.IO.Ports;

namespace ADMIN.SERIAL_PORT
{
    public class SerialPortConfig : Form
    {
        /// <summary>
        /// One combo-box entry: the port name from the system plus a descriptive name taken from a
        /// WMI caption.
        /// </summary>
        public class ComName
        {
            /// <summary>
            /// Port name as returned by SerialPort.GetPortNames; this is the value compared with
            /// SerialPortCFG.Port and passed to InitCom.
            /// </summary>
            public string COM;
            /// <summary>
            /// Stays null until tryUpdate finds a match; ToString then shows nothing after the
            /// dash.
            /// </summary>
            public string longName;
            public ComName(string _COM)
            {
                COM = _COM;
            }
            /// <summary>
            /// Unlike the constructor, this resets longName to an empty string.
            /// </summary>
            public void add(string portCOM)
            {
                COM = portCOM;
                longName = "";
            }
            /// <summary>
            /// Matches either on the exact DeviceID, ignoring case and spaces, or on a caption that
            /// contains the port name in brackets, so COM1 does not match "(COM10)". The port name is
            /// stripped from the caption, so "Communications Port (COM1)" becomes "Communications Port ".
            /// </summary>
            public void tryUpdate(string qCOM, string longN)
            {
                if (qCOM.ToUpper().Trim() == COM.ToUpper().Trim())
                    longName = longN.Replace("(" + COM + ")", "").Replace(COM, "");
                else
                {
                    if (longN.ToUpper().Trim().IndexOf("(" + COM.ToUpper().Trim() + ")") > -1)
                        longName = longN.Replace("(" + COM + ")", "").Replace(COM, "");
                }
            }
            /// <summary>
            /// Display text in the port combo, for example "COM3 - Communications Port ".
            /// </summary>
            public override string ToString()
            {
                return COM + " - " + longName;
            }
        }


        /// <summary>
        /// Target for BeginInvoke from the DataReceived thread; the argument is either a string
        /// (text mode) or a byte array (hex mode).
        /// </summary>
        public delegate void AddDataDelegate(object myValues);
        /// <summary>
        /// Assigned at the end of Load; data received before that finds it null, and the resulting
        /// exception is swallowed in the handler.
        /// </summary>
        public AddDataDelegate myDelegate;

        private Panel panel2;
        private Label label12;
        private Panel panel4;
        private Button myButtonStart;
        private Button myButtonCancel;
        private SerialPort serialPort1;
        private ComboBox comboBoxCom;
        private Label label1;
        private Label label4;
        private ComboBox comboBoxBaud;
        private Label label5;
        private Label label6;
        private ComboBox comboBoxParity;
        private Label label7;
        private ComboBox comboBoxBits;
        private ComboBox comboBoxStopBits;
        private Label label8;
        private ComboBox comboBoxLineEnd;
        private Label label9;
        private Button button3;
        private Panel panel1;
        private Button button2;
        private Button button1;
        private TextBox textBox2;
        private Label label3;
        private Label label2;
        private TextBox textBox1;
        private ErrorProvider errorProvider1;
        private Button button4;
        private CheckBox checkBox1;
        private Label label10;
        private Button button5;
        private Timer timerClosePort;
        private Label label11;
        private LED led1;
        /// <summary>
        /// Configuration section name passed to ReadCFG and WriteCFG and shown in label10.
        /// </summary>
        private string PREFIX = "SERIAL1";
        private CheckBox checkBoxHEX;

        // zmiana stosunku wysyłania liter i py odpowiednich kodów ASCII/HEX
        public volatile bool HexMode = false;
        private Panel panel3;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lets the caller pick which configuration section this dialog reads and writes.
        /// </summary>
        public SerialPortConfig(string _PREFIX)
        {
            PREFIX = _PREFIX;
            InitializeComponent();
        }

        /// <summary>
        /// Uses the section name held by SerialPortCFG.
        /// </summary>
        public SerialPortConfig()
        {
            PREFIX = SerialPortCFG.PortCfgSection;
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: the port list must be filled and ReadCFG run before setFormVaules can
        /// select the saved port.
        /// </summary>
        private void SerialPortConfig_Load(object sender, EventArgs e)
        {
            // Syncs HexMode with the checkbox's designer state, since CheckedChanged does not fire
            // for the initial value.
            checkBoxHEX_CheckedChanged(null, null);
            // Fixes the designer size as the minimum before a saved size is applied.
            MinimumSize = this.Size;
            PROCKI.loadFormSize(this);
            FontSizes.setFormFontSize(this, components, false, false);
            label10.Text = PREFIX;
            // wypełnianie listy portów
            string[] portyCOM = System.IO.Ports.SerialPort.GetPortNames();
            comboBoxCom.Items.Clear();
            if (portyCOM != null)
            {
                // One entry per system port, in sorted name order.
                ComName[] wszystkiePortyCOM = new ComName[portyCOM.Length];
                // sortowanie gdyż fanaberie ludzkie...
                Array.Sort(portyCOM);
                // wypełnienie listy portów
                for (int i = 0; i < portyCOM.Length; i++)
                    wszystkiePortyCOM[i] = new ComName(portyCOM[i]);
                // zmapowanie nazwy portu i przypisanie mu bardziej opisowej nazwy
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"SELECT * FROM WIN32_SerialPort");
                string dtId, dtName;
                // Every WMI entry is tried against every port, so a port whose DeviceID or
                // bracketed caption matches gets the caption as its long name.
                foreach (ManagementObject portInfo in searcher.Get())
                {
                    dtId = portInfo.GetPropertyValue("DeviceID").ToString();
                    dtName = portInfo.GetPropertyValue("Caption").ToString();
                    for (int i = 0; i < wszystkiePortyCOM.Length; i++)
                        wszystkiePortyCOM[i].tryUpdate(dtId, dtName);
                }
                // zasilenie listy
                comboBoxCom.Items.AddRange(wszystkiePortyCOM);
            }


            // Loads the saved values into SerialPortCFG before they are copied into the controls.
            SerialPortCFG.ReadCFG(PREFIX);
            setFormVaules();
            // Only from here on can DataReceived deliver data to the log.
            myDelegate = new AddDataDelegate(AddDataMethod);
        }

        /// <summary>
        /// Discards both buffers and closes the port whichever button closed the form, including
        /// Cancel and the window's close box.
        /// </summary>
        private void SerialPortConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            PROCKI.saveFormSize(this);
            SerialPortCFG.ReadCFG(PREFIX);
            // zamykanie portu jeżeli coś odbiera jeszcze?
            if (serialPort1.IsOpen)
            {
                serialPort1.DiscardInBuffer();
                serialPort1.DiscardOutBuffer();
                serialPort1.Close();
            }
        }

        /// <summary>
        /// Saves the settings only after a successful open, or after the user agrees to continue
        /// despite a failure; answering No leaves the dialog open.
        /// </summary>
        private void myButtonStart_Click(object sender, EventArgs e)
        {
            // zapis wszystkich parametrów do formy ini...
            if (configSerial())
            {
                // wszytsko ok - można zapisać config do pliu i zamknąć okno
                SerialPortCFG.WriteCFG(PREFIX);
                // Setting DialogResult lets a caller using ShowDialog tell OK apart from Cancel,
                // which closes without setting it.
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                if (MessageBox.ShowQuestion("Nie mogę otworzyć portu.\r\nCzy chcesz mimo to kontynuować??") == DialogResult.Yes)
                {
                    SerialPortCFG.WriteCFG(PREFIX);
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        private void myButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        // zbieracz danych wysyłanych przez serial porta
        public void AddDataMethod(object myValues)
        {
            // Runs on the UI thread through BeginInvoke; any other argument type is ignored and
            // any exception is swallowed.
            try
            {
                if (myValues is string)
                {
                    //  wyświetlanie danych odebranych przy użyciu wątku interfejsu użytkownika
                    textBox1.AppendText(myValues as string);
                    // Moves the caret to the end, which also keeps the newest text in view.
                    textBox1.SelectionStart = textBox1.TextLength;
                }

                if (myValues is byte[])
                {
                    // Each hex chunk goes on its own line, since every call adds CR+LF after it.
                    byte[] odebraneDane = (byte[])myValues;
                    textBox1.AppendText(ADMIN.PROCKI.bytesToHexString(odebraneDane) + "\r\n");
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs on a serial-port worker thread, so received data goes to the UI through BeginInvoke,
        /// which does not wait for the UI thread; closing the port from the UI thread therefore
        /// cannot wait on this thread while it waits on the UI. Its exceptions, for example after
        /// closing, are swallowed here.
        /// </summary>
        private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // HexMode is read on this worker thread, so the choice of text or bytes is made
                // per event.
                if (!HexMode)
                    // wywołanie delegata z danymi - 
                    this.BeginInvoke(myDelegate, new object[] { serialPort1.ReadExisting() });
                else
                {
                    // The buffer is sized from BytesToRead at this moment; bytes that arrive
                    // afterwards stay in the port's buffer for a later read.
                    byte[] buffer = new byte[serialPort1.BytesToRead];
                    serialPort1.Read(buffer, 0, buffer.Length);
                    this.BeginInvoke(myDelegate, new object[] { buffer });
                }
            }
            catch { }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            textBox1.Text = "";
        }

        /// <summary>
        /// Copies SerialPortCFG into the controls. Data bits map as index = dataBits - 5, so 8
        /// selects index 3, the "8 (*)" item.
        /// </summary>
        private void setFormVaules()
        {
            // com
            int index = -1;
            // Without a break the last matching entry wins.
            for (int i = 0; i < comboBoxCom.Items.Count; i++)
                if (((ComName)comboBoxCom.Items[i]).COM == SerialPortCFG.Port)
                    index = i;
            if (index != -1)
                comboBoxCom.SelectedIndex = index;
            else
            {
                // A saved port that the system does not list is still added, with a warning as its
                // long name, so it remains selected and is saved again unchanged.
                ComName cn = new ComName(SerialPortCFG.Port);
                cn.longName = "!!! brak portu o takiej nazwie w systemie !!!";
                comboBoxCom.Items.Add(cn);
                comboBoxCom.SelectedIndex = comboBoxCom.Items.Count - 1;
            }

            // baud
            string selectedBaud = SerialPortCFG.baud.ToString();
            // The baud box is editable, so a saved rate missing from the list is added as a new
            // text item and selected.
            index = -1;
            for (int i = 0; i < comboBoxBaud.Items.Count; i++)
            {
                if (comboBoxBaud.Items[i].ToString() == selectedBaud)
                    index = i;
            }
            if (index != -1)
                comboBoxBaud.SelectedIndex = index;
            else
            {
                comboBoxBaud.Items.Add(selectedBaud);
                comboBoxBaud.SelectedIndex = comboBoxBaud.Items.Count - 1;
            }

            // parity
            index = 0;
            // Indices follow the item order None, Odd, Even, Mark, Space set in
            // InitializeComponent.
            switch (SerialPortCFG.parity)
            {
                case Parity.None: index = 0; break;
                case Parity.Odd: index = 1; break;
                case Parity.Even: index = 2; break;
                case Parity.Mark: index = 3; break;
                case Parity.Space: index = 4; break;
                default: index = 0; break;
            }
            comboBoxParity.SelectedIndex = index;

            // stopBits
            switch (SerialPortCFG.stopBits)
            {
                // Indices follow the item order NONE, 1, 1,5, 2.
                case StopBits.None: index = 0; break;
                case StopBits.One: index = 1; break;
                case StopBits.OnePointFive: index = 2; break;
                case StopBits.Two: index = 3; break;
                default: index = 0; break;
            }
            comboBoxStopBits.SelectedIndex = index;

            // enters
            switch (SerialPortCFG.Terminal_koniecLinii)
            {
                // Indices follow NONE, CR, LF, CR+LF, LF+CR.
                case "": index = 0; break;
                case "\r": index = 1; break;
                case "\n": index = 2; break;
                case "\r\n": index = 3; break;
                case "\n\r": index = 4; break;
                // An unknown stored line end is replaced in SerialPortCFG itself, not only in the
                // combo.
                default:
                    {
                        index = 3;
                        SerialPortCFG.Terminal_koniecLinii = "\r\n";
                        break;
                    }
            }
            comboBoxLineEnd.SelectedIndex = index;

            // bits
            comboBoxBits.SelectedIndex = SerialPortCFG.dataBits - 5;
        }

        /// <summary>
        /// Returns true only when the baud text parses and InitCom opens the port; problems appear
        /// in the error icon and the log.
        /// </summary>
        private bool configSerial()
        {
            // Despite the name, true means success; each failed check sets it to false.
            bool error = true;
            // Removes the error icon left by an earlier attempt.
            errorProvider1.Clear();

            // com
            string com = ((ComName)comboBoxCom.Items[comboBoxCom.SelectedIndex]).COM;

            // baud
            int baud = 9600;
            // On a failed parse baud becomes 0, but the && below stops InitCom from being called
            // with it.
            if (!int.TryParse(comboBoxBaud.Text, out baud))
            {
                errorProvider1.SetError(comboBoxBaud, "Wprowadź poprawną wartość");
                error = false;
            }

            // parity
            int index = comboBoxParity.SelectedIndex;
            Parity parity;
            switch (index)
            {
                case 0: parity = Parity.None; break;
                case 1: parity = Parity.Odd; break;
                case 2: parity = Parity.Even; break;
                case 3: parity = Parity.Mark; break;
                case 4: parity = Parity.Space; break;
                default:
                    {
                        parity = Parity.None;
                        break;
                    }
            }
            comboBoxParity.SelectedIndex = index;


            // dataBits
            int dataBits = comboBoxBits.SelectedIndex + 5;

            // stopBits
            index = comboBoxStopBits.SelectedIndex;
            // The data bits above are the index plus 5, so the "8 (*)" item at index 3 gives 8.
            StopBits stopBits;
            switch (index)
            {
                case 0: stopBits = StopBits.None; break;
                case 1: stopBits = StopBits.One; break;
                case 2: stopBits = StopBits.OnePointFive; break;
                case 3: stopBits = StopBits.Two; break;
                default: { stopBits = StopBits.None; break; }
            }

            // Enter
            index = comboBoxLineEnd.SelectedIndex;
            // Inverse of the mapping in setFormVaules; an index of -1 falls back to CR+LF.
            string LineEnter;
            switch (index)
            {
                case 0: LineEnter = ""; break;
                case 1: LineEnter = "\r"; break;
                case 2: LineEnter = "\n"; break;
                case 3: LineEnter = "\r\n"; break;
                case 4: LineEnter = "\n\r"; break;
                default: { LineEnter = "\r\n"; break; }
            }


            // jeżeli wszystko ok to montuujemy port
            if (error && SerialPortCFG.InitCom(serialPort1, com, baud, parity, dataBits, stopBits))
            {
                // The new line end is stored only when the port opened; after a failure the
                // earlier value stays in SerialPortCFG.
                SerialPortCFG.Terminal_koniecLinii = LineEnter;
                textBox1.Text = "";
            }
            else
            {
                error = false;
                // Appends the reason InitCom reported, on a new line.
                textBox1.Text += "\r\n" + SerialPortCFG.LastError;
                textBox1.SelectionStart = textBox1.TextLength;
            }
            return error;
        }

        /// <summary>
        /// The LED shows whether the port is open after the attempt.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            configSerial();
            led1.SetLEDbyBool(serialPort1.IsOpen);
        }

        /// <summary>
        /// Resets SerialPortCFG to its defaults and shows them, then closes the port and clears
        /// both text boxes.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            SerialPortCFG.SetDefault();
            setFormVaules();
            if (serialPort1.IsOpen)
            {
                serialPort1.DiscardInBuffer();
                serialPort1.DiscardOutBuffer();
                serialPort1.Close();
            }
            textBox1.Text = "";
            textBox2.Text = "";
        }

        /// <summary>
        /// Clears both the outgoing and the received text.
        /// </summary>
        private void button2_Click_1(object sender, EventArgs e)
        {
            textBox2.Text = "";
            textBox1.Text = "";
        }

        /// <summary>
        /// Sends the outgoing text to the open port; errors are written to the log instead of being
        /// thrown.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // wysyłanie danych do portu
                if (serialPort1.IsOpen)
                {
                    // An empty box sends nothing, not even a line end.
                    if (!String.IsNullOrEmpty(textBox2.Text))
                    {
                        // korygowanie znaku końca linii
                        string text = textBox2.Text.Replace("\r\n", "\n").Replace("\n", SerialPortCFG.Terminal_koniecLinii);
                        // Each typed line end (CR+LF, or LF as Mono's box types it) becomes the chosen
                        // ending, which is then appended if it is missing. With CR, "A\r\nB" becomes
                        // "A\rB\r". With NONE, "A\r\nB" becomes "AB" and nothing is appended.
                        if (!String.IsNullOrEmpty(SerialPortCFG.Terminal_koniecLinii))
                            if (!text.EndsWith(SerialPortCFG.Terminal_koniecLinii))
                                text += SerialPortCFG.Terminal_koniecLinii;
                        // wysyłanie ASCII lub HEX zależne "HexMode"
                        if (!HexMode)
                            serialPort1.Write(text);
                        else
                        {
                            try
                            {
                                // The text parsed here still carries the line end added above.
                                byte[] bajty = ADMIN.PROCKI.HexStringToBytes(text);
                                serialPort1.Write(bajty, 0, bajty.Length);
                            }
                            catch (Exception ex)
                            {
                                textBox1.Text += "\r\nWystąpił błąd: " + ex.Message;
                                return;
                            }
                        }
                        // With Auto on, the box is cleared only after a successful write.
                        if (checkBox1.Checked)
                            textBox2.Text = "";
                    }
                }
                else
                {
                    // Nothing is sent until Test has opened the port.
                    textBox1.Text += "\r\nPort Com nie został zainicjowany - włącz przycisk Testuj";
                }
            }
            catch (Exception ex)
            {
                textBox1.Text += "\r\nWystąpił błąd: " + ex.Message;
                textBox1.SelectionStart = textBox1.TextLength;
            }
        }

        /// <summary>
        /// KeyUp fires after the multiline box has already inserted the Return. The text then ends
        /// with "\r\n" ("\n" on Mono), which the send step turns into the chosen line end. For
        /// example, "AT" plus Return with CR sends "AT\r".
        /// </summary>
        private void textBox2_KeyUp(object sender, KeyEventArgs e)
        {
            // obsługa lini enter w textBox2
            if (e.KeyData == Keys.Return)
            {
                // Without Auto, Return only adds a new line to the box.
                if (checkBox1.Checked)
                {
                    button1_Click(null, null);
                    // Also clears the box when the send failed or the port was closed.
                    textBox2.Text = "";
                }
            }
        }

        /// <summary>
        /// Closing is deferred to the timer's first tick, outside the click handler.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            timerClosePort.Start();
        }

        private void timerClosePort_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes the tick run once per click.
                timerClosePort.Stop();
                serialPort1.Close();
                // The LED shows whether the port is still open after the close.
                led1.SetLEDbyBool(serialPort1.IsOpen);
            }
            catch (Exception ex)
            {
                textBox1.Text += "\r\nWystąpił błąd: " + ex.Message;
                textBox1.SelectionStart = textBox1.TextLength;
            }
        }

        /// <summary>
        /// Also called from Load with null arguments to set the initial value.
        /// </summary>
        private void checkBoxHEX_CheckedChanged(object sender, EventArgs e)
        {
            HexMode = checkBoxHEX.Checked;
        }

        /// <summary>
        /// serialPort1, errorProvider1 and timerClosePort were created with components, so
        /// disposing components disposes them too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires the event handlers; the order of the combo
        /// items set here is what the index switches above rely on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panel2 = new Panel();
            panel4 = new Panel();
            myButtonStart = new Button();
            myButtonCancel = new Button();
            label12 = new Label();
            serialPort1 = new SerialPort(components);
            comboBoxCom = new ComboBox();
            label1 = new Label();
            label4 = new Label();
            comboBoxBaud = new ComboBox();
            label5 = new Label();
            label6 = new Label();
            comboBoxParity = new ComboBox();
            label7 = new Label();
            comboBoxBits = new ComboBox();
            comboBoxStopBits = new ComboBox();
            label8 = new Label();
            comboBoxLineEnd = new ComboBox();
            label9 = new Label();
            button3 = new Button();
            panel1 = new Panel();
            checkBoxHEX = new CheckBox();
            checkBox1 = new CheckBox();
            button2 = new Button();
            button1 = new Button();
            textBox2 = new TextBox();
            label3 = new Label();
            label2 = new Label();
            textBox1 = new TextBox();
            errorProvider1 = new ErrorProvider(components);
            button4 = new Button();
            label10 = new Label();
            button5 = new Button();
            timerClosePort = new Timer(components);
            label11 = new Label();
            led1 = new LED();
            panel3 = new Panel();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)errorProvider1).BeginInit();
            panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            panel2.Controls.Add(panel4);
            panel2.Controls.Add(myButtonStart);
            panel2.Controls.Add(myButtonCancel);
            panel2.Dock = DockStyle.Bottom;
            panel2.Location = new System.Drawing.Point(0, 578);
            panel2.Margin = new Padding(4, 4, 4, 4);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(875, 86);
            panel2.TabIndex = 279;
            // 
            // panel4
            // 
            panel4.BackColor = System.Drawing.Color.LightGray;
            panel4.Dock = DockStyle.Top;
            panel4.Enabled = false;
            panel4.Location = new System.Drawing.Point(0, 0);
            panel4.Margin = new Padding(4, 4, 4, 4);
            panel4.Name = "panel4";
            panel4.Padding = new Padding(4, 4, 4, 4);
            panel4.Size = new System.Drawing.Size(875, 2);
            panel4.TabIndex = 8;
            // 
            // myButtonStart
            // 
            myButtonStart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            myButtonStart.BackColor = System.Drawing.Color.Gainsboro;
            myButtonStart.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            myButtonStart.FlatStyle = FlatStyle.Flat;
            myButtonStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            myButtonStart.Image = Properties.Resources.Very_Small_Symbol_Check;
            myButtonStart.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonStart.Location = new System.Drawing.Point(508, 12);
            myButtonStart.Margin = new Padding(1, 1, 1, 1);
            myButtonStart.Name = "myButtonStart";
            myButtonStart.Padding = new Padding(5, 2, 2, 2);
            myButtonStart.Size = new System.Drawing.Size(160, 62);
            myButtonStart.TabIndex = 266;
            myButtonStart.Text = "OK";
            myButtonStart.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            myButtonStart.UseVisualStyleBackColor = false;
            myButtonStart.Click += myButtonStart_Click;
            // 
            // myButtonCancel
            // 
            myButtonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            myButtonCancel.BackColor = System.Drawing.Color.Gainsboro;
            myButtonCancel.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            myButtonCancel.FlatStyle = FlatStyle.Flat;
            myButtonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            myButtonCancel.Image = Properties.Resources.Very_Small_Symbol_Delete;
            myButtonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonCancel.Location = new System.Drawing.Point(698, 12);
            myButtonCancel.Margin = new Padding(1, 1, 1, 1);
            myButtonCancel.Name = "myButtonCancel";
            myButtonCancel.Padding = new Padding(5, 2, 2, 2);
            myButtonCancel.Size = new System.Drawing.Size(160, 62);
            myButtonCancel.TabIndex = 273;
            myButtonCancel.Text = "Anuluj";
            myButtonCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            myButtonCancel.UseVisualStyleBackColor = false;
            myButtonCancel.Click += myButtonCancel_Click;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            label12.Location = new System.Drawing.Point(155, 344);
            label12.Margin = new Padding(4, 0, 4, 0);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(154, 20);
            label12.TabIndex = 274;
            label12.Text = "*wartości domyślne";
            // 
            // serialPort1
            // 
            serialPort1.DataReceived += serialPort1_DataReceived;
            // 
            // comboBoxCom
            // 
            comboBoxCom.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxCom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(222)))), ((int)(((byte)(255)))));
            comboBoxCom.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxCom.FormattingEnabled = true;
            comboBoxCom.Location = new System.Drawing.Point(159, 50);
            comboBoxCom.Margin = new Padding(4, 4, 4, 4);
            comboBoxCom.Name = "comboBoxCom";
            comboBoxCom.Size = new System.Drawing.Size(696, 28);
            comboBoxCom.TabIndex = 280;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(19, 60);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(131, 22);
            label1.TabIndex = 281;
            label1.Text = "Port:";
            label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label4
            // 
            label4.Location = new System.Drawing.Point(16, 106);
            label4.Margin = new Padding(4, 0, 4, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(135, 26);
            label4.TabIndex = 289;
            label4.Text = "Prędkość:";
            label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboBoxBaud
            // 
            comboBoxBaud.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(222)))), ((int)(((byte)(255)))));
            comboBoxBaud.FormattingEnabled = true;
            comboBoxBaud.Items.AddRange(new object[] { "50", "75", "100", "110", "150", "300", "600", "900", "1200", "1800", "2400", "3600", "4800", "9600", "14400", "19200", "28800", "33600", "38400", "56000", "57600", "76800", "115200", "128000", "153600", "230400", "460800", "921600", "1500000", "2000000" });
            comboBoxBaud.Location = new System.Drawing.Point(159, 96);
            comboBoxBaud.Margin = new Padding(4, 4, 4, 4);
            comboBoxBaud.Name = "comboBoxBaud";
            comboBoxBaud.Size = new System.Drawing.Size(155, 28);
            comboBoxBaud.TabIndex = 288;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            label5.Location = new System.Drawing.Point(41, 18);
            label5.Margin = new Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(171, 20);
            label5.TabIndex = 290;
            label5.Text = "Konfiguracja Portu:";
            // 
            // label6
            // 
            label6.Location = new System.Drawing.Point(12, 151);
            label6.Margin = new Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(139, 26);
            label6.TabIndex = 292;
            label6.Text = "Parzystość:";
            label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboBoxParity
            // 
            comboBoxParity.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(222)))), ((int)(((byte)(255)))));
            comboBoxParity.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxParity.FormattingEnabled = true;
            comboBoxParity.Items.AddRange(new object[] { "None (*)", "Odd", "Even", "Mark", "Space" });
            comboBoxParity.Location = new System.Drawing.Point(159, 141);
            comboBoxParity.Margin = new Padding(4, 4, 4, 4);
            comboBoxParity.Name = "comboBoxParity";
            comboBoxParity.Size = new System.Drawing.Size(155, 28);
            comboBoxParity.TabIndex = 291;
            // 
            // label7
            // 
            label7.Location = new System.Drawing.Point(16, 198);
            label7.Margin = new Padding(4, 0, 4, 0);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(135, 26);
            label7.TabIndex = 293;
            label7.Text = "Bity danych:";
            label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboBoxBits
            // 
            comboBoxBits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(222)))), ((int)(((byte)(255)))));
            comboBoxBits.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxBits.FormattingEnabled = true;
            comboBoxBits.Items.AddRange(new object[] { "5", "6", "7", "8   (*)", "9" });
            comboBoxBits.Location = new System.Drawing.Point(159, 194);
            comboBoxBits.Margin = new Padding(4, 4, 4, 4);
            comboBoxBits.Name = "comboBoxBits";
            comboBoxBits.Size = new System.Drawing.Size(155, 28);
            comboBoxBits.TabIndex = 294;
            // 
            // comboBoxStopBits
            // 
            comboBoxStopBits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(222)))), ((int)(((byte)(255)))));
            comboBoxStopBits.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxStopBits.FormattingEnabled = true;
            comboBoxStopBits.Items.AddRange(new object[] { "NONE", "1    (*)", "1,5", "2" });
            comboBoxStopBits.Location = new System.Drawing.Point(159, 244);
            comboBoxStopBits.Margin = new Padding(4, 4, 4, 4);
            comboBoxStopBits.Name = "comboBoxStopBits";
            comboBoxStopBits.Size = new System.Drawing.Size(155, 28);
            comboBoxStopBits.TabIndex = 296;
            // 
            // label8
            // 
            label8.Location = new System.Drawing.Point(12, 248);
            label8.Margin = new Padding(4, 0, 4, 0);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(139, 26);
            label8.TabIndex = 295;
            label8.Text = "Bity stopu:";
            label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboBoxLineEnd
            // 
            comboBoxLineEnd.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(222)))), ((int)(((byte)(255)))));
            comboBoxLineEnd.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxLineEnd.FormattingEnabled = true;
            comboBoxLineEnd.Items.AddRange(new object[] { "NONE", "CR", "LF", "CR+LF (*)", "LF+CR" });
            comboBoxLineEnd.Location = new System.Drawing.Point(159, 292);
            comboBoxLineEnd.Margin = new Padding(4, 4, 4, 4);
            comboBoxLineEnd.Name = "comboBoxLineEnd";
            comboBoxLineEnd.Size = new System.Drawing.Size(155, 28);
            comboBoxLineEnd.TabIndex = 298;
            // 
            // label9
            // 
            label9.Location = new System.Drawing.Point(12, 296);
            label9.Margin = new Padding(4, 0, 4, 0);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(139, 26);
            label9.TabIndex = 297;
            label9.Text = "Znak końca linii:";
            label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // button3
            // 
            button3.BackColor = System.Drawing.Color.Gainsboro;
            button3.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button3.FlatStyle = FlatStyle.Flat;
            button3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            button3.Location = new System.Drawing.Point(227, 395);
            button3.Margin = new Padding(4, 4, 4, 4);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(100, 35);
            button3.TabIndex = 299;
            button3.Text = "Testuj";
            button3.UseVisualStyleBackColor = false;
            button3.Click += button3_Click;
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(checkBoxHEX);
            panel1.Controls.Add(checkBox1);
            panel1.Controls.Add(button2);
            panel1.Controls.Add(button1);
            panel1.Controls.Add(textBox2);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(textBox1);
            panel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            panel1.Location = new System.Drawing.Point(347, 96);
            panel1.Margin = new Padding(4, 4, 4, 4);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(510, 460);
            panel1.TabIndex = 300;
            // 
            // checkBoxHEX
            // 
            checkBoxHEX.AutoSize = true;
            checkBoxHEX.Location = new System.Drawing.Point(8, 144);
            checkBoxHEX.Name = "checkBoxHEX";
            checkBoxHEX.Size = new System.Drawing.Size(129, 24);
            checkBoxHEX.TabIndex = 295;
            checkBoxHEX.Text = "Wysyłaj HEX";
            checkBoxHEX.UseVisualStyleBackColor = true;
            checkBoxHEX.CheckedChanged += checkBoxHEX_CheckedChanged;
            // 
            // checkBox1
            // 
            checkBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            checkBox1.AutoSize = true;
            checkBox1.Checked = true;
            checkBox1.CheckState = CheckState.Checked;
            checkBox1.Location = new System.Drawing.Point(177, 144);
            checkBox1.Margin = new Padding(4, 4, 4, 4);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new System.Drawing.Size(65, 24);
            checkBox1.TabIndex = 294;
            checkBox1.Text = "Auto";
            checkBox1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            button2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button2.BackColor = System.Drawing.Color.Gainsboro;
            button2.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button2.FlatStyle = FlatStyle.Flat;
            button2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            button2.Location = new System.Drawing.Point(396, 144);
            button2.Margin = new Padding(4, 4, 4, 4);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(100, 36);
            button2.TabIndex = 293;
            button2.Text = "Wyczyść";
            button2.UseVisualStyleBackColor = false;
            button2.Click += button2_Click_1;
            // 
            // button1
            // 
            button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button1.BackColor = System.Drawing.Color.Gainsboro;
            button1.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button1.FlatStyle = FlatStyle.Flat;
            button1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            button1.Location = new System.Drawing.Point(268, 144);
            button1.Margin = new Padding(4, 4, 4, 4);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(100, 38);
            button1.TabIndex = 292;
            button1.Text = "Wyślij";
            button1.UseVisualStyleBackColor = false;
            button1.Click += button1_Click;
            // 
            // textBox2
            // 
            textBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox2.BackColor = System.Drawing.Color.AliceBlue;
            textBox2.Location = new System.Drawing.Point(8, 29);
            textBox2.Margin = new Padding(4, 4, 4, 4);
            textBox2.Multiline = true;
            textBox2.Name = "textBox2";
            textBox2.ScrollBars = ScrollBars.Both;
            textBox2.Size = new System.Drawing.Size(488, 106);
            textBox2.TabIndex = 291;
            textBox2.KeyUp += textBox2_KeyUp;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(4, 4);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(147, 20);
            label3.TabIndex = 290;
            label3.Text = "Tekst do wysłania:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(4, 191);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(128, 20);
            label2.TabIndex = 289;
            label2.Text = "Odebrane dane:";
            // 
            // textBox1
            // 
            textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox1.BackColor = System.Drawing.Color.LavenderBlush;
            textBox1.Location = new System.Drawing.Point(8, 216);
            textBox1.Margin = new Padding(4, 4, 4, 4);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.ScrollBars = ScrollBars.Both;
            textBox1.Size = new System.Drawing.Size(488, 233);
            textBox1.TabIndex = 288;
            // 
            // errorProvider1
            // 
            errorProvider1.ContainerControl = this;
            // 
            // button4
            // 
            button4.BackColor = System.Drawing.Color.Gainsboro;
            button4.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button4.FlatStyle = FlatStyle.Flat;
            button4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            button4.Location = new System.Drawing.Point(25, 395);
            button4.Margin = new Padding(4, 4, 4, 4);
            button4.Name = "button4";
            button4.Size = new System.Drawing.Size(164, 35);
            button4.TabIndex = 301;
            button4.Text = "Ustaw domyślne";
            button4.UseVisualStyleBackColor = false;
            button4.Click += button4_Click;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(225, 18);
            label10.Margin = new Padding(4, 0, 4, 0);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(60, 20);
            label10.TabIndex = 302;
            label10.Text = "Nazwa";
            // 
            // button5
            // 
            button5.BackColor = System.Drawing.Color.Gainsboro;
            button5.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button5.FlatStyle = FlatStyle.Flat;
            button5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            button5.Location = new System.Drawing.Point(227, 452);
            button5.Margin = new Padding(4, 4, 4, 4);
            button5.Name = "button5";
            button5.Size = new System.Drawing.Size(100, 35);
            button5.TabIndex = 303;
            button5.Text = "Stop";
            button5.UseVisualStyleBackColor = false;
            button5.Click += button5_Click;
            // 
            // timerClosePort
            // 
            timerClosePort.Tick += timerClosePort_Tick;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(107, 467);
            label11.Margin = new Padding(2, 0, 2, 0);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(82, 20);
            label11.TabIndex = 305;
            label11.Text = "Włączony";
            // 
            // led1
            // 
            led1.BackColor = System.Drawing.Color.Transparent;
            led1.Clickable = false;
            led1.Location = new System.Drawing.Point(45, 452);
            led1.Margin = new Padding(0, 0, 0, 0);
            led1.MaximumSize = new System.Drawing.Size(41, 54);
            led1.MinimumSize = new System.Drawing.Size(41, 41);
            led1.Name = "led1";
            led1.RodzajLEDy = LED.LEDTypes.BLUE;
            led1.ShowText = false;
            led1.Size = new System.Drawing.Size(41, 41);
            led1.StanLedy = LED.LEDState.OFF;
            led1.TabIndex = 306;
            led1.Text = "led1";
            // 
            // panel3
            // 
            panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            panel3.Controls.Add(panel2);
            panel3.Controls.Add(led1);
            panel3.Controls.Add(label5);
            panel3.Controls.Add(label11);
            panel3.Controls.Add(comboBoxCom);
            panel3.Controls.Add(button5);
            panel3.Controls.Add(label1);
            panel3.Controls.Add(label10);
            panel3.Controls.Add(comboBoxBaud);
            panel3.Controls.Add(button4);
            panel3.Controls.Add(label4);
            panel3.Controls.Add(panel1);
            panel3.Controls.Add(comboBoxParity);
            panel3.Controls.Add(button3);
            panel3.Controls.Add(label6);
            panel3.Controls.Add(comboBoxLineEnd);
            panel3.Controls.Add(label7);
            panel3.Controls.Add(label9);
            panel3.Controls.Add(comboBoxBits);
            panel3.Controls.Add(label12);
            panel3.Controls.Add(label8);
            panel3.Controls.Add(comboBoxStopBits);
            panel3.Dock = DockStyle.Fill;
            panel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            panel3.Location = new System.Drawing.Point(0, 0);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(875, 664);
            panel3.TabIndex = 307;
            // 
            // SerialPortConfig
            // 
            AutoScaleMode = AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(875, 664);
            Controls.Add(panel3);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            Margin = new Padding(4, 4, 4, 4);
            MinimumSize = new System.Drawing.Size(813, 599);
            Name = "SerialPortConfig";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Konfiguracja portu szeregowego";
            FormClosing += SerialPortConfig_FormClosing;
            Load += SerialPortConfig_Load;
            panel2.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)errorProvider1).EndInit();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
