namespace Pelvobex.Imager.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx (hand-written in place of the generated class).
    /// </summary>
    internal static class Resources
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Pelvobex.Imager.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        static Bitmap Get(string name) { return (Bitmap)ResourceManager.GetObject(name); }

        internal static Bitmap openHS { get { return Get("openHS"); } }
        internal static Bitmap PrintHS { get { return Get("PrintHS"); } }
        internal static Bitmap CloseOne { get { return Get("CloseOne"); } }
        internal static Bitmap CloseAll { get { return Get("CloseAll"); } }
        internal static Bitmap Rotate90Left { get { return Get("Rotate90Left"); } }
        internal static Bitmap Rotate90Right { get { return Get("Rotate90Right"); } }
        internal static Bitmap FlipHorizontalHS { get { return Get("FlipHorizontalHS"); } }
        internal static Bitmap FlipVerticalHS { get { return Get("FlipVerticalHS"); } }
        internal static Bitmap EditBrightContrastHS { get { return Get("EditBrightContrastHS"); } }
        internal static Bitmap FitToWindow { get { return Get("FitToWindow"); } }
        internal static Bitmap FenceMode { get { return Get("FenceMode"); } }
        internal static Bitmap ZoomIn { get { return Get("ZoomIn"); } }
        internal static Bitmap ZoomOut { get { return Get("ZoomOut"); } }
        internal static Bitmap DoubleLeftArrowHS { get { return Get("DoubleLeftArrowHS"); } }
        internal static Bitmap Antialias { get { return Get("Antialias"); } }
        internal static Bitmap TimeStamp { get { return Get("TimeStamp"); } }
        internal static Bitmap PrintSetupHS { get { return Get("PrintSetupHS"); } }
        internal static Bitmap PrintPreviewHS { get { return Get("PrintPreviewHS"); } }
        internal static Bitmap Color_fontHS { get { return Get("Color_fontHS"); } }
        internal static Bitmap ShowGuideLine { get { return Get("ShowGuideLine"); } }
        internal static Bitmap ShowColorBars { get { return Get("ShowColorBars"); } }
        internal static Bitmap RotateGuides { get { return Get("RotateGuides"); } }
        internal static Bitmap LineColorHS { get { return Get("LineColorHS"); } }
        internal static Icon Imager { get { return (Icon)ResourceManager.GetObject("Imager"); } }
    }
}
