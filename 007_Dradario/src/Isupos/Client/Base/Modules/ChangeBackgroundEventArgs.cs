/*
 * Carries the image filename that Background reports on each reset and each rotation tick.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
  public class ChangeBackgroundEventArgs : System.EventArgs
  {
    public string Filename { get; set; }

    public ChangeBackgroundEventArgs(string s)
    {
      Filename = s;
    }
  }
}
