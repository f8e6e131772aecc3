/*
 * Tests the LED control: switching it on and off, redrawing for each colour, clicks and the
 * caption. Each state or colour change is detected by the inner Leda control receiving a different
 * background image.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ADMIN.COMPONENTS;
using Xunit;

namespace Tests
{
    public class LedTests
    {
        static void ClickLed(LED led)
        {
            // Calls the protected OnClick of the inner control, as a real click would, without a
            // window or mouse.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(led.Leda, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void LED_switches_on_off_and_toggles_and_redraws_for_each_colour()
        {
            LED led = new LED { RodzajLEDy = LED.LEDTypes.GREEN };
            Image off = led.Leda.BackgroundImage;
            led.SetLEDON();
            Assert.True(led.isON);
            // Switching on must swap the picture, not only the flag.
            Assert.NotSame(off, led.Leda.BackgroundImage);
            led.ToggleLED();
            Assert.True(led.isOFF);
            led.ToggleLED();
            led.SetLEDbyBool(false);
            Assert.Equal(LED.LEDState.OFF, led.StanLedy);

            // Every defined colour must give a new picture, even though the LED is off.
            foreach (LED.LEDTypes t in Enum.GetValues(typeof(LED.LEDTypes)))
            {
                Image before = led.Leda.BackgroundImage;
                led.RodzajLEDy = t;
                Assert.NotSame(before, led.Leda.BackgroundImage);
            }
            Image kept = led.Leda.BackgroundImage;
            // An undefined colour value leaves the current picture in place.
            led.RodzajLEDy = (LED.LEDTypes)99;
            Assert.Same(kept, led.Leda.BackgroundImage);
        }

        [Fact]
        public void Click_toggles_only_when_Clickable_and_Click_sees_the_new_state()
        {
            LED led = new LED();
            int clicks = 0; bool seenOn = false;
            led.Click += (s, e) => { clicks++; seenOn = led.isON; };
            // Not clickable by default: Click is still raised, as the count of 2 shows, but the
            // state stays off.
            ClickLed(led);
            Assert.True(led.isOFF);
            led.Clickable = true;
            ClickLed(led);
            Assert.True(led.isON);
            // The handler sees the LED already on, so the toggle happens before Click is raised.
            Assert.True(seenOn);
            Assert.Equal(2, clicks);
        }

        [Fact]
        public void ShowText_shows_the_caption_above_the_diode()
        {
            using (Form f = new Form())
            {
                LED led = new LED { Text = "COM" };
                f.Controls.Add(led);
                // Shown so layout runs; the height grows from 33 to 44 when the caption appears.
                f.Show();
                led.ShowText = false;
                Assert.Equal(new object[] { false, 33 }, new object[] { led.ShowText, led.Height });
                led.ShowText = true;
                Assert.Equal(new object[] { true, 44, "COM" }, new object[] { led.ShowText, led.Height, led.label1.Text });
            }
        }
    }
}
