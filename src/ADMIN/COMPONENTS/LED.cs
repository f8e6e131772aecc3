/*
 * Shows an LED as a zoomed bitmap in a docked panel, with an optional caption label above it,
 * inside a fixed-width WinForms user control. The colour (LEDTypes) and the on/off state
 * (LEDState) are kept in two fields. Every property or method that changes them ends in
 * ustawStanLedy, which picks the colour's OFF/ON bitmap pair, and then wypelnijLede, which picks
 * one bitmap by state. Clicks on the panel are raised again as the control's own Click event and,
 * when Clickable is set, also toggle the state.
 */
using ADMIN.Properties;
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;

namespace ADMIN.COMPONENTS
{
    public class LED : UserControl
    {
        /// <summary>
        /// Writing this public field directly changes the state but does not refresh the image;
        /// StanLedy and the set methods do refresh it.
        /// </summary>
        public LEDState _stanLEDy = LEDState.OFF;
        /// <summary>
        /// Writing this field directly also skips the image refresh that RodzajLEDy performs.
        /// </summary>
        public LEDTypes _rodzajLEDy = LEDTypes.NO_ACTIVE;
        public Label label1;
        public Panel Leda;
        /// <summary>
        /// Read only by panel1_Click; with the default false, clicks raise Click but leave the
        /// state unchanged.
        /// </summary>
        public bool _clickable = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public LED()
        {
            InitializeComponent();
            // This runs after InitializeComponent has attached panel1_Click, so a click toggles
            // the LED first and then raises Click.
            this.Leda.Click += new System.EventHandler(this.MyControl_Click);

        }

        public LEDTypes RodzajLEDy
        {
            get
            {
                return this._rodzajLEDy;
            }
            set
            {
                _rodzajLEDy = value;
                // Reapplies the image, so recolouring a lit LED shows the new colour's ON bitmap
                // at once.
                ustawStanLedy();
            }
        }

        public LEDState StanLedy
        {
            get
            {
                return this._stanLEDy;
            }
            set
            {
                _stanLEDy = value;
                // Unlike SetLEDON and SetLEDOFF, this reloads the image even when the value is
                // unchanged.
                ustawStanLedy();
            }
        }


        public Boolean isON
        {
            get
            {
                return this._stanLEDy == LEDState.ON;
            }
        }

        public Boolean isOFF
        {
            get
            {
                return this._stanLEDy == LEDState.OFF;
            }
        }


        public Boolean Clickable
        {
            get
            {
                return this._clickable;
            }
            set
            {
                this._clickable = value;
            }
        }


        /// <summary>
        /// The getter reads label1.Visible, which in WinForms is also false while the control
        /// itself is not shown.
        /// </summary>
        public Boolean ShowText
        {
            get
            {
                return this.label1.Visible;
            }
            set
            {
                if (value == true) {
                    // 44 and 33 are the MaximumSize and MinimumSize set in InitializeComponent;
                    // the 31 px panel stays docked at the bottom and the label takes the space at
                    // the top.
                    this.Height = 44;
                    this.label1.Visible = true;
                } else {
                    this.Height = 33;
                    this.label1.Visible = false;
                }
            }
        }


        /// <summary>
        ///  Toogli stan. Ze stanYa OFF do stanuON
        /// </summary>
        public void ToggleLED()
        {
            if (this._stanLEDy == LEDState.OFF)
                this._stanLEDy = LEDState.ON;
            else
                this._stanLEDy = LEDState.OFF;
            // Always reloads the image, because the state changes on every call.
            ustawStanLedy();
        }

        /// <summary>
        /// Ustaw stan na ON
        /// </summary>
        public void SetLEDON()
        {
            // Skips the image reload when the LED is already ON.
            if (this._stanLEDy != LEDState.ON)
            {
                this._stanLEDy = LEDState.ON;
                ustawStanLedy();
            }
        }

        /// <summary>
        /// Ustaw stan na OFF
        /// </summary>
        public void SetLEDOFF()
        {
            if (this._stanLEDy != LEDState.OFF) {
                this._stanLEDy = LEDState.OFF;
                ustawStanLedy();
            }
            
        }

        /// <summary>
        /// Ustaw stan z boolean. TRUE == LEDSTATE.ON
        /// </summary>
        /// <param name="isOn"></param>
        public void SetLEDbyBool(Boolean isOn)
        {
            if (isOn)
                SetLEDON();
            else
                SetLEDOFF();
        }


