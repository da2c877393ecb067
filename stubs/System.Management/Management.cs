// Stand-in for Windows' WMI (System.Management), which Mono does not implement, with only the members
// Form1 calls to clear the print jobs. Its print jobs (Win32_PrintJob) are those that this machine's
// print spooler, CUPS, has not completed, as `lpstat -o` lists them; deleting one cancels it with
// `cancel`. A tool that fails (CUPS not running) or is missing throws.
using System.Collections.Generic;
using System.Diagnostics;

namespace System.Management
{
    public class ManagementScope
    {
        public ManagementScope(string path)
        {
        }

        // The spooler is asked when the searcher runs, so there is nothing to open here.
        public void Connect()
        {
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
        }
    }

    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
        }

        public List<ManagementObject> Get()
        {
            var jobs = new List<ManagementObject>();
            foreach (string line in ManagementObject.Run("lpstat", "-o").Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    jobs.Add(new ManagementObject(line.Split(' ')[0]));
                }
            }
            return jobs;
        }
    }

    public class ManagementObject
    {
        private readonly string jobId;

        internal ManagementObject(string jobId)
        {
            this.jobId = jobId;
        }

        public void Delete()
        {
            Run("cancel", jobId);
        }

        internal static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(error.Trim());
                }
                return output;
            }
        }
    }
}
