using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace Dradario.Isupos.Client.Base.Modules
{
  public class BackgroundImageSettings
  {
    public int RotationTimeout { get; set; } // > 0: rotate images at this interval (seconds), otherwise no rotation
    public string ImageDirectory { get; set; } // Directory containing our rotating images to show as background
    public string FilePattern { get; set; } // Only look for files matching this pattern
    public Color BackColor { get; set; } // Solid backcolor
    public ImageLayout ImageLayout { get; set; }
    public ImageLocation ImageLocation { get; set; } // Full background or beside the "current" receipt
  }
  /// <summary>
  /// Holds the image list for one settings object and raises ChangeBackgroundEvent with the file to
  /// show, rotating on a WinForms timer.
  /// </summary>
  public class Background
  {

    public event EventHandler<ChangeBackgroundEventArgs> ChangeBackgroundEvent;

    protected BackgroundImageSettings settings { get; set; }

    protected int currentImage;
    protected string[] imageFilenames { get; set; }
    protected Timer changePictureTimer;

    protected virtual void OnChangeBackgroundEvent(ChangeBackgroundEventArgs e)
    {
      // Copied to a local so a handler unsubscribing between the check and the call cannot make it
      // null.
      EventHandler<ChangeBackgroundEventArgs> newBackgroundEvent = ChangeBackgroundEvent;
      if (newBackgroundEvent != null)
      {
        newBackgroundEvent(this, e);
      }
    }

    public void Reset(BackgroundImageSettings resetToSettings)
    {
      // Any running timer is disposed first so two timers never rotate together.
      if (changePictureTimer != null)
      {
        StopTimer();
      }
      if (resetToSettings != null)
      {
        settings = resetToSettings;

        currentImage = 0;

        string[] filenamesArray;
        if (String.IsNullOrEmpty(settings.FilePattern))
        {
          if (Directory.Exists(settings.ImageDirectory))
          {
            filenamesArray = Directory.GetFiles(settings.ImageDirectory);
          }
          else
          {
            // "" has no image extension, so the filter below drops it and the list ends up empty.
            filenamesArray = new string[] { "" }; // Empty string indicating that no image should be loaded
          }
        }
        else
        {
          if (Directory.Exists(settings.ImageDirectory))
          {
            filenamesArray = Directory.GetFiles(settings.ImageDirectory, settings.FilePattern);
          }
          else
          {
            filenamesArray = new string[] { "" }; // Empty string indicating that no image should be loaded
          }
        }

        // Filter image filenames...:
        imageFilenames = filenamesArray.Where(x => x.ToLower().EndsWith(".bmp") || x.ToLower().EndsWith(".gif") || x.ToLower().EndsWith(".jpg") || x.ToLower().EndsWith(".png") || x.ToLower().EndsWith(".tif")).ToArray();
        OnChangeBackgroundEvent(new ChangeBackgroundEventArgs(CurrentImageFilename)); // Initialize first image...

        if (settings.RotationTimeout > 0)
        {// Initialize timer
          changePictureTimer = new Timer();
          // Seconds to milliseconds, e.g. 30 becomes 30000.
          changePictureTimer.Interval = settings.RotationTimeout * 1000;
          changePictureTimer.Tick += new EventHandler(changePictureTimer_Tick);
          changePictureTimer.Start();
        }
      }
    }

    protected void StopTimer()
    {
      changePictureTimer.Stop();
      changePictureTimer.Tick -= new EventHandler(changePictureTimer_Tick);
      changePictureTimer.Dispose();
      changePictureTimer = null;

    }
    private void changePictureTimer_Tick(object sender, EventArgs e)
    {
      currentImage++;
      // Wraps to the first image; with an empty list currentImage becomes 0 and the filename stays
      // "".
      if (currentImage >= imageFilenames.Length)
      {
        currentImage = 0;
      }
      OnChangeBackgroundEvent(new ChangeBackgroundEventArgs(CurrentImageFilename)); // Returning "" as filename will indicate that no backgroundImage should be loaded...
    }

    private string CurrentImageFilename
    {
      // Returns "" when the list is empty or the index is out of range, which handlers treat as no
      // image.
      get { return imageFilenames.Length > currentImage && currentImage >= 0 ? imageFilenames[currentImage] : ""; }
    }
  }
}
