namespace Pelvobex.Imager
{
    /// <summary>
    /// Window states of ShowImager, numbered as Windows' SW_* show commands.
    /// </summary>
    internal enum ShowImagerMode
    {
        SHOW_NORMAL = 1,
        SHOW_MAXIMIZE = 3,
        SHOW_MINIMIZE = 6,
        SHOW_SHOWNA = 8,
        SHOW_PREV = 9,
        SHOW_SHOWDEFAULT = 10
    }

    /// <summary>
    /// Values of ImageView.zoomMode.
    /// </summary>
    internal enum ZOOM_MODE
    {
        NONE = 0,
        ZOOMIN = 1,
        ZOOMOUT = 2
    }
}
