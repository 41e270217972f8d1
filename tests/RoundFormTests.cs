using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace dalretix.Tests
{
    // RoundFormDraw and RoundFormDrawMessage on a shown Form (under Xvfb).
    public class RoundFormTests
    {
        private static Region ShowWith(PaintEventHandler paint)
        {
            using (Form form = new Form())
            {
                form.Size = new Size(300, 200);
                form.Paint += paint;
                form.Show();
                Stopwatch wait = Stopwatch.StartNew();
                while (form.Region == null && wait.ElapsedMilliseconds < 5000)
                {
                    form.Invalidate();
                    Application.DoEvents();
                }
                Assert.NotNull(form.Region);
                return form.Region.Clone();
            }
        }

        [Fact]
        public void Paint_CutsTheCornersAndKeepsTheCentre()
        {
            foreach (PaintEventHandler paint in new PaintEventHandler[] { RoundFormDraw.Paint, RoundFormDrawMessage.Paint })
            {
                Region region = ShowWith(paint);
                Assert.False(region.IsVisible(0, 0));
                Assert.True(region.IsVisible(150, 100));
            }
        }
    }
}
