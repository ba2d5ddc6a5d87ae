/*
 * Shows the current receipt on a customer-facing monitor over a background image that a Background
 * instance rotates. ShowOnMonitor places the borderless form on the given screen, maximizes it,
 * applies the font size and total-row settings, and forces the Closed state. ResetToStatus folds
 * every status into Closed or Working. On a change, it resets the rotator with the configured
 * settings, or with empty ones on black, and ResizeReceiptElement then sets visibility and splits
 * the form between the receipt and the side image panel. Each image that Background reports
 * arrives in OnChangeBackgroundEvent, which loads it onto the form or onto that panel.
 */
using System;
using System.Windows.Forms;
using Dradario.Isupos.UiManager.Gui;
using log4net;
using System.Reflection;
using System.Linq;
using System.IO;
using System.Drawing;

namespace Dradario.Isupos.Client.Base.Modules
{
  public class VGADisplay : ISUGuiForm
  {
    static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private const int MEGA_BYTES_100 = 1048576 * 100; // = 104857600

        public static VGADisplay ExternalMonitor;

    public BackgroundImageSettings BackgroundSettings { get; set; } // Background settings
    public ReceiptContainerLocationEnum ReceiptContainerLocation { get; set; } // Location for recepit control

    private int _fontSizePercent = 100;

    protected string previousImageFile;
    protected readonly Color DEFAULT_BACKCOLOR = Color.Ivory;

    // Sets the font size in percent
    public int FontSizePercent
    {
      get
      {
        return _fontSizePercent;
      }
      // For example, 0 or -5 becomes 1, while 150 stays 150.
      set
      {
        // Keeps the value from getting zero or negative..
        _fontSizePercent = value > 0 ? value : 1;
      }
    }
    // If true the Totalsum (with rounding) row is shown...
    public bool ShowTotalRounding { get; set; }
    // If true the Totalsum without rounding...
    public bool ShowTotalNoRounding { get; set; }

    protected const int MARGIN_WIDTH = 12;
    // Just one instance of the Background Class
    protected Background b = new Background();
    /// <summary>
    /// Target for background images when ImageLocation is not Background; it is sized and shown
    /// only by ResizeReceiptElement.
    /// </summary>
    System.Windows.Forms.Panel imagePanel = new System.Windows.Forms.Panel();

    private StatusEnum currentStatus;

    public VGADisplay()
    {
      InitializeComponent();
      Dradario.Bribera.Translation.Manager.Initialize(this);

      base.InitializeISUGui();
      
      // Subscribe to Background's event so it can change the background picture
      b.ChangeBackgroundEvent += new EventHandler<ChangeBackgroundEventArgs>(OnChangeBackgroundEvent);

      // Default font size = 100%
      FontSizePercent = 100;
      // Display all Total sum rows by default...
      ShowTotalRounding = true;
      ShowTotalNoRounding = true;
      // New Panel for Display to the side of a receipt
      imagePanel.Visible = false;
      // The default settings have no directory, so a Working reset made before real settings are
      // assigned finds no images.
      BackgroundSettings = new BackgroundImageSettings();
      Controls.Add(this.imagePanel);
    }