        /// <summary>
        /// WywolANA gdy zmienia sie stan diody. Ustawia diody na danjacym stanie oraz z podanym rodzajem.
        /// Jakie obrazki i ikony ma zaladowac z resourceow zeby pokazac stan oraz wybrany rodzaj diody.
        /// </summary>
        public void ustawStanLedy()
        {
            // A type value outside these cases leaves the current image as it is.
            switch (this._rodzajLEDy)
            {
                case LEDTypes.NO_ACTIVE:
                    // The same bitmap is passed for both states, so ON and OFF look alike for
                    // NO_ACTIVE.
                    wypelnijLede(global::ADMIN.Properties.Resources.B_LED_not_avail, global::ADMIN.Properties.Resources.B_LED_not_avail);
                    break;
                case LEDTypes.RED:
                    wypelnijLede(global::ADMIN.Properties.Resources.R_LED_OFF, global::ADMIN.Properties.Resources.R_LED_ON);
                    break;
                case LEDTypes.GREEN:
                    wypelnijLede(global::ADMIN.Properties.Resources.G_LED_OFF, global::ADMIN.Properties.Resources.G_LED_ON);
                    break;
                case LEDTypes.BLUE:
                    wypelnijLede(global::ADMIN.Properties.Resources.B_LED_OFF, global::ADMIN.Properties.Resources.B_LED_ON);
                    break;
                case LEDTypes.YELLOW:
                    wypelnijLede(global::ADMIN.Properties.Resources.Y_LED_OFF, global::ADMIN.Properties.Resources.Y_LED_ON);
                    break;
                case LEDTypes.GRAY:
                    wypelnijLede(global::ADMIN.Properties.Resources.GRAY_LED_OFF, global::ADMIN.Properties.Resources.GRAY_LED_ON);
                    break;
            }




        }

        /// <summary>
        /// Laduje do Leda dany zasob, zaleznie od stanu diody daj for on albo off
        /// </summary>
        /// <param name="offBitmap">Resource jak powinna wygladac dioda gdy jest OFF</param>
        /// <param name="onBitmap">Resource jak powinna wygladac dioda gdy jest ON</param>
        private void wypelnijLede( Bitmap offBitmap, Bitmap onBitmap)
        {
            // Any state other than OFF shows the ON bitmap.
            if (this._stanLEDy == LEDState.OFF)
                Leda.BackgroundImage = offBitmap;
            else
                Leda.BackgroundImage = onBitmap;
        }

        private void LED_Load(object sender, EventArgs e)
        {

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

     
        private void panel1_Click(object sender, EventArgs e)
        {
            if (this._clickable == true)
                ToggleLED();
        }

        /// <summary>
        /// Makes Text visible and saved in the designer; the text is held by label1, so ShowText
        /// false hides it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always), Browsable(true), DesignerSerializationVisibility
        (DesignerSerializationVisibility.Visible), Bindable(true)]

        public override String Text {
            get { return label1.Text; }
            set { label1.Text = value; }
        }

        private void panel1_ForeColorChanged(object sender, EventArgs e)
        {
            // Copies this control's ForeColor, not the panel's, whenever the panel's ForeColor
            // changes.
            label1.ForeColor = ForeColor;
        }

        public enum LEDState
        {
            OFF = 0, ON = 1
        }

        public enum LEDTypes
        {
            NO_ACTIVE = 0, RED = 1, GREEN = 2, BLUE = 3, YELLOW = 4, GRAY = 5
        }

        // Re-publish the OnClick event handler.
      
        public void MyControl_Click(Object obj, System.EventArgs ea)
        {
            // Raises Click on the LED control itself, so subscribers receive the control as
            // sender.
            OnClick(ea);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The panel starts with the not-available image, matching the NO_ACTIVE default of
        /// _rodzajLEDy.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.Leda = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // Leda
            // 
            this.Leda.BackgroundImage = global::ADMIN.Properties.Resources.B_LED_not_avail;
            this.Leda.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.Leda.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Leda.Location = new System.Drawing.Point(0, 13);
            this.Leda.Margin = new System.Windows.Forms.Padding(0);
            this.Leda.Name = "Leda";
            this.Leda.Size = new System.Drawing.Size(31, 31);
            this.Leda.TabIndex = 1;
            this.Leda.ForeColorChanged += new System.EventHandler(this.panel1_ForeColorChanged);
            this.Leda.Click += new System.EventHandler(this.panel1_Click);
            this.Leda.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // LED
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Leda);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MaximumSize = new System.Drawing.Size(31, 44);
            this.MinimumSize = new System.Drawing.Size(31, 33);
            this.Name = "LED";
            this.Size = new System.Drawing.Size(31, 44);
            this.Load += new System.EventHandler(this.LED_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
