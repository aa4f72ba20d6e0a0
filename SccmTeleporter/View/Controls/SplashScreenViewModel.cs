using FuncLib;
using System.Security.Cryptography;

namespace weldeDor.sccmTeleporter.View.Controls
{
  /// <summary>
  /// What the splash screen shows while the program starts; its opacity fades it out.
  /// </summary>
  public class SplashScreenViewModel : BasicViewModel
  {
    double _Opacity;
    public double Opacity
    {
      get { return _Opacity; }
      set
      {
        _Opacity = value;
        OnPropertyChanged();
      }
    }


    string _Footer;
    public string Footer
    {
      get { return _Footer; }
      set { _Footer = value; }
    }

    string _Content;
    public string Content
    {
      get { return _Content; }
      set { _Content = value; }
    }

    string _ImagePath;
    public string ImagePath
    {
      get { return _ImagePath; }
      set { _ImagePath = value; }
    }

    double _ImageWidth;
    public double ImageWidth
    {
      get { return _ImageWidth; }
      set
      {
        _ImageWidth = value;
      }
    }
    double _ImageHeight;
    public double ImageHeight
    {
      get { return _ImageHeight; }
      set { _ImageHeight = value; }
    }



    public SplashScreenViewModel()
    {
      // Starts fully visible; lowering Opacity towards 0 fades the screen out.
      _Opacity = 1;
      // Product name and version are joined by one space. ImagePath stays null and the image size
      // stays 0 unless set.
      _Content = Helper.ApplicationInfo.ProductName + " " + Helper.ApplicationInfo.Version;
      _Footer = "Copyright © " + Helper.ApplicationInfo.CopyrightHolder;
    }

  }
}
