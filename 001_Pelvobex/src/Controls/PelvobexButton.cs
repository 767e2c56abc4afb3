using System.Drawing;
using System.Windows.Forms;

using Pelvobex.Properties;

namespace Pelvobex.Controls
{
	/// <summary>	Provides a button widget.</summary>
	/// <seealso cref="Button"/>
	[ToolboxBitmap(typeof(Button))]
	public class PelvobexButton : Button
	{
		/// <summary>	The font the last hover change made, disposed when the next one replaces it. </summary>
		private Font _hoverFont;

		/// <summary>	Gets the abort button text. </summary>
		/// <value>	The abort button text. </value>
		public static string AbortButtonText
		{
			get
			{
				return Resources.ButtonAbortText;
			}
		}

		/// <summary>	Gets the browse button text. </summary>
		/// <value>	The browse button text. </value>
		public static string BrowseButtonText
		{
			get
			{
				return Resources.ButtonBrowseText;
			}
		}

		/// <summary>	Gets the cancel button text. </summary>
		/// <value>	The cancel button text. </value>
		public static string CancelButtonText
		{
			get
			{
				return Resources.ButtonCancelText;
			}
		}

		/// <summary>	Gets the close button text. </summary>
		/// <value>	The close button text. </value>
		public static string CloseButtonText
		{
			get
			{
				return Resources.ButtonCloseText;
			}
		}

		/// <summary>	Gets the no button text. </summary>
		/// <value>	The no button text. </value>
		public static string NoButtonText
		{
			get
			{
				return Resources.ButtonNoText;
			}
		}

		/// <summary>	Gets the ok button text. </summary>
		/// <value>	The ok button text. </value>
		public static string OkButtonText
		{
			get
			{
				return Resources.ButtonOKText;
			}
		}

		/// <summary>	Gets the retry button text. </summary>
		/// <value>	The retry button text. </value>
		public static string RetryButtonText
		{
			get
			{
				return Resources.ButtonRetryText;
			}
		}

		/// <summary>	Gets the yes button text. </summary>
		/// <value>	The yes button text. </value>
		public static string YesButtonText
		{
			get
			{
				return Resources.ButtonYesText;
			}
		}

		/// <summary>	Constructor. </summary>
		/// <remarks>	This is a default constructor.</remarks>
		public PelvobexButton()
		{
			// These defaults are applied in the constructor, so the designer or the caller can
			// still override them afterwards.
			BackColor = Color.WhiteSmoke;
			Size = new System.Drawing.Size(80, 30);
		}

		/// <summary>	Raises the MouseEnter event. </summary>
		/// <param name="e">	An EventArgs that contains the event data. </param>
		protected override void OnMouseEnter(System.EventArgs e)
		{
			base.OnMouseEnter(e);
			// A new Font is created on each hover, keeping the family and size and changing only
			// the style. The font the last hover change made is disposed once it is no longer shown.
			Font made = _hoverFont;
			Font = _hoverFont = new Font(Font, FontStyle.Bold);
			if (made != null && made != Font) made.Dispose();
		}

		/// <summary>	Raises the MouseLeave event. </summary>
		/// <param name="e">	An EventArgs that contains the event data. </param>
		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);
			// Going back to Regular drops any style the font had before hovering, such as italic.
			Font made = _hoverFont;
			Font = _hoverFont = new Font(Font, FontStyle.Regular);
			if (made != null && made != Font) made.Dispose();
		}
	}
}