    private void OnChangeBackgroundEvent(object sender, ChangeBackgroundEventArgs e)
    {
      Control control;
      // The target comes from this form's BackgroundSettings, not from the settings handed to
      // Background, so the Closed reset clears the same control that the configured location uses.
      if (BackgroundSettings.ImageLocation == ImageLocation.Background)
      {
        control = this;
      }
      else
      {
        control = imagePanel;
      }
      if (File.Exists(e.Filename))
      {
        try
        {
          FileInfo fileInfo = new FileInfo(e.Filename);
          // Files over 100 MB are logged and skipped, which leaves the current image in place.
          if (fileInfo.Length > MEGA_BYTES_100)
          {
            log.ErrorFormat("Image size is too big to load {0}", e.Filename);
          }
          else
          {
            // The previous image is disposed once the new one is in place.
            Image previousImage = control.BackgroundImage;
            control.BackgroundImage = Image.FromFile(e.Filename, true);
            if (previousImage != null)
            {
              previousImage.Dispose();
            }
            control.BackgroundImageLayout = BackgroundSettings.ImageLayout;
          }
        }
        catch (OutOfMemoryException)
        {
          // Image.FromFile also throws OutOfMemoryException for files it cannot decode as images,
          // so unreadable files end up here too.
          control.BackgroundImage = null;
          control.BackgroundImageLayout = ImageLayout.None;
          log.ErrorFormat("OutOfMemory thrown on image {0}", e.Filename);
        }
      }
      else
      {
        // A missing file, or the no-image name Background sends when it found none, clears the
        // image.
        control.BackgroundImage = null;
      }
    }

    public void ShowOnMonitor(Screen sc)
    {
      // Set the application window on a specific monitor
      this.FormBorderStyle = FormBorderStyle.None;
      this.BackColor = DEFAULT_BACKCOLOR;

      // The position comes from the screen bounds, and the start position is manual, so the form
      // opens on that monitor.
      this.Left = sc.Bounds.Left;
      this.Top = sc.Bounds.Top;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      // Going through Normal makes the Maximized assignment a real change even when the form was
      // already maximized, so it maximizes on the chosen screen.
      this.WindowState = FormWindowState.Normal;
      this.WindowState = FormWindowState.Maximized;
      this.Show();

      // Font and total-row settings are applied here, after Show, so the properties must be set
      // before this method is called.
      receiptContent.ResizeFont(FontSizePercent);

      receiptContent.ShowTotalSumFields(ShowTotalRounding, ShowTotalNoRounding);

      // Forced so the Closed state is applied even when currentStatus already equals Closed.
      ResetToStatus(StatusEnum.Closed, true); //Show Closed background
    }
         
    public void ResetToStatus(StatusEnum status)
    {
      ResetToStatus(status, false);
    }

    // Reloads the receipt content
    public void UpdateReceiptContent()
    {
      receiptContent.ReloadReceiptContent();
    }

        private void ResetToStatus(StatusEnum status, bool forceReset)
    {
            // Finish, Pending and any other non-Closed status all become Working.
            StatusEnum newStatus = StatusEnum.Working; // Becomes the new status

            if (status == StatusEnum.Closed)
            {
                newStatus = StatusEnum.Closed;
            }

            // Do nothing if no changes are to be made (force reset always true at startup)
            if (!forceReset && newStatus == currentStatus)
            {
                // No changes to be made
                return;
            }

            // Reached only on a change or a forced reset; switching among non-Closed statuses
            // returns early above, leaving visibility and layout as they were.
            if (newStatus != StatusEnum.Closed)
            { // Working
                // Reset stops any running rotation timer, reloads the image list and reports the
                // first image at once.
                b.Reset(BackgroundSettings);
                this.BackColor = BackgroundSettings.BackColor;
                currentStatus = StatusEnum.Working;
            }
            else
            { // Closed
                // With no directory and no rotation, Background finds no files and reports no
                // image, so the target is cleared.
                b.Reset(new BackgroundImageSettings() { BackColor = Color.Black, FilePattern = "", ImageDirectory = "", RotationTimeout = 0 });
                this.BackColor = Color.Black;
                currentStatus = StatusEnum.Closed;
            }

            // Passes the original status, not newStatus, so receipt visibility follows Finish or
            // Pending too.
            ResizeReceiptElement(status);
    }

