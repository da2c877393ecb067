/*
 * Tests buttons that start outside tools by choosing the PATH the window runs with. With the
 * stubs/bin folder in front of PATH the tool is found and no message box opens. A new empty folder
 * as the whole PATH finds nothing, and exactly one failure message opens. ClickWithPath sets PATH,
 * runs one click in a fresh window, restores PATH and returns the messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace PTtestDemo.Tests
{
    /// <summary>The Windows printer tools, started from PATH: stubs/bin's stand-ins, or none at all.</summary>
    public class PrinterToolsTests
    {
        /// <summary>
        /// Walks up from the test's base directory until a folder containing stubs/bin is found,
        /// then puts that folder in front of the current PATH.
        /// </summary>
        static string StubsBin()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "bin")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return Path.Combine(dir, "stubs", "bin") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
        }

        static List<string> ClickWithPath(string path, string button, string printer = null)
        {
            string old = Environment.GetEnvironmentVariable("PATH");
            // PATH is set before the window is made and is restored in finally, so a failed click
            // does not leave later tests with the changed PATH.
            Environment.SetEnvironmentVariable("PATH", path);
            try
            {
                using (var w = new Window())
                {
                    var printers = (ComboBox)w["comboBox27"];
                    // Items.Add returns the new item's index, so selecting it chooses the given
                    // printer name. With no name, index -1 leaves no printer chosen.
                    printers.SelectedIndex = printer == null ? -1 : printers.Items.Add(printer);
                    w.Click(button);
                    // The list is returned after the window is disposed; it still holds every
                    // message read during the click.
                    return w.Messages;
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", old);
            }
        }

        [Fact]
        public void PrinterPropertiesWithNoPrinterChosenAskForOneAndStartNothing()
        {
            Assert.Equal(new[] { "请先选择打印机！" }, ClickWithPath(Window.NewFolder(), "button40"));
        }

        [Fact]
        public void PrinterPropertiesStartTheToolOrShowWhyNot()
        {
            Assert.Empty(ClickWithPath(StubsBin(), "button40", "Office"));
            Assert.Contains("打开打印机属性失败", Assert.Single(ClickWithPath(Window.NewFolder(), "button40", "Office")));
        }

        [Theory]
        [InlineData("button27", "无法打开设备和打印机：")]
        [InlineData("button29", "无法打开设备管理器：")]
        public void WindowsToolStartsFromPathOrShowsWhyNot(string button, string failure)
        {
            Assert.Empty(ClickWithPath(StubsBin(), button));
            Assert.Contains(failure, Assert.Single(ClickWithPath(Window.NewFolder(), button)));
        }
    }
}
