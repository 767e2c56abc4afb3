// Stands in for LEADTOOLS' image-processing commands (Leadtools.ImageProcessing, .Color, .Effects):
// rotate and flip through Bitmap.RotateFlip, invert and anti-alias on the 32-bit pixels.
using System;
using System.Drawing;

namespace Leadtools.ImageProcessing
{
    public interface IRasterCommand
    {
        void Run(IRasterImage image);
    }

    [Flags]
    public enum RotateCommandFlags { Resize = 1, Bicubic = 2 }

    /// <summary>Turns the image clockwise by angle (hundredths of a degree); quarter turns only.</summary>
    public class RotateCommand : IRasterCommand
    {
        readonly int angle;

        public RotateCommand(int angle, RotateCommandFlags flags, RasterColor fillColor)
        {
            this.angle = angle;
        }

        public void Run(IRasterImage image)
        {
            if (angle % 9000 != 0) throw new NotSupportedException("Only quarter turns are supported");
            RotateFlipType[] turns = { RotateFlipType.RotateNoneFlipNone, RotateFlipType.Rotate90FlipNone, RotateFlipType.Rotate180FlipNone, RotateFlipType.Rotate270FlipNone };
            ((RasterImage)image).Rotate(turns[(angle / 9000 % 4 + 4) % 4]);
        }
    }

    /// <summary>Mirrors the image left to right (horizontal) or top to bottom.</summary>
    public class FlipCommand : IRasterCommand
    {
        readonly bool horizontal;

        public FlipCommand(bool horizontal)
        {
            this.horizontal = horizontal;
        }

        /// <remarks>Moves the pixels itself: libgdiplus' in-place flip leaves a bitmap once drawn unchanged.</remarks>
        public void Run(IRasterImage image)
        {
            int width = image.Width, height = image.Height;
            ((RasterImage)image).ChangePixels((pixels, stride) =>
            {
                byte[] source = (byte[])pixels.Clone();
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int from = (horizontal ? y : height - 1 - y) * stride + (horizontal ? width - 1 - x : x) * 4;
                        Buffer.BlockCopy(source, from, pixels, y * stride + x * 4, 4);
                    }
                }
            });
        }
    }
}

namespace Leadtools.ImageProcessing.Color
{
    public class InvertCommand : IRasterCommand
    {
        public void Run(IRasterImage image)
        {
            ((RasterImage)image).ChangePixels((pixels, stride) =>
            {
                for (int i = 0; i < pixels.Length; i++)
                {
                    if (i % 4 != 3) pixels[i] = (byte)(255 - pixels[i]);
                }
            });
        }
    }
}

namespace Leadtools.ImageProcessing.Effects
{
    public enum AntiAliasingCommandType { Type1 }

    /// <summary>
    /// Smooths edges: each colour value that differs by more than threshold from the mean of its
    /// dimension x dimension neighbourhood is replaced by that mean.
    /// </summary>
    public class AntiAliasingCommand : IRasterCommand
    {
        readonly int threshold, dimension;

        public AntiAliasingCommand(int threshold, int dimension, AntiAliasingCommandType type)
        {
            this.threshold = threshold;
            this.dimension = dimension;
        }

        public void Run(IRasterImage image)
        {
            int width = image.Width, height = image.Height;
            int low = (dimension - 1) / 2, high = dimension / 2;
            ((RasterImage)image).ChangePixels((pixels, stride) =>
            {
                byte[] source = (byte[])pixels.Clone();
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        for (int c = 0; c < 3; c++)
                        {
                            int sum = 0, count = 0;
                            for (int ny = Math.Max(0, y - low); ny <= Math.Min(height - 1, y + high); ny++)
                            {
                                for (int nx = Math.Max(0, x - low); nx <= Math.Min(width - 1, x + high); nx++)
                                {
                                    sum += source[ny * stride + nx * 4 + c];
                                    count++;
                                }
                            }
                            int i = y * stride + x * 4 + c;
                            if (Math.Abs(source[i] - sum / count) > threshold) pixels[i] = (byte)(sum / count);
                        }
                    }
                }
            });
        }
    }
}