    protected void ResizeReceiptElement(StatusEnum status)
    {
      switch (status)
      {
        case StatusEnum.Closed:
          receiptContent.Visible = false;
          break;
        case StatusEnum.Finish:
          receiptContent.Visible = true;
          break;
        case StatusEnum.Pending:
          receiptContent.Visible = true;
          break;
        case StatusEnum.Working:
          receiptContent.Visible = true;
          break;
        default:
          receiptContent.Visible = false;
          break;
      }

      // The side panel shows only for Beside images, a visible receipt and a half-width layout.
      imagePanel.Visible = BackgroundSettings.ImageLocation == ImageLocation.Beside && receiptContent.Visible && ReceiptContainerLocation != ReceiptContainerLocationEnum.Fullscreen;

      // Example with a form 1024 pixels wide: Left gives the receipt x=12 and width 500, and the
      // panel x=524 and width 488; Right mirrors this; Fullscreen gives the receipt width 1000 and
      // leaves the panel untouched.
      switch (ReceiptContainerLocation)
      {
        case ReceiptContainerLocationEnum.Left:
          receiptContent.Top = MARGIN_WIDTH;
          receiptContent.Left = MARGIN_WIDTH;
          receiptContent.Width = (this.Width / 2) - MARGIN_WIDTH;
          receiptContent.Height = this.Height - MARGIN_WIDTH - MARGIN_WIDTH;
          imagePanel.Top = MARGIN_WIDTH;
          imagePanel.Left = (this.Width / 2) + MARGIN_WIDTH;
          imagePanel.Width = (this.Width / 2) - MARGIN_WIDTH - MARGIN_WIDTH;
          imagePanel.Height = this.Height - MARGIN_WIDTH - MARGIN_WIDTH;
          break;
        case ReceiptContainerLocationEnum.Right:
          receiptContent.Top = MARGIN_WIDTH;
          receiptContent.Left = (this.Width / 2) + MARGIN_WIDTH;
          receiptContent.Width = (this.Width / 2) - MARGIN_WIDTH - MARGIN_WIDTH;
          receiptContent.Height = this.Height - MARGIN_WIDTH - MARGIN_WIDTH;
          imagePanel.Top = MARGIN_WIDTH;
          imagePanel.Left = MARGIN_WIDTH;
          imagePanel.Width = (this.Width / 2) - MARGIN_WIDTH;
          imagePanel.Height = this.Height - MARGIN_WIDTH - MARGIN_WIDTH;
          break;
        case ReceiptContainerLocationEnum.Fullscreen:
          receiptContent.Top = MARGIN_WIDTH;
          receiptContent.Left = MARGIN_WIDTH;
          receiptContent.Width = this.Width - MARGIN_WIDTH - MARGIN_WIDTH;
          receiptContent.Height = this.Height - MARGIN_WIDTH - MARGIN_WIDTH;
          break;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
        // Setting background's settings to null will make sure possible background timers are disposed
        b.Reset(null);
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components;
    private VGADisplayReceiptViewControl receiptContent;

    /// <summary>
    /// Designer layout; the receipt position and size set here are later overwritten by
    /// ResizeReceiptElement.
    /// </summary>
    private void InitializeComponent()
    {
      this.receiptContent = new VGADisplayReceiptViewControl();
      this.SuspendLayout();
      // 
      // receiptContent
      // 
      this.receiptContent.BackColor = System.Drawing.Color.Ivory;
      this.receiptContent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.receiptContent.Location = new System.Drawing.Point(12, 12);
      this.receiptContent.Name = "receiptContent";
      this.receiptContent.Size = new System.Drawing.Size(260, 145);
      this.receiptContent.TabIndex = 0;
      // 
      // VGADisplay
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.BackColor = System.Drawing.Color.Ivory;
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.ClientSize = new System.Drawing.Size(286, 169);
      this.Controls.Add(this.receiptContent);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "VGADisplay";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "ReceiptCustomerView";
      this.Click += new System.EventHandler(this.ReceiptCustomerView_Click);
      this.ResumeLayout(false);
    }

    #endregion

    private void ReceiptCustomerView_Click(object sender, EventArgs e)
    {

    }
  }
}
