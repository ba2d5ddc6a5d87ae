/*
 * Drives a serial customer display with 20-character lines. On opens the configured port and
 * starts a one-second timer that shows the closed message once the port is open. DisplayRow writes
 * a row prefix followed by the text, mapped byte by byte through correctSwedishCharacters. When
 * displayTimer fires, it blanks the first row if sumOnly is set and writes the total to the
 * second. Every write is skipped while the port is closed, and write timeouts are swallowed.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Timers;
using System.Windows;

namespace Dradario.Isupos.Client.Base.Modules
{
    public class PanasonicLCDDisplay : LCDDisplay
    {
        public PanasonicLCDDisplay()
        {
            LineLength = 20;

            LoggedOff = new DisplayText(LineLength);
            NewCustomer = new DisplayText(LineLength);
            
            LoggedOff.Line1.Align = LineAlign.Center;
            LoggedOff.Line1.Text = Translation.Manager.Tr("Stängd");
            LoggedOff.Line2.Text = "";

            NewCustomer.Line1.Align = LineAlign.Center;
            NewCustomer.Line1.Text = Translation.Manager.Tr("Ny kund");
            NewCustomer.Line2.Text = "";

            // Created but not started here; its Elapsed handler stops it again, so each start
            // gives a single refresh after three seconds.
            displayTimer = new Timer(3000); // 3s
            displayTimer.Elapsed += new ElapsedEventHandler(displayTimer_Elapsed);
        }
        public override void On()
        {
            try
            {
                // An empty setting leaves the port unopened, which turns every later write into a
                // no-op.
                string port = (string)Cashier.GetSetting("SerialLCDPort");
                if (port != "")
                {
                    // 9600 baud, no parity, 8 data bits, one stop bit; the one-second write
                    // timeout is set after opening and applies to each later Write.
                    display = new SerialPort(port,9600,Parity.None, 8, StopBits.One);
                    display.Open();
                    display.WriteTimeout = 1000; //timeout
                }
                else
                {
                    display = new SerialPort();
                }
            }
            catch(Exception) // Oops, no com port or cannot open it...
            {
                // Left unopened, as for an empty setting.
                display = new SerialPort();
            }
            if(display.IsOpen)
            {
                try
                {
                    display.Write(new byte[] { 12 }, 0, 1);
                }
                catch (TimeoutException)
                {
                } 

                clearTimer = new Timer(1000);
                clearTimer.Elapsed += new ElapsedEventHandler(clearTimer_Elapsed);
                clearTimer.Start();
            }
        }
        // Clears the extra total row on LCD display
        private void displayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            displayTimer.Stop();
            
            // When sumOnly is set, row 0 is blanked once before the total goes to row 1.
            if (sumOnly)
            {
                sumOnly = false;
                TextRow row = new TextRow(LineLength);
                row.Text = "";
                DisplayRow(0, row);
            }

            SplitTextRow sum = new SplitTextRow(LineLength);
            sum.Column1 = Translation.Manager.Tr("Totalt");
            // At least one integer digit and two decimals, e.g. 5 becomes "5.00" and 0.5 becomes
            // "0.50".
            sum.Column2 = String.Format("{0:#0.00}", tmp_totalSum);
            DisplayRow(1, sum);
        }
        private void clearTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Returns without stopping the timer, so it retries every second while the port is
            // closed; once open, it stops and shows the closed message a single time.
            if (!display.IsOpen)
            {
                return;
            }

            clearTimer.Stop();

            ShowClosedMessage();
        }
        protected override void DisplayRow(int rowNum, TextRow message)
        {
            if (!display.IsOpen)
            {
                return;
            }

            try
            {
                // Any direct write cancels a pending total refresh by clearing sumOnly and
                // stopping displayTimer.
                sumOnly = false;
                displayTimer.Stop();
                
                // Row 0 gets one two-byte prefix and every other row number gets the other, so
                // callers can address only two rows.
                switch (rowNum)
                {
                    case 0: display.Write(new byte[] { 27, 0 }, 0, 2); break;
                    default: display.Write(new byte[] { 27, 20 }, 0, 2); break;
                }
                byte[] data = ConvertToByteArray(message.Text);
                display.Write(data, 0, data.Length);
            }
            catch (TimeoutException)
            {
            }
        }
        public byte correctSwedishCharacters(Char c)
        {
            // Characters without a mapping are cast straight to byte, keeping only their low 8
            // bits.
            byte answ = (byte)c;
            switch (c) {
                case 'å': { answ = 168; } break;
                case 'ä': { answ = 165; } break;
                case 'ö': { answ = 166; } break;
                case 'Å': { answ = 168; } break;
                case 'Ä': { answ = 162; } break;
                case 'Ö': { answ = 163; } break;
            }
            return answ;
        }
        public byte[] ConvertToByteArray(String data)
        {
            List<byte> ba = new List<byte>();
            foreach (Char c in data.ToCharArray())
                ba.Add(correctSwedishCharacters(c));
            return ba.ToArray();
        }
    }
}
