using System;
using System.Windows.Forms;

namespace PELVOBEX.PO.ImageViewInit
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      // Returns once the form closes at the end of its Shown handler.
      Application.Run(new ImageViewInit(args));
    }
  }
}
