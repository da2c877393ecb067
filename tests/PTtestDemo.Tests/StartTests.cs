/*
 * Checks the window's state at start with an empty USB folder, and that the notice label's text
 * moves by one character within 5 s.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PTtestDemo.Tests
{
    public class StartTests
    {
        [Fact]
        public void WindowOpensWithNoUsbPrinterAndItsNoticeScrolls()
        {
            using (var w = new Window())
            {
                Assert.Equal(4, ((TabControl)w["tabControl1"]).TabPages.Count);
                Assert.Equal(new[] { "None" }, ((ComboBox)w["cbb_USBList"]).Items.Cast<string>());
                Assert.False(w["radioButton3"].Enabled);
                Assert.True(((RadioButton)w["radioButton2"]).Checked);

                Label notice = (Label)w["label15"];
                string before = notice.Text;
                DateTime until = DateTime.Now.AddSeconds(5);
                // Events are pumped until the text changes, for at most 5 s, so the label's timer
                // can run.
                while (notice.Text == before && DateTime.Now < until)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // One step moves the first character to the end: "abc" becomes "bca".
                Assert.Equal(before.Substring(1) + before[0], notice.Text);
            }
        }
    }
}
