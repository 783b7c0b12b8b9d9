namespace DormeVik.OMR.Analysis
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    using DormeVik.OMR.Imaging;

    /// <summary>
    /// 
    /// </summary>
    public class OmrImageCorrection : ImageProcessorBase
    {
        /// <summary>
        /// Guide positions in input pixels. After FindCorners these are the ends of the top and
        /// bottom guide lines, and FixImageDistortion maps them to the corners of the output.
        /// </summary>
        private Point TopLeft;
        private Point TopRight;
        private Point BottomLeft;
        private Point BottomRight;
        /// <summary>
        /// The input is addressed one byte per pixel, so column X is at offset X times this value.
        /// </summary>
        private int InputBytesPerPixel = 1;

        /// <summary>
        /// Defines where the left guide starts.
        /// </summary>
        private const int LeftGuideStartX = 125;

        /// <summary>
        /// Defines where the right guide starts.
        /// </summary>
        private const int RightGuideStartX = 725;

        private const int DefaultBlackWeakThreshold = 192;

        private const int DefaultBlackStrongThreshold = 64;

        /// <summary>
        /// Defines the maximum guide depth.
        /// </summary>
        private const int MaxGuideSearchDepth = 200;

        /// <summary>
        /// The max follow guide search depth
        /// (must be as wide as the widest gap in the guides)
        /// </summary>
        private const int MaxFollowGuideSearchDepth = 5;

        /// <summary>
        /// Defines the minumum length of a guide.
        /// </summary>
        private const int MinGuideWidth = 5;

        /// <summary>
        /// Defines the minumum length of a follow guide.
        /// </summary>
        private const int MinFollowGuideWidth = 2;

        /// <summary>
        /// Defines the follow guide start width.
        /// </summary>
        private const int FollowGuidePixels = 1;

        /// <summary>
        /// Always use the normal guide-following algorithm.
        /// </summary>
        private const bool AlwaysNormal = true;

        private int BlackWeakThreshold = DefaultBlackWeakThreshold;

        private int BlackStrongThreshold = DefaultBlackStrongThreshold;

        internal OmrImageCorrection()
        {
        }

        /// <summary>
        /// Corrects the distortion.
        /// </summary>
        internal void CorrectDistortion()
        {
            // Create output bitmap (same scaled size as template)
            int width = (int)(Settings.ArtBox.Width * Settings.ScanningResolution);
            int height = (int)(Settings.ArtBox.Height * Settings.ScanningResolution);
            WorkingOutputBitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);

            Lock();

            // When a guide is missing, or is followed to the edge of the image, there are no
            // corners to remap from, so the page is treated as a failed correction.
            bool cornersFound = FindCorners();

            try
            {
                if (!cornersFound)
                    throw new FormatException("Could not find the page guides.");

                FixImageDistortion();
            }
            catch
            {
                // On failure the output is set to null, and PreProcessImage passes that null on as
                // "no usable page".
                Unlock();
                WorkingOutputBitmap.Dispose();
                WorkingOutputBitmap = null;
                return;
            }

            Unlock();

            // Transfer image resoultion data
            Transfer();

            // Convert image to grayscale
            SetGrayscalePallete(WorkingOutputBitmap);
        }

        /// <summary>
        /// Finds the corners.
        /// </summary>
        /// <returns></returns>
        private bool FindCorners()
        {
            TopLeft.X = LeftGuideStartX;
            TopRight.X = RightGuideStartX;
            BottomLeft.X = LeftGuideStartX;
            BottomRight.X = RightGuideStartX;

            // Each call searches vertically from 20 px in from the top or bottom edge, up to a
            // depth of MaxGuideSearchDepth.
            TopLeft.Y = FindGuide(Side.Top, LeftGuideStartX);
            TopRight.Y = FindGuide(Side.Top, RightGuideStartX);
            BottomLeft.Y = FindGuide(Side.Bottom, LeftGuideStartX);
            BottomRight.Y = FindGuide(Side.Bottom, RightGuideStartX);

            // Did not find one of the guides
            if ((TopLeft.Y == -1) ||
                (TopRight.Y == -1) ||
                (BottomLeft.Y == -1) ||
                (BottomRight.Y == -1))
            {
                return false;
            }

            // Ok, we found four guides, so find their slant.
            Direction TopSlant = FindSlant(TopLeft, TopRight);
            Direction BottomSlant = FindSlant(BottomLeft, BottomRight);

            // Follow the guides out to the edge.  TopLeft and BottomLeft will follow left.
            // TopRight and BottomRight will follow right.
            TopLeft = FollowGuide(TopLeft, Side.Top, Direction.Left, TopSlant);
            TopRight = FollowGuide(TopRight, Side.Top, Direction.Right, TopSlant);
            BottomLeft = FollowGuide(BottomLeft, Side.Bottom, Direction.Left, BottomSlant);
            BottomRight = FollowGuide(BottomRight, Side.Bottom, Direction.Right, BottomSlant);

            // A corner of (-1,-1) means the guide was followed all the way to the image edge.
            return IsValid(TopLeft) && IsValid(TopRight) && IsValid(BottomLeft) && IsValid(BottomRight);
        }


        /// <summary>
        /// Determines whether the specified point is valid.
        /// </summary>
        /// <param name="p">The point.</param>
        /// <returns>'True' if the specified point is valid; otherwise, 'false'.</returns>
        private bool IsValid(Point p)
        {
            if (p.X == -1 && p.Y == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the slant.
        /// </summary>
        /// <param name="Left">The left.</param>
        /// <param name="Right">The right.</param>
        /// <returns></returns>
        private Direction FindSlant(Point Left, Point Right)
        {
            if (Left.Y < Right.Y)
            {
                return Direction.Down;
            }
            else
            {
                return Direction.Up;
            }
        }

        /// <summary>
        /// Finds the guide.
        /// </summary>
        /// <param name="Side">The side.</param>
        /// <param name="StartX">Start X location.</param>
        /// <returns></returns>
        private unsafe int FindGuide(Side Side, int StartX)
        {
            bool Done = false;
            bool InGuide = false;
            bool MaxGuideDepthExceeded = false;

            int GuideStartY = 0;
            int StartY;
            int GuideWidth = 0;

            // Point to greyscale image buffer
            byte* inputPixels = (byte*)InputBitmapData.Scan0;

            // Start at the correct Y for the side
            if (Side == Side.Top)
            {
                // Rows within 20 px of the edge are skipped, so any border at the very edge of the
                // scan is not taken for a guide.
                StartY = 20;
            }
            else
            {
                StartY = InputBitmap.Height - 20;
            }

            Done = false;
            GuideStartY = StartY;
            GuideWidth = 0;
            MaxGuideDepthExceeded = false;
            while ((!Done) && (!MaxGuideDepthExceeded))
            {
                if (inputPixels[(StartY * InputBitmapData.Stride) + (StartX * InputBytesPerPixel)] < BlackWeakThreshold)
                {
                    if (!InGuide)
                    {
                        InGuide = true;
                        GuideStartY = StartY;
                    }
                    GuideWidth++;
                }
                else
                {
                    if (InGuide)
                    {
                        InGuide = false;
                        GuideWidth = 0;
                    }
                }

                // A guide counts as found only after more than 5 dark pixels in a row; a shorter
                // dark run resets the count.
                if (GuideWidth > MinGuideWidth)
                {
                    Done = true;
                }

                // Prepare for next
                if (Side == Side.Top)
                {
                    StartY++;
                    MaxGuideDepthExceeded = StartY > MaxGuideSearchDepth;
                }
                else
                {
                    StartY--;
                    // Example: height 1100 gives a search that stops below row 899.
                    MaxGuideDepthExceeded = StartY < InputBitmap.Height - 1 - MaxGuideSearchDepth;
                }
            }

            // If the search depth was exceeded before a guide was found
            if (!Done)
            {
                return -1;
            }

            return GuideStartY;
        }

        /// <summary>
        /// Finds the follow guide.
        /// </summary>
        /// <param name="Side">The side.</param>
        /// <param name="StartX">Start X position.</param>
        /// <param name="StartY">Start Y position.</param>
        /// <returns></returns>
        private unsafe int FindFollowGuide(Side Side, int StartX, int StartY)
        {

            // It's not a guide until it grows to MinGuideWidth.
            // We will use a somewhat lax check for finding follow guides.
            bool Done = false;
            bool InGuide = false;
            bool MaxGuideDepthExceeded = false;
            int BlackLine = StartY;
            int GuideStartY = BlackLine;
            byte Pixel = 255;
            byte LastPixel = 255;
            int GuideWidth = 0;

            byte* inputPixels = (byte*)InputBitmapData.Scan0;

            Done = false;
            GuideWidth = 0;
            MaxGuideDepthExceeded = false;
            while ((!Done) && (!MaxGuideDepthExceeded))
            {
                // A guide followed to the top or bottom edge of the image meets rows outside it,
                // which hold no guide.
                if ((BlackLine < 0) || (BlackLine >= InputBitmap.Height))
                    Pixel = 255;
                else
                    Pixel = inputPixels[(BlackLine * InputBitmapData.Stride) + (StartX * InputBytesPerPixel)];

                if (Pixel < BlackWeakThreshold)
                {
                    // Inside a guide...
                    if (!InGuide)
                    {
                        InGuide = true;
                        GuideStartY = BlackLine;
                        LastPixel = Pixel;
                    }

                    // Check for fade over top black dot
                    if ((Pixel < BlackStrongThreshold) &&
                        (LastPixel > BlackStrongThreshold))
                    {
                        GuideWidth = 0;
                        GuideStartY = BlackLine;
                        LastPixel = Pixel;
                    }

                    GuideWidth++;
                }
                else
                {
                    // Outside a guide...
                    if (InGuide)
                    {
                        InGuide = false;
                        GuideWidth = 0;
                    }
                }

                if (GuideWidth > MinFollowGuideWidth)
                {
                    Done = true;
                }

                // Prepare for next
                if (Side == Side.Top)
                {
                    BlackLine++;
                    // The search covers only 5 rows from the expected position, so guide gaps or
                    // jumps larger than that end the follow.
                    MaxGuideDepthExceeded = BlackLine > (StartY + MaxFollowGuideSearchDepth);
                }
                else
                {
                    BlackLine--;
                    MaxGuideDepthExceeded = BlackLine < (StartY - MaxFollowGuideSearchDepth);
                }
            }

            if (Done)
            {
                return GuideStartY;
            }
            return -1;
        }

        /// <summary>
        /// Fixes the image distortion.
        /// </summary>
        private unsafe void FixImageDistortion()
        {
            int X, Y;
            double TopY;
            double LeftX;
            double RightX;
            double BottomY;

            byte* Pixels = (byte*)InputBitmapData.Scan0;
            byte* NewPixels = (byte*)OutputBitmapData.Scan0;

            for (int NewY = 0; NewY < WorkingOutputBitmap.Height; NewY++)
            {
                // These four values are the left and right X and top and bottom Y of the source
                // position for this output row, found by interpolating between the top and bottom
                // corners. Integer division happens before the conversion to double.
                LeftX = ((NewY * (BottomLeft.X - TopLeft.X)) / WorkingOutputBitmap.Height) + TopLeft.X;
                TopY = ((NewY * (BottomLeft.Y - TopLeft.Y)) / WorkingOutputBitmap.Height) + TopLeft.Y;
                RightX = ((NewY * (BottomRight.X - TopRight.X)) / WorkingOutputBitmap.Height) + TopRight.X;
                BottomY = ((NewY * (BottomRight.Y - TopRight.Y)) / WorkingOutputBitmap.Height) + TopRight.Y;

                for (int NewX = 0; NewX < WorkingOutputBitmap.Width; NewX++)
                {
                    X = (int)(((NewX * (RightX - LeftX)) / WorkingOutputBitmap.Width) + LeftX);
                    // Example: output width 850, NewX 425, top Y 30 and bottom Y 40 give source Y
                    // 35.
                    Y = (int)(((NewX * (BottomY - TopY)) / WorkingOutputBitmap.Width) + TopY);

                    // Only negative Y is clamped; X and a Y past the bottom are used as they are.
                    if (Y < 0)
                    {
                        Y = 0;
                    }

                    byte Pixel = Pixels[(Y * InputBitmapData.Stride) + X];

                    int OurLoc = (NewY * OutputBitmapData.Stride) + NewX;
                    NewPixels[OurLoc] = Pixel;
                }
            }
        }

        /// <summary>
        /// Follows the guide.
        /// </summary>
        /// <param name="Point">The point.</param>
        /// <param name="Side">The side.</param>
        /// <param name="Direction">The direction.</param>
        /// <param name="Slant">The slant.</param>
        /// <returns></returns>
        private Point FollowGuide(Point Point, Side Side, Direction Direction, Direction Slant)
        {
            bool Done = false;
            bool MaxDepthExceeded = false;
            // Three comparisons combined with exclusive or, to tell whether the guide rises or
            // falls in the direction being followed. Because AlwaysNormal is true, the result is
            // not used.
            bool SlantingDown = (Direction == Direction.Left) ^ (Side == Side.Top) ^ (Slant == Direction.Up);

            int StartX = Point.X;
            int StartY = Point.Y;
            int LastY = Point.Y;
            int LastX = Point.X;

            // Initialize return value
            // Values of -1 follwing call to FollowGuide indicate that the guide extends to
            // an undefined point beyond the outer bounds of an incorrectly masked template
            int X = StartX;
            int Y = StartY;

            while ((!Done) && (!MaxDepthExceeded))
            {
                LastX = StartX;

                // Prepare for next
                if (Direction == Direction.Left)
                {
                    StartX--;
                }
                else
                {
                    StartX++;
                }

                // Calculate new starting point
                if (Side == Side.Top)
                {
                    // The follow search starts one pixel outside the last guide row and moves
                    // inward, so it can pick up a guide that has shifted by one row.
                    Y = StartY - FollowGuidePixels;
                }
                else
                {
                    Y = StartY + FollowGuidePixels;
                }

                LastY = StartY;

                // Find the follow guide.
                StartY = FindFollowGuide(Side, StartX, Y);
                if (AlwaysNormal ||
                    (((Side == Side.Top) && (Slant == Direction.Up)) ||
                    ((Side == Side.Bottom) && (Slant == Direction.Down))))
                {
                    if (StartY == -1)
                    {
                        // The last column where the guide was still found becomes the corner.
                        return new Point(LastX, LastY);
                    }
                }
                else
                {
                    if (Side == Side.Top)
                    {
                        if ((LastY < StartY) ||
                            (StartY == -1))
                        {
                            return new Point(LastX, LastY);
                        }
                    }
                    else
                    {
                        if ((LastY > StartY) ||
                            (StartY == -1))
                        {
                            return new Point(LastX, LastY);
                        }
                    }
                }

                // Stop at the edge of the image.
                MaxDepthExceeded = ((StartX == 0) || ((StartX == InputBitmap.Width - 1)));
            }

            return new Point(-1, -1);
        }
    }
}
