/*
 * Drives a two-row customer-facing text display over a serial port. On opens the port named by a
 * setting. Every Show or Display call builds fixed-width rows with TextRow or SplitTextRow and
 * sends them through DisplayRow, which writes a row-select byte sequence and then the converted
 * text. Two timers hold shared state: clearTimer puts up the logged-off text once after opening,
 * and displayTimer replaces temporary article or correction rows with the running total after a
 * delay. While the port is not open, writes are skipped.
 */
using System;
using System.IO.Ports;
using System.Timers;
using Dradario.Bribera.Translation;
namespace Dradario.Isupos.Client.Base.Modules
{
	public class LCDDisplay
	{
		public DisplayText LoggedOff { get; set; }
		public DisplayText NewCustomer { get; set; }
		public string Port { get; set; }
		public int Speend { get; set; }
		public Parity Parity { get; set; }
		public StopBits StopBits { get; set; }
		public int LineLength { get; set; }
		protected bool active { get; set; }
		/// <summary>
		/// Null until On runs, and every method except Off reads IsOpen on it, so On must be called
		/// first.
		/// </summary>
		protected SerialPort display;

		/// <summary>
		/// Three-second delay set in the constructor; callers start it only after writing their
		/// rows, because DisplayRow stops it.
		/// </summary>
		protected Timer displayTimer;
		protected Timer clearTimer;
		/// <summary>
		/// Total that displayTimer_Elapsed shows on row 2 once the delay ends.
		/// </summary>
		protected decimal tmp_totalSum;
		/// <summary>
		/// Set only by ShowCorrectingArticle; tells the timer handler to also blank row 0, and
		/// cleared by every DisplayRow call.
		/// </summary>
		protected bool sumOnly;

		public LCDDisplay()
		{
			// The default texts take their row size from this value, so changing LineLength later
			// does not resize LoggedOff or NewCustomer.
			LineLength = 20;
			LoggedOff = new DisplayText(LineLength);
			NewCustomer = new DisplayText(LineLength);

			// Align is set before Text because TextRow pads the text when it is assigned; changing
			// Align afterwards does not reformat the stored text.
			LoggedOff.Line1.Align = LineAlign.Center;
			LoggedOff.Line1.Text = Manager.Tr("");
			LoggedOff.Line2.Text = "";

			NewCustomer.Line1.Align = LineAlign.Center;
			NewCustomer.Line1.Text = Manager.Tr("Ny kund");
			NewCustomer.Line2.Text = "";

			displayTimer = new Timer(3000);
			displayTimer.Elapsed += new ElapsedEventHandler(displayTimer_Elapsed);
		}

		public virtual void On()
		{
			try
			{
#pragma warning disable 612, 618
				string port = (string)Cashier.GetSetting("SerialLCDPort");
#pragma warning restore 612, 618

				// An empty setting, or any exception while opening, leaves an unopened port, so
				// IsOpen stays false and all output is skipped.
				if (port != "")
				{
					display = new SerialPort(port, 9600, Parity.None, 8, StopBits.One);
					display.Open();
					display.WriteTimeout = 1000;
				}
				else
				{
					display = new SerialPort();
				}
			}
			catch { display = new SerialPort(); }

			if (display.IsOpen)
			{
				try
				{
					// Sends a fixed five-byte sequence once after opening; a write timeout is
					// swallowed so startup continues.
					byte[] b = { 0x04, 0x01, 0x49, 0x35, 0x17 };
					display.Write(b, 0, 5);
				}
				catch (TimeoutException) { }

				// After one second the handler shows the logged-off text and stops this timer. If
				// the port has closed meanwhile, it returns before stopping, so the timer keeps
				// firing every second.
				clearTimer = new Timer(1000);
				clearTimer.Elapsed += new ElapsedEventHandler(clearTimer_Elapsed);
				clearTimer.Start();
			}
		}

		private void clearTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (!display.IsOpen)
				return;

			clearTimer.Stop();
			ShowClosedMessage();
		}

		public void Off()
		{
			// Unlike the other methods, this accepts a null display, so it can be called before
			// On.
			if (display == null || !display.IsOpen) return;

			ClearDisplay();
			display.Close();
		}

