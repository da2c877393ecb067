/*
 * Uses lp* files in a new temporary folder as USB printers, passed to the window through
 * USB_PRINTER_DIR. Writing a command appends its bytes to the chosen file, which lets the tests
 * read what was sent.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace PTtestDemo.Tests
{
    /// <summary>USB printers are the lp* files of a folder the test makes.</summary>
    public class UsbTests
    {
        [Fact]
        public void SearchListsEachPrinterAndCommandsGoToTheChosenOne()
        {
            string dir = Window.NewFolder();
            using (var w = new Window(dir))
            {
                // The files are made after the window opens, so they appear only after the search
                // button is clicked.
                string first = Path.Combine(dir, "lp0-VID_0FE6-PID_811E"), second = Path.Combine(dir, "lp1");
                File.WriteAllBytes(first, new byte[0]);
                File.WriteAllBytes(second, new byte[0]);
                // "readme" does not match lp*, so it is not listed.
                File.WriteAllBytes(Path.Combine(dir, "readme"), new byte[0]);
                w.Click("button_searchusb");
                // Sorted by name, lp0-VID_0FE6-PID_811E becomes USB001 with its IDs, and lp1
                // becomes USB002 with Unknown IDs.
                Assert.Equal(new[] { "端口：USB001，PID：811E，VID：0FE6", "端口：USB002，PID：Unknown，VID：Unknown" },
                    ((ComboBox)w["cbb_USBList"]).Items.Cast<string>());
                Assert.True(w["radioButton3"].Enabled);

                w.Check("radioButton3");
                w.Pick("cbb_USBList", 1);
                w.Pick("comboBox1", 0);
                w.Click("button1");
                Assert.Equal(NetworkTests.Hex("1F 1B 1F 72 01 02 03 04 05 06 33"), File.ReadAllBytes(second));
                w.Click("button32");
                // The second command is appended after the first command's 11 bytes. Its size is
                // 40 by 30 mm because no size was typed.
                Assert.StartsWith("SIZE 40 mm,30 mm", Encoding.ASCII.GetString(File.ReadAllBytes(second).Skip(11).ToArray()));
                // Nothing went to the printer that was not chosen.
                Assert.Empty(File.ReadAllBytes(first));
                Assert.Empty(w.Messages);
            }
        }

        [Fact]
        public void RemovedPrinterShowsTheErrorAndTheListIsSearchedAgain()
        {
            string dir = Window.NewFolder();
            File.WriteAllBytes(Path.Combine(dir, "lp0"), new byte[0]);
            File.WriteAllBytes(Path.Combine(dir, "lp1"), new byte[0]);
            using (var w = new Window(dir))
            {
                w.Pick("cbb_USBList", 1);
                // The chosen device disappears after the window listed it. The click must report
                // the error and rebuild the list, which then holds only lp0.
                File.Delete(Path.Combine(dir, "lp1"));
                w.Click("button1");
                Assert.Equal(new[] { "USB Communication Error." }, w.Messages);
                Assert.Single(((ComboBox)w["cbb_USBList"]).Items);

                File.Delete(Path.Combine(dir, "lp0"));
                w.Click("button_searchusb");
                Assert.Equal(new[] { "None" }, ((ComboBox)w["cbb_USBList"]).Items.Cast<string>());
                Assert.False(w["radioButton3"].Enabled);
                // With no device left, the list shows "None", the USB choice is disabled and the
                // network transport is checked again.
                Assert.True(((RadioButton)w["radioButton2"]).Checked);
            }
        }
    }
}
