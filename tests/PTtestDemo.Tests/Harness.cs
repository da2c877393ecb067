using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PTtestDemo.Tests
{
    /// <summary>
    /// The window as Program starts it, shown; its USB printers are the lp* files of usbDir
    /// (a new empty folder when none is given).
    /// </summary>
    sealed class Window : IDisposable
    {
        public readonly Form1 Form;
        public readonly List<string> Messages = new List<string>();

        public Window(string usbDir = null)
        {
            Environment.SetEnvironmentVariable("USB_PRINTER_DIR", usbDir ?? NewFolder());
            Form = new Form1();
            Form.Show();
            Application.DoEvents();
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
        }

        public Control this[string field] => Get<Control>(field);

        /// <summary>Network transport chosen, with this machine's address typed in.</summary>
        public void Network()
        {
            Check("radioButton2");
            this["ipAddressControl1"].Text = "127.0.0.1";
        }

        public void Check(string radio) => ((RadioButton)this[radio]).Checked = true;

        public void Pick(string combo, int index) => ((ComboBox)this[combo]).SelectedIndex = index;

        /// <summary>
        /// Shows the tab and the panel that hold the button, then clicks it; each message box that
        /// opens is read into Messages and closed.
        /// </summary>
        public void Click(string button)
        {
            Control target = this[button];
            for (Control c = target; c != null; c = c.Parent)
            {
                if (c is TabPage page)
                {
                    ((TabControl)page.Parent).SelectedTab = page;
                }
            }
            if (target.Parent.Parent == this["panel1"] && !target.Parent.Parent.Visible) Click("button45");
            if (target.Parent.Parent == this["panel2"] && !target.Parent.Parent.Visible) Click("button46");

            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            ((Button)target).PerformClick();
            timer.Stop();
            timer.Dispose();
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }

    /// <summary>A network printer on 127.0.0.1:9100 that keeps what each connection sends.</summary>
    sealed class Printer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 9100);

        public Printer(int backlog = int.MaxValue)
        {
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start(backlog);
        }

        /// <summary>What the next connection sent until it closed; null when none was made.</summary>
        public byte[] Received()
        {
            if (!listener.Pending())
            {
                return null;
            }
            using (TcpClient client = listener.AcceptTcpClient())
            using (var data = new MemoryStream())
            {
                client.GetStream().CopyTo(data);
                return data.ToArray();
            }
        }

        public void Dispose() => listener.Stop();
    }
}
