/*
 * Custom control that paints storage usage as a pie chart, with the total and used sizes in
 * gigabytes at the top left and a file count at the bottom right. Each property setter stores its
 * value and calls Refresh, so setting several values repaints once per value. OnPaint places the
 * pie in the space between the two text blocks. When the numbers fail its check, it draws only the
 * outline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxriTix
{
    internal class QuotaPie : Control
    {
        private long used;
        private long total;
        private Color usedColor;
        private Color freeColor;
        private long files;

        public QuotaPie()
        {
            // Total starts at 1 rather than 0, so a new control passes the validity check and
            // shows an all-free pie.
            total = 1;
            used = 0;
            files = 0;
            BackColor = Color.White;
            ForeColor = Color.Black;
            freeColor = Color.FromArgb(192, 192, 255);
            usedColor = Color.FromArgb(255, 128, 128);
            MinimumSize = new Size(100, 100);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Divides by 1073741824 (1024 x 1024 x 1024), so 2147483648 bytes shows as "2.000 GB".
            string quotaText = string.Format("Total: {0:f3} GB\nUsed: {1:f3} GB", total / 1073741824f, used / 1073741824f);
            string filesText = string.Format("{0} Files", files);
            float quotaHeight = e.Graphics.MeasureString(quotaText, Font).Height;
            SizeF filesSize = e.Graphics.MeasureString(filesText, Font);
            // The heights of the two text blocks set the pie's top and bottom, and 10 pixels of
            // margin are kept on each side.
            Rectangle pieRect = new Rectangle(10, (int)quotaHeight, Width - 20, (int)(Height - (quotaHeight + filesSize.Height)));

            e.Graphics.Clear(BackColor);

            // Background gradient
            using (Brush background = new LinearGradientBrush(new Point(0, Height), new Point(Width, 0), Color.FromArgb(200, 200, 255), Color.White))
            {
                // Fills the whole client area with a diagonal gradient running from bottom left to
                // top right.
                using (Region region = new Region(new Rectangle(new Point(0, 0), Size)))
                {
                    e.Graphics.FillRegion(background, region);
                }
            }

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            using (Brush text = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(quotaText, Font, text, 0f, 0f);
                e.Graphics.DrawString(filesText, Font, text, new PointF(Width - filesSize.Width, Height - filesSize.Height));
            }

            using (Pen outline = new Pen(ForeColor))
            {
                using (Brush freeBrush = new LinearGradientBrush(new Point(0, Height), new Point(Width, 0), freeColor, Color.White))
                using (Brush usedBrush = new LinearGradientBrush(new Point(0, Height), new Point(Width, 0), usedColor, Color.White))
                {
                    // Skips the slices when total is zero or negative, or when used lies outside
                    // 0..total, leaving only the outline drawn below.
                    if (total > 0 && used >= 0 && used <= total)
                    {
                        // GDI+ angles run clockwise from the positive x axis, so starting at minus
                        // half the sweep centres the smaller slice on the right; for example, 3 GB
                        // used of 4 GB gives 270 degrees and a free slice from -45 to +45.
                        float usedAngle = 360f * ((float)used / total);
                        if (usedAngle > 180f)
                        {
                            // Mostly used: fill the whole pie as used and draw the free slice on top
                            e.Graphics.FillEllipse(usedBrush, pieRect);
                            float freeAngle = 360f - usedAngle;
                            float halfFree = 0.5f * freeAngle;
                            e.Graphics.FillPie(freeBrush, pieRect, -1f * halfFree, freeAngle);
                            e.Graphics.DrawPie(outline, pieRect, -1f * halfFree, freeAngle);
                        }
                        else
                        {
                            // Mostly free: fill the whole pie as free and draw the used slice on top
                            e.Graphics.FillEllipse(freeBrush, pieRect);
                            float halfUsed = 0.5f * usedAngle;
                            e.Graphics.FillPie(usedBrush, pieRect, -1f * halfUsed, usedAngle);
                            e.Graphics.DrawPie(outline, pieRect, -1f * halfUsed, usedAngle);
                        }
                    }
                }

                // Drawn in every case, so an invalid quota still shows the empty circle.
                e.Graphics.DrawEllipse(outline, pieRect);
            }
        }

        public long Used
        {
            get
            {
                return used;
            }
            set
            {
                used = value;
                // Refresh invalidates and repaints at once, so each setter call costs a full
                // paint.
                Refresh();
            }
        }

        public long Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
                Refresh();
            }
        }

        public Color UsedColor
        {
            get
            {
                return usedColor;
            }
            set
            {
                usedColor = value;
                Refresh();
            }
        }

        public Color FreeColor
        {
            get
            {
                return freeColor;
            }
            set
            {
                freeColor = value;
                Refresh();
            }
        }

        public long Files
        {
            get
            {
                return files;
            }
            set
            {
                files = value;
                Refresh();
            }
        }
    }
}
