/*
 * Base dialog that gives derived forms a shared look and shared message helpers. Static settings
 * for colours, icon and whether any UI is shown are held per application and are only read in the
 * Load handler, so they must be set before a dialog loads to take effect. The static Show and
 * WriteToLog helpers send errors and warnings to the optional logger before showing a message box.
 */
namespace Pelvobex
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    public class BaseDlg : System.Windows.Forms.Form
    {
        private static Color _appBackColor = SystemColors.Control;
        private static Color _appForeColor = SystemColors.WindowText;
        private static bool  _appDisplaysUI = true;
        private static Icon  _appIcon;
        /// <summary>
        /// Created with components as its container, so disposing components also releases it.
        /// </summary>
        protected ToolTip tips;
        private IContainer components;
        protected HelpProvider help;
        protected ErrorProvider errors;

        public BaseDlg()
        {
            InitializeComponent();
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing components disposes the tooltip and the error provider created in
                // InitializeComponent.
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Form Settings

        public static Color AppBackColor
        {
            get { return _appBackColor; }
            set { _appBackColor = value; }
        }

        public static bool AppDisplaysUI
        {
            get { return _appDisplaysUI; }
            set { _appDisplaysUI = value; }
        }

        public static Color AppForeColor
        {
            get { return _appForeColor; }
            set { _appForeColor = value; }
        }

        public static Icon AppIcon
        {
            get { return _appIcon; }
            set { _appIcon = value; }
        }

        /// <summary>
        /// Builds the caption from the resource format string with the product name and the given
        /// caption.
        /// </summary>
        public void AppendCaption(string caption)
        {
            Text = PelvobexBase.Format(Properties.Resources.FmtFormCaptionMsg,
                Application.ProductName, caption);
        }

        // For major errors
        public static void ShowError(string text)
        {
            // Write into logger
            WriteToLog(LogLevel.Error, text);
            if (AppDisplaysUI) DisplayMessage.Error(text);
        }

        // For major errors
        public static void ShowError(string text, string title)
        {
            // Write into logger
            WriteToLog(LogLevel.Error, text);
            if (AppDisplaysUI) DisplayMessage.Error(text, title);
        }

        // For logging errors
        public static void WriteToLog(LogLevel level, string text)
        {
            // With no logger set, the message is silently dropped.
            if (PelvobexBase.PelvobexLogger != null) PelvobexBase.PelvobexLogger.LogMessage(level, text);
        }

        // For information display
        public static void ShowInfo(string text)
        {
            if (AppDisplaysUI) DisplayMessage.Information(text);
        }

        // For information display
        public static void ShowInfo(string text, string title)
        {
            if (AppDisplaysUI) DisplayMessage.Information(text, title);
        }

        // For warning
        public static void ShowWarning(string text)
        {
            // Write into logger
            WriteToLog(LogLevel.Warning, text);
            if (AppDisplaysUI) DisplayMessage.Warning(text);
        }

        // For warning
        public static void ShowWarning(string text, string title)
        {
            // Write into logger
            WriteToLog(LogLevel.Warning, text);
            if (AppDisplaysUI) DisplayMessage.Warning(text, title);
        }

        #endregion

        /// <summary>
        /// Applies the static settings when the form first loads, keeping the default icon when
        /// AppIcon is null and setting the caption to the bare product name.
        /// </summary>
        private void BaseDlg_Load(object sender, System.EventArgs e)
        {
            if (AppIcon != null) Icon = AppIcon;
            this.BackColor = AppBackColor;
            this.ForeColor = AppForeColor;
            this.Text = Application.ProductName;
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tips = new System.Windows.Forms.ToolTip(this.components);
            this.help = new System.Windows.Forms.HelpProvider();
            this.errors = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errors)).BeginInit();
            this.SuspendLayout();
            // 
            // errors
            // 
            this.errors.ContainerControl = this;
            // 
            // BaseDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 17);
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BaseDlg";
            this.Load += new System.EventHandler(this.BaseDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errors)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
