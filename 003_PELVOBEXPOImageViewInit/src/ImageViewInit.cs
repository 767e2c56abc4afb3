/*
 * Runs ImageView's registry setup or uninstall from an invisible WinForms form, with registry
 * access going through ImageViewRegistry. The constructor reads command-line switches: "x" or "y"
 * runs the first-time install at once, and "u" marks the run as an uninstall. When the form's
 * Shown event fires, the handler either deletes ImageView's registry keys or walks the user
 * through a fixed sequence of modal dialogs and prompts. It then closes the form.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Pelvobex.Imager;

namespace PELVOBEX.PO.ImageViewInit
{
    internal class ImageViewInit : Form
    {
        internal bool uninstall = false;
        private IContainer components = null;

        /// <summary>
        /// These are flag values for FlashWindowEx and are combined with bitwise OR, so FLASHW_ALL
        /// | FLASHW_TIMERNOFG gives 3 | 12 = 15.
        /// </summary>
        internal enum FLASHWINFOFLAGS : int
        {
            FLASHW_STOP = 0,
            FLASHW_CAPTION = 1,
            FLASHW_TRAY = 2,
            FLASHW_ALL = 3,
            FLASHW_TIMER = 4,
            FLASHW_TIMERNOFG = 12
        }

        [DllImport("user32.dll")]
        internal static extern int FlashWindowEx(ref FLASHWINFO pfwi);

        /// <summary>
        /// The field order and types follow the Win32 FLASHWINFO layout, because the struct is
        /// marshaled by reference to user32. cbSize must hold the struct's own marshaled size.
        /// </summary>
        internal struct FLASHWINFO
        {
            public UInt32 cbSize;
            public IntPtr hwnd;
            public Int32 dwFlags;
            public UInt32 uCount;
            public Int32 dwTimeout;
        }
    #region MimeNames
    /// <summary>
    /// UninstallReg reads the entry at index i for ivr.FileExtList[i], so this order must match
    /// that list.
    /// </summary>
    string[] mimeName = new string[]
    {
            "Bitmap MIME",
            "CALS Type 1 MIME",
            "CALS Type 1 - CT1 MIME",
            "CALS Type 1 - G4 MIME",
            "CCITT MIME", 
            "EDMICS MIME",
            "Device Independent Bitmap MIME",
            "Group 4 Wrap MIME",
            "NIRS - NIFF MIME",
            "Run Length Encoded MIME",
            "Tiled Group 4 MIME",
            "Tiff Group 4 MIME",
            "Text MIME",
            "Zipped Redline Files MIME",
            "Batch Print To ImageView",
            "Cals Auto Print - CT1PLOT",
            "Cals Type 1 PLOT",
            "Cals Auto Print - G4PLOT",
            "CCITT - CITPLOT",
            "EDMICS PLOT",
            "Run Length Encoded plot",
            "Tiff Group 4 PLOT",
            "Tiled Group 4 plot"
    };
    #endregion
    internal ImageViewInit(string[] args)
    {
      InitializeComponent();
      ParseCommandLine(args);
    }

    private void ParseCommandLine(string[] args)
    {
      ImageViewRegistry ivr = new ImageViewRegistry();
      if (args.Length != 0)
      {
        foreach (string s in args)
        {
          try
          {
            // Each raw argument is appended to a log file before parsing. IO and permission
            // failures are swallowed so that logging never stops argument handling.
            System.IO.File.AppendAllText(@"c:/devuser/ImageView/ImageViewReg.txt", "s - " + s);
          }
          catch (IOException)
          {
          }
          catch (UnauthorizedAccessException)
          {
          }
          if (!string.IsNullOrEmpty(s))
          {
            string c;
            if (s[0] == '-' || s[0] == '/')
            {
              // One leading '-' or '/' is stripped and the rest is lowercased, so "/X", "-x" and
              // "x" all reach case "x".
              c = s.Substring(1).ToLower();
            }
            else
            {
              c = s.ToLower();
            }

            switch (c)
            {
              case "x":
              case "y":
                // ivr is nulled after the first install, so a repeated "x" or "y" does not run
                // FirstTimeInstall again. The continue moves straight to the next argument.
                if (ivr != null)
                  ivr.FirstTimeInstall();
                ivr = null;
                continue;
              case "u":
                // The flag only records the choice; the actual key deletion waits until the Shown
                // handler runs.
                uninstall = true;
                break;
            }
          }
        }
      }
    }

    private void ImageViewInit_Show(object sender, EventArgs e)
    {
      WindowState = FormWindowState.Normal;
      this.SetTopLevel(true);
      this.TopLevel = true;
      this.BringToFront();

      this.Visible = true;
      
      if (uninstall)
      {
        UninstallReg();
      }
      else
      {
        using (FileExtensionsDialog fileExt = new FileExtensionsDialog())
        {
          fileExt.BringToFront();
          fileExt.TopMost = true;
          fileExt.ShowDialog();
        }

        ImageViewRegistry ivr = new ImageViewRegistry();
        // The value 3 is the fallback passed in. Both 3 and 0 count as missing .NET 4, which only
        // triggers a warning, and setup still continues.
        int netInstall = ivr.ReadSystemProfileInt(@"Software\Microsoft\NET Framework Setup\NDP\v4\Full\", "Install", 3);
        if (netInstall == 3 || netInstall == 0)
        {
          MessageBox.Show(".NET 4.0 not Installed! ImageView will install but not run without this framework installed.","Missing .NET 4.0", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        using(AutoPrint autoPrint = new AutoPrint())
        {
          autoPrint.ShowDialog();
        }

        // Because the prompt is Yes/No, the else branch stores AdminOnly as 0 for No.
        DialogResult result = MessageBox.Show("Are only administrators allowed to change settings?", "Force administrator settings", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        if (result == DialogResult.Yes)
        {
          ivr.WriteImagerProfileInt("Settings", "AdminOnly", 1);
        }
        else
        {
          ivr.WriteImagerProfileInt("Settings", "AdminOnly", 0);
        }

        ivr = null;
        using (RotateDefaults rotateDefaults = new RotateDefaults())
        {
          rotateDefaults.ShowDialog();
        }
      }
      
      // Closing the main form ends Application.Run, so the process exits after either path.
      // Mono ignores Close() on a disabled form.
      Enabled = true;
      Close();
    }

    private void UninstallReg()
    {
      FLASHWINFO fInfo = new FLASHWINFO();

      fInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(typeof(FLASHWINFO)));
      fInfo.hwnd = Handle;
      // The value 15 flashes both the caption and the taskbar button until the window reaches the
      // foreground. A dwTimeout of 0 uses the default cursor blink rate.
      fInfo.dwFlags = (int)(FLASHWINFOFLAGS.FLASHW_ALL | FLASHWINFOFLAGS.FLASHW_TIMERNOFG);
      fInfo.dwTimeout = 0;

      FlashWindowEx(ref fInfo);

      ImageViewRegistry ivr = new ImageViewRegistry();
      ivr.DeleteSystemKey(@"Software\Classes\", "ImageView.Application");
      ivr.DeleteSystemKey(@"Software\Classes\", "ImageView.Application.1");
      for (int loop = 0; loop < ivr.FileExtList.Length; loop++)
      {
        ivr.DeleteSystemKey(@"Software\Classes\", "ImageView." + ivr.FileExtList[loop]);
        string filetype = ivr.ReadSystemString(@"Software\Classes\." + ivr.FileExtList[loop], "");
        // Since && binds tighter than ||, this reads as (filetype is non-null and contains
        // "ImageView") or the extension ends with "plot". Such extensions are removed through both
        // DeleteSystemKey and DeleteKey without consulting the profile.
        if (filetype != null && filetype.Contains("ImageView") || ivr.FileExtList[loop].EndsWith("plot", StringComparison.OrdinalIgnoreCase))
        {
          ivr.DeleteSystemKey(@"Software\Classes\", "." + ivr.FileExtList[loop]);
          ivr.DeleteKey(@"Software\Classes\", "." + ivr.FileExtList[loop]);
        }
        else
        {
          // For other extensions, the "MIME Types" profile value named by mimeName[loop] decides.
          // Only 1 removes the association, while the default 0 or any other value keeps it.
          int doRemove = ivr.ReadProfileInt("MIME Types", mimeName[loop], 0);
          if (doRemove == 1)
          {
            ivr.DeleteSystemKey(@"Software\Classes\", "." + ivr.FileExtList[loop]);
            ivr.DeleteKey(@"Software\Classes\", "." + ivr.FileExtList[loop]);
          }
        }
      }
      
      // The product key is removed with both delete calls, like the extension keys above. The
      // CLSID, Applications and App Paths entries below use only DeleteSystemKey.
      ivr.DeleteSystemKey(@"Software\US Army PELVOBEX PMO", "ImageView");
      ivr.DeleteKey(@"Software\US Army PELVOBEX PMO", "ImageView");

      ivr.DeleteSystemKey(@"Software\Classes\CLSID", ivr.CLSID);

      ivr.DeleteSystemKey(@"Software\Classes\Applications", "ImageView.exe");

      ivr.DeleteSystemKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths", "ImageView.exe");
    }

    ///// <summary>
    ///// Clean up any resources being used.
    ///// </summary>
    ///// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The form is made invisible and inert: Opacity 0, Enabled false, no border and not shown in
    /// the taskbar. Its only role is to raise the Shown event that drives the work.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // ImageViewInit
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.CausesValidation = false;
      this.ClientSize = new System.Drawing.Size(232, 57);
      this.ControlBox = false;
      this.Enabled = false;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Margin = new System.Windows.Forms.Padding(4);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ImageViewInit";
      this.Opacity = 0D;
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "ImageViewInit";
      this.TopMost = true;
      this.Shown += new System.EventHandler(this.ImageViewInit_Show);
      this.ResumeLayout(false);

    }
  }
}
