using System;
using System.Drawing;
using System.Windows.Forms;

namespace dalretix.Example
{
    // What a client of the library does: save the three market pages beside itself, then show the
    // calendar in a rounded window.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            string qihuo = Application.StartupPath + "\\qihuo.html";
            string cjsj = Application.StartupPath + "\\cjsj.html";
            string celue = Application.StartupPath + "\\celue.html";
            GetQihuo.GetQihuoEx(qihuo);
            GetCJSJ.GetCJSJ_Content(cjsj);
            GetCelueCanKao.GetCelueCanKaoData(celue);
            Console.WriteLine("saved " + qihuo + ", " + cjsj + ", " + celue);

            Form form = new Form();
            form.Text = "财经日历";
            form.Size = new Size(640, 480);
            form.BackColor = Color.SteelBlue;
            form.Paint += RoundFormDraw.Paint;
            // Not docked: a Form wholly covered by a child may never raise its own Paint event.
            EWebBrowser browser = new EWebBrowser();
            browser.SetBounds(10, 10, 604, 410);
            form.Controls.Add(browser);
            browser.Navigate(cjsj);
            Application.Run(form);
        }
    }
}
