/*
 * Builds and caches a square byte mask, ScanningBubbleDiameter pixels on a side. A midpoint circle
 * walk at half the inner bubble diameter sets the pixels of a disk to 255 and leaves the rest at
 * 0. The Mask getter creates the array on its first read and returns that same array afterwards,
 * so Settings must be assigned before that read, and later changes to Settings do not resize it.
 * BubbleResult holds one bubble's readings, which OmrGrader groups and compares against its
 * thresholds.
 */
namespace DormeVik.OMR.Analysis
{
    /// <summary>
    /// Summary description for BubbleMask.
    /// </summary>
    internal class BubbleMask
    {
        private byte[] m_mask = null;

        internal BubbleMask(){}
        
        internal byte[] Mask
        {
            get
            {
                if (m_mask == null)
                {
                    // Row-major layout: the pixel at column c, row r sits at c + r *
                    // ScanningBubbleDiameter, so a diameter of 20 gives 400 bytes.
                    m_mask = new byte[Settings.ScanningBubbleDiameter * Settings.ScanningBubbleDiameter];
                    CreateMask(m_mask);
                }
                return m_mask;
            }
        }

        private void CreateMask(byte[] mask)
        {
            #region Use Bresenham's Algorithm to define the points of the circle.

            #region Defaulting the Canvas
            // cx and cy are equal because the mask is square, and the DrawVerticalLine calls below
            // rely on that, since they pass cx-based values as row bounds.
            int cx = Settings.ScanningBubbleDiameter / 2, cy = Settings.ScanningBubbleDiameter / 2; // Assign the width and height - start the mask in the middle
            int x, y, d;
            for (int i = 0; i < Settings.ScanningBubbleDiameter; i++)
            {
                for (int j = 0; j < Settings.ScanningBubbleDiameter; j++)
                {
                    mask[i + j * Settings.ScanningBubbleDiameter] = 0;
                }
            }
            #endregion

            #region BresenHams
            // Worked start for an inner diameter of 12: the radius is 6, so y = 6, d = -5 and inc
            // = -9; the first pass moves x to 0 and, because d is negative, leaves y at 6.
            int innerRadius = Settings.ScanningInnerBubbleDiameter / 2;
            x = -1; // So that the circles appear around, not inside the inner radious
            y = innerRadius;
            d = 1 - innerRadius;

            int delta = -1;
            int inc = (-innerRadius << 1) + 3;

            // Walks one octant, from the top of the circle until x reaches y; the eight lines
            // drawn per step mirror it across both axes and both diagonals, and together they
            // cover the inside of the circle as well as its edge.
            while (y > x)
            {
                delta += 2;
                x++; // increment the width
                if (d < 0)
                {
                    d += delta;
                    inc += 2;
                }
                else
                {
                    d += inc;
                    inc += 4;
                    y--; // decrement the height
                }

                #region Create the mask using horizontal and vertical lines

                DrawHorizontalLine(mask, (cx - x), (cx + x), (cy + y)); // top line	- goes from left to right
                DrawHorizontalLine(mask, (cx - x), (cx + x), (cy - y)); // bottom line - goes from left to right
                DrawHorizontalLine(mask, (cx - x), (cx + x), (cy + x)); // top line	- goes from left to right
                DrawHorizontalLine(mask, (cx - x), (cx + x), (cy - x)); // bottom line - goes from left to right
                DrawVerticalLine(mask, (cx - x), (cx + x), (cy + y));
                DrawVerticalLine(mask, (cx - x), (cx + x), (cy - y));
                DrawVerticalLine(mask, (cx - x), (cx + x), (cy + x));
                DrawVerticalLine(mask, (cx - x), (cx + x), (cy - x));

                #endregion
            }

            #endregion
            #endregion
        }

        private void DrawHorizontalLine(byte[] mask, int x1, int x2, int y)
        {
            if (x1 < x2)
                for (int i = x1; i <= x2; i++)
                    mask[i + y * Settings.ScanningBubbleDiameter] = 255;
            else
                for (int i = x2; i <= x1; i++)
                    mask[i + y * Settings.ScanningBubbleDiameter] = 255;
        }

        /// <summary>
        /// y1 and y2 are the row bounds and x is the column; both bounds are inclusive and may come
        /// in either order.
        /// </summary>
        private void DrawVerticalLine(byte[] mask, int y1, int y2, int x)
        {
            if (y1 < y2)
                for (int i = y1; i <= y2; i++)
                    mask[x + i * Settings.ScanningBubbleDiameter] = 255;
            else
                for (int i = y2; i <= y1; i++)
                    mask[x + i * Settings.ScanningBubbleDiameter] = 255;
        }

        internal Settings Settings { get; set; }
    }

    /// <summary>
    /// Summary description for BubbleResult.
    /// </summary>
    public class BubbleResult : OmrAnalysisElementResult
    {
        public int X { get; set; }
        public int Y { get; set; }
        public string Value { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// OmrGrader counts a bubble as marked when ThresholdValue is below its grading threshold,
        /// then uses GrayscaleValue to flag light marks and to pick the darkest of several.
        /// </summary>
        public int ThresholdValue { get; set; }
        public int GrayscaleValue { get; set; }

        public int TopOffset { get; set; }
        public int BottomOffset { get; set; }
        public int BottomLineOffset { get; set; }
        public int LeftOffset { get; set; }
        public int RightOffset { get; set; }
    }
}
