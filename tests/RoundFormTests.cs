/*
 * Shows real forms and pumps their message loop, so the paint handlers and the browser control run
 * as they would in the program.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace dalretix.Tests
{
    // RoundFormDraw, RoundFormDrawMessage and EWebBrowser on a shown Form (under Xvfb).
    public class RoundFormTests
    {
        /// <summary>
        /// Repaints until a paint handler has set the form's Region, or until five seconds pass,
        /// then returns a copy. The copy is needed because the form and its Region are disposed
        /// when the using block ends.
        /// </summary>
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
                // The top-left corner lies outside the rounded outline, while the centre of the
                // 300 by 200 form stays inside it.
                Assert.False(region.IsVisible(0, 0));
                Assert.True(region.IsVisible(150, 100));
            }
        }

        [Fact]
        public void EWebBrowser_OnAShownForm_NavigatesToASavedPage()
        {
            string page = System.IO.Path.Combine(Application.StartupPath, "page.html");
            // The page is written first, so Navigate gets a file that exists.
            System.IO.File.WriteAllText(page, "<html><body>page</body></html>");
            using (Form form = new Form())
            {
                EWebBrowser browser = new EWebBrowser();
                browser.SetBounds(10, 10, 200, 100);
                form.Controls.Add(browser);
                form.Show();
                // Mono's WebBrowser has no engine here: it must construct and navigate without error.
                browser.Navigate(page);
                Application.DoEvents();
            }
        }
    }
}