		public void ShowPayment(string type, decimal amount, decimal totalSum)
		{
			if (!display.IsOpen) return;
			// Stopping displayTimer keeps a pending total update from overwriting the payment
			// rows.
			displayTimer.Stop();

			SplitTextRow r1 = new SplitTextRow(LineLength);
			SplitTextRow r2 = new SplitTextRow(LineLength);

			r1.Column1 = type;
			r1.Column2 = String.Format("{0:#0.00}", amount);

			r2.Column1 = Manager.Tr("Totalt");
			r2.Column2 = String.Format("{0:#0.00}", totalSum);

			DisplayRow(0, r1);
			DisplayRow(1, r2);
		}

		public void ShowArticle(string article, decimal quantity, decimal unitPrice, decimal price, decimal totalSum)
		{
			if (!display.IsOpen) return;
			displayTimer.Stop();

			// Example: quantity 1 shows name and price over the total; -2 goes to the correction
			// view; 0, 0.5 or 3 all take the multi-article view.
			if (quantity == 1)
			{
				ShowSingleArticle(article, price, totalSum);
			}
			else if (quantity < 0)
			{
				ShowCorrectingArticle(article, quantity, unitPrice, price, totalSum);
			}
			else
			{
				ShowMultiArticle(article, quantity, unitPrice, price, totalSum);
			}
		}

		protected void ShowMultiArticle(string article, decimal quantity, decimal unitPrice, decimal price, decimal totalSum)
		{
			SplitTextRow r1 = new SplitTextRow(LineLength);
			TextRow r2 = new TextRow(LineLength);

			r1.Column1 = article;
			r1.Column2 = String.Format("{0:#0.00}", price);

			r2.Align = LineAlign.Left;
			// Example: quantity 2.5 and unit price 10 give "2.5 * 10.00"; the text is cut to
			// LineLength.
			r2.Text = String.Format("{0:0.###} * {1:#0.00}", quantity, unitPrice);

			DisplayRow(0, r1);
			DisplayRow(1, r2);

			// The timer start must follow the DisplayRow calls, which stop it. After three seconds
			// row 2 becomes the total while row 0 keeps the article.
			tmp_totalSum = totalSum;
			displayTimer.Start(); // Start timer to remove the multiple rows
		}

		private void displayTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			displayTimer.Stop();
			// Row 0 is blanked only after a correction, leaving just the total; after a
			// multi-article view the article line stays.
			if (sumOnly)
			{
				sumOnly = false;
				TextRow r = new TextRow(LineLength);
				r.Text = "";
				DisplayRow(0, r);
			}

			SplitTextRow r2 = new SplitTextRow(LineLength);
			r2.Column1 = Manager.Tr("Totalt");
			r2.Column2 = String.Format("{0:#0.00}", tmp_totalSum);

