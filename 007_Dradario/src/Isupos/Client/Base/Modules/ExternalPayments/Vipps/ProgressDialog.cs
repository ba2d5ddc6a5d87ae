/*
 * Shows a topmost payment-progress window with a status label, action buttons and, once a URL is
 * shown, an embedded Chromium browser. Other threads drive it through public methods, most of
 * which marshal onto the UI thread when needed. The buttons do no payment work themselves: they
 * call the caller-supplied Cancel, ChangeToQrCode, ChangeToPhoneNumber and DetachtPayment
 * delegates, then swap the choices for a single Close button. The two volatile flags are read at
 * click or call time, so setting them changes behaviour from then on. Closing the form deletes the
 * temporary QR-code pages written by QrCodeHandler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dradario.Bribera.Translation;
using CefSharp;
using CefSharp.WinForms;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
	public class ProgressDialog : Form
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
		private ChromiumWebBrowser _browser;
		/// <summary>
		/// Gates the cancel, change-to-QR and change-to-phone clicks; while false those clicks do
		/// nothing at all.
		/// </summary>
		private volatile bool _enableToChangeReservationWay = true;
		/// <summary>
		/// Once enabled by EnableSelfFocusTimer, it re-activates and raises the window every 10
		/// seconds so it stays in front.
		/// </summary>
		private readonly Timer _egoTimer = new Timer();
		private Timer detachTimer = new Timer();
		/// <summary>
		/// Kept so that a later EnableDetachedPayment call can unsubscribe the previous tick
		/// handler before adding its own, leaving one handler on the timer.
		/// </summary>
		private EventHandler _detachTickHandler;

		/// <summary>
		/// When true it allows to detach the payment process from this GUI.
		/// E.g. in Vipps where we have defined to do so.
		/// </summary>
		private volatile bool _allowDetachedPayment = true;

		private IContainer components;

		private Button btnCancel;

		private Label lblStatus;

		private Button btnClose;

		private Button btnChangeToQr;

		private Button btnChangeToCellphone;

		private Panel statusPanel;

		private Button detachBtn;

		/// <summary>
		/// Sometimes allow it to be detached from the GUI pop up and keep the payment ongoing in the background.
		/// </summary>
		public Action DetachtPayment { get; set; }

		public ProgressDialog()
		{
			InitializeComponent();
			Manager.Initialize(this);
			// Close sits exactly on Cancel and the phone button on the QR button, so each pair
			// shares one slot and the show methods make only one of each pair visible.
			btnClose.Visible = false;
			btnClose.Top = btnCancel.Top;
			btnClose.Left = btnCancel.Left;
			lblStatus.Text = "";
			btnChangeToCellphone.Top = btnChangeToQr.Top;
			btnChangeToCellphone.Left = btnChangeToQr.Left;
			btnChangeToCellphone.Visible = false;
			btnChangeToQr.Visible = false;
			// For self-service cashiers ShowProgressDialog is false, so Cancel starts disabled;
			// the generated QR page then carries its own cancel and phone links instead.
			btnCancel.Enabled = Settings.ShowProgressDialog;
			FormClosing += delegate (object a, FormClosingEventArgs b)
			{
				QrCodeHandler.CleanUp();
			};
			_egoTimer.Enabled = false;
			// 10 seconds converts to an interval of 10000 ms.
			_egoTimer.Interval = (int)TimeSpan.FromSeconds(10).TotalMilliseconds;
			_egoTimer.Tick += delegate (object a, EventArgs b)
			{
				if (InvokeRequired)
				{
					Invoke((MethodInvoker)delegate
					{
						Activate();
						BringToFront();
						Focus();
					});
					return;
				}
				Activate();
				BringToFront();
				Focus();
			};
		}

		public Action ChangeToQrCode { get; set; }

		public Action Cancel { get; set; }

		public Func<Task> ChangeToPhoneNumber { get; set; }

		public void EnableSelfFocusTimer()
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)delegate
				{
					_egoTimer.Enabled = true;
				});
				return;
			}
			_egoTimer.Enabled = true;
		}

		public void SetEnableToChangeReservationWay(bool enable)
		{
			_enableToChangeReservationWay = enable;
		}

		public void SetEnableDetachPayment(bool enable)
		{
			_allowDetachedPayment = enable;
		}

		public void SetText(string text)
		{
			if (InvokeRequired)
			{
				// Invokes through the label, which belongs to the same UI thread as the form.
				lblStatus.Invoke((MethodInvoker)delegate
				{
					lblStatus.Text = text;
				});
			}
			else
			{
				lblStatus.Text = text;
			}
		}

		public void ShowClose()
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)delegate
				{
					btnCancel.Visible = false;
					btnClose.Visible = true;
				});
			}
			else
			{
				btnCancel.Visible = false;
				btnClose.Visible = true;
			}
		}

		public void NiceClose()
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)delegate
				{
					btnCancel.Visible = false;
					btnClose.Visible = true;
					Close();
				});
			}
			else
			{
				btnCancel.Visible = false;
				btnClose.Visible = true;
				Close();
			}
		}

		public void EnableChangeToCellphone()
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)delegate
				{
					btnChangeToCellphone.Visible = true;
					btnChangeToQr.Visible = false;
				});
			}
			else
			{
				btnChangeToCellphone.Visible = true;
				btnChangeToQr.Visible = false;
			}
		}

		public void EnableChangeToQr()
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)delegate
				{
					btnChangeToCellphone.Visible = false;
					btnChangeToQr.Visible = true;
				});
			}
			else
			{
				btnChangeToCellphone.Visible = false;
				btnChangeToQr.Visible = true;
			}
		}

		/// <summary>
		/// When enableDetachedPayment is set, the detach timer runs without checking the page
		/// source, so the detach button appears after the first 2-second tick.
		/// </summary>
		public void ShowEmbeddedQrCode(string url, bool enableDetachedPayment)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)delegate
				{
					ShowUrl(url);
					if (enableDetachedPayment)
					{
						EnableDetachedPayment(inspectSource: false);
					}
				});
			}
			else
			{
				ShowUrl(url);
				if (enableDetachedPayment)
				{
					EnableDetachedPayment(inspectSource: false);
				}
			}
		}

		public void ShowMobileNumber(string url)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)delegate
				{
					ShowUrl(url);
					// Detach is offered here only for a blank URL when long-living terminal
					// transactions are enabled, and then the page source is inspected first.
					if (string.IsNullOrWhiteSpace(url) && TerminalTransaction.LongLivingEnabled)
					{
						EnableDetachedPayment();
					}
				});
			}
			else
			{
				ShowUrl(url);
				if (string.IsNullOrWhiteSpace(url) && TerminalTransaction.LongLivingEnabled)
				{
					EnableDetachedPayment();
				}
			}
		}

		private void btnChangeToQr_Click(object sender, EventArgs e)
		{
			if (_enableToChangeReservationWay)
			{
				ChangeToQrCode?.Invoke();
				SetText(Manager.Tr("Växlar till QR-kod betalning"));
				if (InvokeRequired)
				{
					Invoke((MethodInvoker)delegate
					{
						btnCancel.Visible = false;
						btnClose.Visible = true;
						btnChangeToCellphone.Visible = false;
						btnChangeToQr.Visible = false;
					});
				}
				else
				{
					btnCancel.Visible = false;
					btnClose.Visible = true;
					btnChangeToCellphone.Visible = false;
					btnChangeToQr.Visible = false;
				}
			}
		}

		private void btnChangeToCellphone_Click(object sender, EventArgs e)
		{
			if (_enableToChangeReservationWay)
			{
				// The returned task is not waited on, so the status text and buttons change at
				// once.
				ChangeToPhoneNumber?.Invoke();
				SetText(Manager.Tr("Växlar till telefonnr betalning"));
				if (InvokeRequired)
				{
					Invoke((MethodInvoker)delegate
					{
						btnCancel.Visible = false;
						btnClose.Visible = true;
						btnChangeToCellphone.Visible = false;
						btnChangeToQr.Visible = false;
					});
				}
				else
				{
					btnCancel.Visible = false;
					btnClose.Visible = true;
					btnChangeToCellphone.Visible = false;
					btnChangeToQr.Visible = false;
				}
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			if (_enableToChangeReservationWay)
			{
				// Unlike the two change handlers, this one sets the status text before calling the
				// delegate.
				SetText(Manager.Tr("Avbryter köp"));
				Cancel?.Invoke();
				if (InvokeRequired)
				{
					Invoke((MethodInvoker)delegate
					{
						btnCancel.Visible = false;
						btnClose.Visible = true;
						btnChangeToCellphone.Visible = false;
						btnChangeToQr.Visible = false;
					});
				}
				else
				{
					btnCancel.Visible = false;
					btnClose.Visible = true;
					btnChangeToCellphone.Visible = false;
					btnChangeToQr.Visible = false;
				}
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The first call, while the label is still visible, turns the dialog into a browser view;
		/// later calls only navigate the existing browser, and nothing happens if no browser was
		/// created.
		/// </summary>
		private void ShowUrl(string url)
		{
			if (lblStatus.Visible)
			{
				// The form grows 150 wider, the panel loses the label's height and moves down by
				// it, and the form grows by panel width minus label height. For example, with a
				// label 200 high and a panel 683 wide, the form grows by 483 and moves up by 241,
				// clamped so its top stays at or below 0.
				Width += 150;
				int num = lblStatus.Height;
				int top = statusPanel.Top;
				var left = statusPanel.Left;
				lblStatus.Visible = false;
				statusPanel.Height -= num;
				statusPanel.Top += num;
				Height += statusPanel.Width - num;
				// Reset Y position
				var yDif = Location.Y - (statusPanel.Width - num) / 2;
				Location = new Point(Location.X, yDif > 0 ? yDif : 0);
				// A square host panel with side equal to the status panel's width, placed at the
				// status panel's old position, holds the browser.
				var parentPanel = new Panel
				{
					Top = top,
					Left = left,
					Height = statusPanel.Width,
					Width = statusPanel.Width,
					Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top),
					BackColor = statusPanel.BackColor
				};

				_browser = new ChromiumWebBrowser(url)
				{
					Dock = DockStyle.Fill,
					BackColor = Color.Beige
				};
				parentPanel.Controls.Add(_browser);
				Controls.Add(parentPanel);
			}
			else
			{
				_browser?.LoadUrl(url);
			}
		}

		/// <summary>
		/// By default the button appears only after the page source stops looking like the entry
		/// page. It is enabled either when the source is 100 characters or shorter, or when it
		/// contains "status". Otherwise the timer polls again every 2 seconds.
		/// </summary>
		public void EnableDetachedPayment(bool inspectSource = true)
		{
			if (!_allowDetachedPayment)
			{
				return;
			}

			detachBtn.Enabled = false;

			try
			{
				// Removing before adding keeps exactly one click subscription however many times
				// this is called.
				detachBtn.Click -= DetachBtn_Click;
				detachBtn.Click += DetachBtn_Click;
			}
			catch (Exception ex)
			{
				Log.Fatal(ex);
			}

			detachTimer.Interval = 2000;
			detachTimer.Tick -= _detachTickHandler;
			// The handler captures this call's inspectSource, so the most recent call decides
			// whether the page source is checked.
			_detachTickHandler = async delegate (object sender, EventArgs args)
			{
				// Stopping first keeps ticks from overlapping while the source is awaited; only
				// the retry path restarts the timer.
				detachTimer.Stop();

				if (_browser != null && !_browser.IsDisposed && inspectSource)
				{
					try
					{
						var source = await _browser.GetSourceAsync();
						if (source.Length > 100 && !source.Contains("status"))
						{
							detachTimer.Start();
							return;
						}

						detachBtn.Enabled = true;
						detachBtn.Visible = true;
					}
					catch (Exception ex)
					{
						// After an error the timer stays stopped and the button stays hidden and
						// disabled.
						Log.Fatal(ex);
					}
				}
				else
				{
					detachBtn.Enabled = true;
					detachBtn.Visible = true;
				}

			};
			detachTimer.Tick += _detachTickHandler;

			if (InvokeRequired)
			{
				Invoke((MethodInvoker)delegate
				{
					detachTimer.Start();
				});
			}
			else
			{
				detachTimer.Start();
			}
		}

		private void DetachBtn_Click(object sender, EventArgs args)
		{
			DetachtPayment?.Invoke();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Both timers are disposed before the designer components; any exception from
					// them is swallowed so base disposal still runs.
					_egoTimer.Dispose();
					detachTimer.Dispose();
				}
				catch (Exception)
				{
					// don't care anymore, dispose anyways
				}
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out all buttons inside statusPanel on one bottom row, with Close over Cancel and
		/// the detach button hidden. The detach button's click is wired later by
		/// EnableDetachedPayment. The form has no control box and stays topmost.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new Button();
			this.lblStatus = new Label();
			this.btnClose = new Button();
			this.btnChangeToQr = new Button();
			this.btnChangeToCellphone = new Button();
			this.statusPanel = new Panel();
			this.detachBtn = new Button();
			this.statusPanel.SuspendLayout();
			base.SuspendLayout();
			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnCancel.Location = new Point(402, 212);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(128, 58);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "Avbryt";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.lblStatus.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.lblStatus.BackColor = SystemColors.Info;
			this.lblStatus.BorderStyle = BorderStyle.FixedSingle;
			this.lblStatus.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblStatus.Location = new Point(2, 0);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new Size(528, 200);
			this.lblStatus.TabIndex = 1;
			this.lblStatus.Text = "label1";
			this.lblStatus.TextAlign = ContentAlignment.MiddleCenter;
			this.btnClose.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnClose.Location = new Point(402, 212);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(128, 58);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Stäng";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			this.btnChangeToQr.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btnChangeToQr.Location = new Point(2, 212);
			this.btnChangeToQr.Name = "btnChangeToQr";
			this.btnChangeToQr.Size = new Size(128, 58);
			this.btnChangeToQr.TabIndex = 3;
			this.btnChangeToQr.Text = "Byt till QR kod";
			this.btnChangeToQr.UseVisualStyleBackColor = true;
			this.btnChangeToQr.Click += new EventHandler(this.btnChangeToQr_Click);
			this.btnChangeToCellphone.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btnChangeToCellphone.Location = new Point(98, 212);
			this.btnChangeToCellphone.Name = "btnChangeToCellphone";
			this.btnChangeToCellphone.Size = new Size(128, 58);
			this.btnChangeToCellphone.TabIndex = 4;
			this.btnChangeToCellphone.Text = "Byt till telefonnummer";
			this.btnChangeToCellphone.UseVisualStyleBackColor = true;
			this.btnChangeToCellphone.Click += new EventHandler(this.btnChangeToCellphone_Click);
			this.statusPanel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.statusPanel.BackColor = SystemColors.Control;
			this.statusPanel.Controls.Add(this.detachBtn);
			this.statusPanel.Controls.Add(this.lblStatus);
			this.statusPanel.Controls.Add(this.btnChangeToCellphone);
			this.statusPanel.Controls.Add(this.btnCancel);
			this.statusPanel.Controls.Add(this.btnChangeToQr);
			this.statusPanel.Controls.Add(this.btnClose);
			this.statusPanel.Location = new Point(12, 12);
			this.statusPanel.Name = "statusPanel";
			this.statusPanel.Size = new Size(533, 272);
			this.statusPanel.TabIndex = 5;
			this.detachBtn.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.detachBtn.Location = new Point(205, 212);
			this.detachBtn.Name = "detachBtn";
			this.detachBtn.Size = new Size(191, 58);
			this.detachBtn.TabIndex = 5;
			this.detachBtn.Text = "Parker kvittering og fortsett\r\nbetaling i bakgrunnen";
			this.detachBtn.UseVisualStyleBackColor = true;
			this.detachBtn.Visible = false;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(557, 293);
			base.ControlBox = false;
			base.Controls.Add(this.statusPanel);
			base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			base.Name = "ProgressDialog";
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Vippsbetalning";
			base.TopMost = true;
			this.statusPanel.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
