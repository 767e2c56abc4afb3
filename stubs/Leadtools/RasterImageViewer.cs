// Stands in for LEADTOOLS' Leadtools.WinForms (RasterImageViewer, Transformer and the viewer enums):
// a scrolling Panel that draws an IRasterImage at a size mode times a scale factor.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Leadtools.WinForms
{
    public enum RasterViewerSizeMode { Normal, Fit, Stretch }

    public enum RasterViewerCenterMode { None, Both }

    public enum RasterViewerInteractiveMode { None, ZoomTo }

    /// <summary>Maps between image (logical) and control (physical) points through a viewer's Transform.</summary>
    public class Transformer
    {
        readonly Matrix transform;

        public Transformer(Matrix transform)
        {
            this.transform = transform;
        }

        public PointF PointToLogical(PointF point)
        {
            Matrix inverse = transform.Clone();
            inverse.Invert();
            PointF[] points = { point };
            inverse.TransformPoints(points);
            return points[0];
        }

        public PointF PointToPhysical(PointF point)
        {
            PointF[] points = { point };
            transform.TransformPoints(points);
            return points[0];
        }
    }

    /// <summary>
    /// Shows an image scaled by SizeMode (Normal 1:1, Fit shrinks to the client keeping the
    /// aspect, Stretch fills the client) times ScaleFactor; scroll bars appear when it is larger
    /// than the client. In ZoomTo mode a dragged rectangle is zoomed to fill the client.
    /// </summary>
    public class RasterImageViewer : Panel
    {
        IRasterImage image;
        RasterViewerSizeMode sizeMode;
        RasterViewerCenterMode centerMode;
        float scaleFactor = 1;
        int updating;
        Point dragStart;
        Rectangle dragRectangle;

        public RasterImageViewer()
        {
            AutoScroll = true;
            DoubleBuffered = true;
        }

        public IRasterImage Image
        {
            get { return image; }
            set
            {
                if (image != null) ((RasterImage)image).Changed -= OnImageChanged;
                image = value;
                if (image != null) ((RasterImage)image).Changed += OnImageChanged;
                UpdateView();
            }
        }

        public RasterViewerSizeMode SizeMode
        {
            get { return sizeMode; }
            set { sizeMode = value; UpdateView(); }
        }

        public RasterViewerCenterMode CenterMode
        {
            get { return centerMode; }
            set { centerMode = value; UpdateView(); }
        }

        public float ScaleFactor
        {
            get { return scaleFactor; }
            set { scaleFactor = value; UpdateView(); }
        }

        public RasterViewerInteractiveMode InteractiveMode { get; set; }

        /// <summary>Where the whole image lies in client coordinates.</summary>
        public Rectangle PhysicalViewRectangle
        {
            get
            {
                if (image == null) return Rectangle.Empty;
                SizeF scale = DisplayScale();
                Size size = new Size((int)Math.Round(image.Width * scale.Width), (int)Math.Round(image.Height * scale.Height));
                Point origin = AutoScrollPosition;
                if (centerMode == RasterViewerCenterMode.Both && size.Width < ClientSize.Width)
                    origin.X = (ClientSize.Width - size.Width) / 2;
                if (centerMode == RasterViewerCenterMode.Both && size.Height < ClientSize.Height)
                    origin.Y = (ClientSize.Height - size.Height) / 2;
                return new Rectangle(origin, size);
            }
        }

        /// <summary>Image pixels to client coordinates.</summary>
        public Matrix Transform
        {
            get
            {
                SizeF scale = DisplayScale();
                Rectangle view = PhysicalViewRectangle;
                return new Matrix(scale.Width, 0, 0, scale.Height, view.X, view.Y);
            }
        }

        public void BeginUpdate()
        {
            updating++;
        }

        public void EndUpdate()
        {
            updating--;
            UpdateView();
        }

        /// <summary>Scrolls so that the client point lies in the middle of the client area.</summary>
        public void CenterAtPoint(Point point)
        {
            AutoScrollPosition = new Point(point.X - ClientSize.Width / 2 - AutoScrollPosition.X, point.Y - ClientSize.Height / 2 - AutoScrollPosition.Y);
            Invalidate();
        }

        SizeF DisplayScale()
        {
            float x = 1, y = 1;
            if (sizeMode == RasterViewerSizeMode.Fit)
            {
                x = y = Math.Min(1, Math.Min((float)ClientSize.Width / image.Width, (float)ClientSize.Height / image.Height));
            }
            else if (sizeMode == RasterViewerSizeMode.Stretch)
            {
                x = (float)ClientSize.Width / image.Width;
                y = (float)ClientSize.Height / image.Height;
            }
            return new SizeF(x * scaleFactor, y * scaleFactor);
        }

        void UpdateView()
        {
            if (updating > 0) return;
            AutoScrollMinSize = PhysicalViewRectangle.Size;
            Invalidate();
        }

        void OnImageChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateView();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (image != null && updating == 0)
            {
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                e.Graphics.DrawImage(((RasterImage)image).Bitmap, PhysicalViewRectangle);
            }
            if (!dragRectangle.IsEmpty)
            {
                using (Pen pen = new Pen(System.Drawing.Color.Black) { DashStyle = DashStyle.Dash })
                {
                    e.Graphics.DrawRectangle(pen, dragRectangle);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();   // a click gives the viewer the focus, so the mouse wheel scrolls it
            if (InteractiveMode == RasterViewerInteractiveMode.ZoomTo && e.Button == MouseButtons.Left) dragStart = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (InteractiveMode == RasterViewerInteractiveMode.ZoomTo && e.Button == MouseButtons.Left)
            {
                dragRectangle = Rectangle.FromLTRB(Math.Min(dragStart.X, e.X), Math.Min(dragStart.Y, e.Y), Math.Max(dragStart.X, e.X), Math.Max(dragStart.Y, e.Y));
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (dragRectangle.Width > 2 && dragRectangle.Height > 2 && image != null)
            {
                PointF center = new Transformer(Transform).PointToLogical(new PointF(dragRectangle.X + dragRectangle.Width / 2f, dragRectangle.Y + dragRectangle.Height / 2f));
                ScaleFactor *= Math.Min((float)ClientSize.Width / dragRectangle.Width, (float)ClientSize.Height / dragRectangle.Height);
                CenterAtPoint(Point.Round(new Transformer(Transform).PointToPhysical(center)));
            }
            dragRectangle = Rectangle.Empty;
            Invalidate();
            base.OnMouseUp(e);
        }
    }
}