			DisplayRow(1, r2);
		}

		protected void ShowSingleArticle(string article, decimal price, decimal totalSum)
		{
			SplitTextRow r1 = new SplitTextRow(LineLength);
			SplitTextRow r2 = new SplitTextRow(LineLength);

			r1.Column1 = article;
			r1.Column2 = String.Format("{0:#0.00}", price);

			r2.Column1 = Manager.Tr("Totalt");
			r2.Column2 = String.Format("{0:#0.00}", totalSum);

			DisplayRow(0, r1);
			DisplayRow(1, r2);
		}

		public void ShowCorrectingArticle(string article, decimal quantity, decimal unitPrice, decimal price, decimal totalSum)
		{
			// Visa artikelnamn och pris på rad 1
			SplitTextRow r1 = new SplitTextRow(LineLength);
			r1.Column1 = article;
			r1.Column2 = String.Format("{0:#0.00}", price);

			// Visa korrigering på rad 2
			// Skriv ungefär "Korr: -1 * 29.95"
			TextRow r2 = new TextRow(LineLength);
			r2.Align = LineAlign.Left;

			// Plus or minus one shows only the translated label; other quantities, e.g. -2 at
			// 29.95, give the detailed form.
			if (quantity != -1 && quantity != 1)
			{
				r2.Text = String.Format("Korr: {0:#.##} * {1:#0.00}", quantity, unitPrice);
			}
			else
			{
				r2.Text = Manager.Tr("Korr");
			}

			// Displayera raderna
			DisplayRow(0, r1);
			DisplayRow(1, r2);

			// Spara undan nya totalsumman, efter ett tag ska denna
			// visas på rad 2 istället för det i korrigeringen
			tmp_totalSum = totalSum;
			// Set after the DisplayRow calls, because each DisplayRow resets sumOnly to false.
			sumOnly = true;
			displayTimer.Start();
		}

		public void ShowReceiptDiscount(decimal totalSum, string text, decimal discount)
		{
			// This and the following Show methods have no IsOpen check of their own; DisplayRow
			// does it and, when open, stops any pending total update.
			SplitTextRow r1 = new SplitTextRow(LineLength);
			r1.Column1 = text;
			// Percent format keeps up to three decimals, e.g. 12.5 gives "12.5%";
			// ShowArticleDiscountAmount differs only in showing a two-decimal amount.
			r1.Column2 = String.Format("{0:0.###}%", discount);

			SplitTextRow r2 = new SplitTextRow(LineLength);
			r2.Column1 = Manager.Tr("Totalt");
			r2.Column2 = String.Format("{0:#0.00}", totalSum);

			DisplayRow(0, r1);
			DisplayRow(1, r2);
		}

		public void ShowTextAndTotal(decimal totalSum, string text)
		{
			TextRow r1 = new TextRow(LineLength);
			r1.Text = text;

			SplitTextRow r2 = new SplitTextRow(LineLength);
			r2.Column1 = Manager.Tr("Totalt");
			r2.Column2 = String.Format("{0:#0.00}", totalSum);

			DisplayRow(0, r1);
			DisplayRow(1, r2);
		}

		public void ShowArticleDiscountAmount(decimal totalSum, string text, decimal discount)
		{
			SplitTextRow r1 = new SplitTextRow(LineLength);
			r1.Column1 = text;
			r1.Column2 = String.Format("{0:#0.00}", discount);

			SplitTextRow r2 = new SplitTextRow(LineLength);
			r2.Column1 = Manager.Tr("Totalt");
			r2.Column2 = String.Format("{0:#0.00}", totalSum);

			DisplayRow(0, r1);
			DisplayRow(1, r2);
		}

		public void ShowArticleDiscountPercent(decimal totalSum, string text, decimal discount)
		{
			SplitTextRow r1 = new SplitTextRow(LineLength);
			r1.Column1 = text;
			r1.Column2 = String.Format("{0:0.###}%", discount);

			SplitTextRow r2 = new SplitTextRow(LineLength);
			r2.Column1 = Manager.Tr("Totalt");
			r2.Column2 = String.Format("{0:#0.00}", totalSum);

			DisplayRow(0, r1);
			DisplayRow(1, r2);
		}

		public void ShowSumOnly(decimal totalSum)
		{
			TextRow r1 = new TextRow(LineLength);
			SplitTextRow r2 = new SplitTextRow(LineLength);

			r1.Text = "";
			r2.Column1 = Manager.Tr("Totalt");
			r2.Column2 = String.Format("{0:#0.00}", totalSum);

			DisplayRow(0, r1);
			DisplayRow(1, r2);
		}

		/// <summary>
		/// Rewrites only row 2, leaving whatever row 0 shows.
		/// </summary>
		public void UpdateSumOnly(decimal totalSum)
		{
			SplitTextRow r2 = new SplitTextRow(LineLength);
			r2.Column1 = Manager.Tr("Totalt");
			r2.Column2 = String.Format("{0:#0.00}", totalSum);

			DisplayRow(1, r2);
		}

		public void ShowClosedMessage()
		{
			if (display.IsOpen)
			{
				DisplayRow(0, LoggedOff.Line1);
				DisplayRow(1, LoggedOff.Line2);
			}
		}

		public void ShowNewCustomerMessage()
		{
			if (display.IsOpen)
			{
				DisplayRow(0, NewCustomer.Line1);
				DisplayRow(1, NewCustomer.Line2);
			}
		}

		public void ClearDisplay()
		{
			// Clearing writes two rows of LineLength spaces, since an empty left-aligned TextRow
			// is padded out.
			if (display.IsOpen)
				DisplayMessage("", "");
		}

		public void DisplayMessage(string r1, LineAlign align1, string r2, LineAlign align2)
		{
			TextRow r = new TextRow(LineLength);
			r.Align = align1;
			r.Text = r1;
			DisplayRow(0, r);

			TextRow row2 = new TextRow(LineLength);
			row2.Align = align2;
			row2.Text = r2;
			DisplayRow(1, row2);
		}

		public void DisplayMessage(string r1, string r2)
		{
			TextRow r = new TextRow(LineLength);
			r.Align = LineAlign.Left;
			r.Text = r1;
			DisplayRow(0, r);

			TextRow row2 = new TextRow(LineLength);
			row2.Align = LineAlign.Left;
			row2.Text = r2;
			DisplayRow(1, row2);
		}

		protected virtual void DisplayRow(int rowNum, TextRow message)
		{
			if (!display.IsOpen)
				return;

			try
			{
				// Every row write cancels a pending delayed total and the correction flag, so
				// callers that want the delay must start displayTimer after writing.
				sumOnly = false;
				displayTimer.Stop();

				// Row 0 selects the first line and any other number the second, each with a fixed
				// five-byte sequence written before the text.
				if (rowNum == 0)
				{
					byte[] b = { 0x04, 0x01, 0x50, 0x31, 0x17 };
					display.Write(b, 0, 5);
				}
				else
				{
					byte[] b = { 0x04, 0x01, 0x50, 0x45, 0x17 };
					display.Write(b, 0, 5);
				}

				// Text goes through the character substitution first; a write timeout drops the
				// row without an error.
				display.Write(correctSwedishCharacters(message.Text));
			}
			catch (TimeoutException) { }

		}

		protected string correctSwedishCharacters(string data)
		{
			// Maps each listed character to a single ASCII code point, e.g. 'Ä' becomes '[' and
			// 'ö' becomes '|'; characters not listed pass through unchanged.
			return data.Replace('#', '\x23').
						Replace('¤', '\x24').
						Replace('É', '\x40').
						Replace('Ä', '\x5B').
						Replace('Ö', '\x5C').
						Replace('Å', '\x5D').
						Replace('Ü', '\x5E').
						Replace('é', '\x60').
						Replace('ä', '\x7B').
						Replace('ö', '\x7C').
						Replace('å', '\x7D').
						Replace('ü', '\x7E');
		}
	}

	/// <summary>
	/// Pair of left-aligned rows of one length, used for the fixed logged-off and new-customer
	/// texts.
	/// </summary>
	public class DisplayText
	{
		public TextRow Line1 { get; set; }
		public TextRow Line2 { get; set; }

		public DisplayText(int rowLength)
		{
			Line1 = new TextRow(rowLength);
			Line2 = new TextRow(rowLength);

			Line1.Align = LineAlign.Left;
			Line2.Align = LineAlign.Left;
		}
	}
	public class TextRow
	{
		protected string _text = "";
		public string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				string txt = value;

				// Cut off too long text
				if (value.Length > this.RowLength) txt = value.Substring(0, this.RowLength);

				switch (this.Align)
				{
					case LineAlign.Right:
						this._text = txt.PadLeft(RowLength, ' ');
						break;
					case LineAlign.Left:
						this._text = txt.PadRight(RowLength, ' ');
						break;
					case LineAlign.Center:
						int length = txt.Length;
						// Example: RowLength 20 and "Ny kund" (7 characters) give start 6, so 6
						// spaces, the text, then 7 spaces; an odd leftover space goes to the
						// right.
						int start = (RowLength - length) / 2;
						this._text = ("".PadLeft(start, ' ') + txt).PadRight(RowLength, ' ');
						break;
					default:
						// LineAlign Right by default
						this._text = txt.PadLeft(RowLength, ' ');
						break;
				}
			}
		}
		public LineAlign Align { get; set; }
		public int RowLength { get; set; }

		public TextRow(int rowLength)
		{
			this.RowLength = rowLength;
		}
	}

	public class SplitTextRow : TextRow
	{
		protected string _column1 = "";
		protected string _column2 = "";

		public SplitTextRow(int rowLength) : base(rowLength) { }

		/// <summary>
		/// Hides the base Text setter from outside code, so the row is built only from Column1 and
		/// Column2.
		/// </summary>
		public new string Text
		{
			get { return this._text; }
			protected set { this._text = value; }
		}

		/// <summary>
		/// Write-only; each set rebuilds the whole row, so the columns can be set in either order.
		/// </summary>
		public string Column1
		{
			set { this._column1 = value; SetText(); }
		}

		public string Column2
		{
			set { this._column2 = value; SetText(); }
		}

		void SetText()
		{
			string c1 = _column1;
			string c2 = _column2;

			if (c1.Length > this.RowLength) c1 = c1.Substring(0, RowLength);

			// Take possible "-" sign and two spaces into account
			if (c2.Length > this.RowLength - 2) c2 = c1.Substring(0, RowLength - 2);
			c2 = "  " + c2; // 2 start spaces

			c1 = c1.PadRight(this.RowLength, ' ');
			// Example: RowLength 20, Column1 "Mjölk" and Column2 "12.50" give "  12.50" (7
			// characters), preceded by the first 13 characters of the padded name; a long name is
			// cut to make room for the price.
			this._text = c1.Substring(0, this.RowLength - c2.Length) + c2;
		}
	}
}
