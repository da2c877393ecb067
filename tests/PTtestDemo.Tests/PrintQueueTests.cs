using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PTtestDemo.Tests
{
    /// <summary>
    /// The installed printers and their print jobs: two CUPS queues that the tests make. They are kept,
    /// because Mono keeps the default printer's name for the whole process and fails on one that is gone.
    /// </summary>
    public class PrintQueueTests
    {
        readonly string[] queues = { "PTtestDemo-Office", "PTtestDemo-Label" };

        public PrintQueueTests()
        {
            foreach (string queue in queues)
            {
                Run("lpadmin", "-p " + queue + " -E -v file:///dev/null");
            }
        }

        static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void InstalledPrintersAreListedWithTheDefaultChosen()
        {
            Run("lpadmin", "-d " + queues[1]);
            // Mono reads the default printer again only with the list: as a program started now reads it.
            _ = PrinterSettings.InstalledPrinters;
            using (var w = new Window())
            {
                var printers = (ComboBox)w["comboBox27"];
                Assert.Contains(queues[0], printers.Items.Cast<string>());
                Assert.Equal(queues[1], printers.SelectedItem);
            }
        }

        [Fact]
        public void ClearingPrintJobsCancelsEveryJobOrShowsWhyNot()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "job");
            foreach (string queue in queues)
            {
                Run("lp", "-d " + queue + " -H hold " + file);
            }
            using (var w = new Window())
            {
                w.Click("button42");
                Assert.Equal(new[] { "所有打印任务已删除" }, w.Messages);
                Assert.Equal("", Run("lpstat", "-o"));
                w.Messages.Clear();

                Environment.SetEnvironmentVariable("CUPS_SERVER", Path.Combine(Window.NewFolder(), "cups.sock"));
                try
                {
                    w.Click("button42");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("CUPS_SERVER", null);
                }
                Assert.StartsWith("删除打印任务失败：", Assert.Single(w.Messages));
            }
        }
    }
}
