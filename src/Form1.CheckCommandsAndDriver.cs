/*
 * Click handlers on the main form that turn the current radio button and combo box choices into
 * fixed-layout byte commands and send them to the printer, plus a few helpers that open Windows
 * printer tools, clear print jobs through WMI, show or hide extra panels, and dispose the form.
 * Every command handler follows the same order: fill the byte array, call Connect_Printer, and
 * only if it returns true call SendData_Printer and then Close_Printer. Most commands start with
 * the same 0x1F,0x1B,0x1F prefix and differ in the bytes after it. A selected option usually
 * overwrites one to three bytes at fixed indexes, and any byte left unset stays 0x00. None of the
 * handlers share state apart from the form's controls and the printer helpers.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Text;
using System.Security.Cryptography;
using System.Management;
using System.Drawing.Printing;
using IPAddressControlLib;


namespace PTtestDemo
{
    public partial class Form1 : Form, IForm1
    {
        //过检指令定制
        private void button35_Click(object sender, EventArgs e)
        {
            // 确定 8 个位的状态
            int[] pinStates = new int[8];

            // pinStates[7] ends up as bit 0 and pinStates[0] as bit 7, because the loop below
            // shifts each entry by 7 - i.
            pinStates[7] = radioButton16.Checked ? 1 : 0;  // 第一位
            // This bit and the one from radioButton25 are inverted: they are set when the button
            // is not checked, unlike the other six.
            pinStates[6] = radioButton17.Checked ? 0 : 1;  // 第二位
            pinStates[5] = radioButton19.Checked ? 1 : 0;  // 第三位
            pinStates[4] = radioButton21.Checked ? 1 : 0;  // 第四位
            pinStates[3] = radioButton23.Checked ? 1 : 0;  // 第五位
            // Worked example: with all eight buttons checked, pinStates holds 1,1,0,1,1,1,0,1 from
            // index 0 to 7, so the combined byte is 0xDD.
            pinStates[2] = radioButton25.Checked ? 0 : 1;  // 第六位
            pinStates[1] = radioButton27.Checked ? 1 : 0;  // 第七位
            pinStates[0] = radioButton29.Checked ? 1 : 0;  // 第八位

            // 合并为一个 byte（8位二进制）
            byte sum = 0;
            // OR-ing the shifted bits works because sum starts at zero and each entry is only 0 or
            // 1. A value above 1 would spill into the neighbouring bits.
            for (int i = 0; i < pinStates.Length; i++)
            {
                sum |= (byte)(pinStates[i] << (7 - i));
            }

            // 构建打印数据
            byte[] buffer1 = new byte[]
            {
                0x1B, 0x40, 0x1F, 0x1B, 0x1F, 0xA1, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15,
                sum,
                0x1F, 0x1B, 0x1F, 0x09, 0x09, 0x06, 0x06,
                0x66
            };
            
            // 打印
            if (Connect_Printer())
            {
                // The 21-byte buffer carries sum at index 12, between the fixed header and the
                // fixed trailer.
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void button36_Click(object sender, EventArgs e)
        {
            // Same bit packing as button35_Click, but every bit here is inverted, and the byte is
            // the last of an 11-byte command.
            int[] pinStates = new int[8];
            pinStates[7] = !radioButton32.Checked ? 1 : 0;
            pinStates[6] = !radioButton36.Checked ? 1 : 0;
            pinStates[5] = !radioButton40.Checked ? 1 : 0;
            pinStates[4] = !radioButton44.Checked ? 1 : 0;
            pinStates[3] = !radioButton46.Checked ? 1 : 0;
            pinStates[2] = !radioButton42.Checked ? 1 : 0;
            pinStates[1] = !radioButton38.Checked ? 1 : 0;
            // Example: if only radioButton32 is checked, pinStates[7] is 0, so bit 0 is clear and
            // sum is 0xFE.
            pinStates[0] = !radioButton34.Checked? 1 : 0;

            // 合并为一个 byte（8位二进制）
            byte sum = 0;
            for (int i = 0; i < pinStates.Length; i++)
            {
                // pinStates[0] becomes bit 7 and pinStates[7] bit 0. A bit is set when its radio
                // button is not checked, so all checked gives 0x00 and none checked gives 0xFF.
                sum |= (byte)(pinStates[i] << (7 - i));
            }

            // 构建打印数据
            byte[] buffer1 = new byte[]
            {

                0x1F, 0x1B, 0x1F, 0xA1, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, sum
            };

            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void label82_Click(object sender, EventArgs e)
        {

        }

        private void button37_Click(object sender, EventArgs e)
        {
            // This fixed command has no selectable parts and does not start with the
            // 0x1F,0x1B,0x1F prefix that most other commands use.
            byte[] buffer1 = new byte[]
            {
                0x53, 0x45, 0x4C, 0x46, 0x54, 0x45, 0x53, 0x54, 0x0D, 0x0A
            };
            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }
     
        private void button38_Click(object sender, EventArgs e)
        {
            // This fixed 12-byte command is sent as it stands, with no values taken from the form.
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0x93,0x10,0x11,0x12,0x15,0x16,0x17,0x10,0x00,
            };

            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void label45_Click(object sender, EventArgs e)
        {

        }

        private void button39_Click(object sender, EventArgs e)
        {
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0x8A,0x13,0x14,0x15,0x15,0x14,0x13,0x00,
            };
            // The value byte is the last one, at index 10. With no selection (SelectedIndex -1) or
            // any other index, it stays 0x00 and the command is still sent.
            if (comboBox26.SelectedIndex == 0) // 60hz
            {
                buffer1[10] = 0x78;
            }
            if (comboBox26.SelectedIndex == 1) // 50hz
            {
                buffer1[10] = 0x77;
            }
            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        /// <summary>
        /// A null SelectedItem is rejected before anything runs, so OpenPrinterProperties always
        /// gets the text of a listed printer.
        /// </summary>
        private void button40_Click(object sender, EventArgs e)
        {
            if (comboBox27.SelectedItem == null)
            {
                MessageBox.Show("请先选择打印机！");
                return;
            }

            string selectedPrinter = comboBox27.SelectedItem.ToString();

            // 调用逻辑封装在另一个方法中
            OpenPrinterProperties(selectedPrinter);
        }

        /// <summary>
        /// Opens the Windows printer UI through rundll32 and printui.dll for the named printer. A
        /// null name becomes empty instead of throwing.
        /// </summary>
        private void OpenPrinterProperties(string printerName)
        {
            // 打印机名称中的引号会破坏参数，去掉
            string safeName = (printerName ?? string.Empty).Replace("\"", string.Empty);

            // 构建 rundll32 命令参数
            string args = "/p /n \"" + safeName + "\"";

            // 启动进程
            ProcessStartInfo psi = new ProcessStartInfo("rundll32.exe", "printui.dll,PrintUIEntry " + args)
            {
                UseShellExecute = true
            };

            // A failure to launch the process is shown to the user and not rethrown. Errors inside
            // the printer dialog itself are not seen here.
            try
            {
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show("打开打印机属性失败: " + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void button41_Click(object sender, EventArgs e)
        {
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0x85,0x11,0x12,0x13,0x01,0x02,0x03,0x00,0x00,0x00,0x00,0x00,
            };
            // Bytes 10 and 11 hold a two-byte value, high byte first, picked by index: 0x0030,
            // 0x0060, 0x0090 or 0x0120. Any other index leaves both at 0x00.
            if (comboBox28.SelectedIndex == 0)
            {
                buffer1[10] = 0x00;
                buffer1[11] = 0x30;
            }
            else if (comboBox28.SelectedIndex == 1)
            {
                buffer1[10] = 0x00;
                buffer1[11] = 0x60;
            }
            else if (comboBox28.SelectedIndex == 2)
            {
                buffer1[10] = 0x00;
                buffer1[11] = 0x90;
            }
            else if (comboBox28.SelectedIndex == 3)
            {
                buffer1[10] = 0x01;
                buffer1[11] = 0x20;
            }
            // Byte 12 is always written as 0x00 whatever the selection, and bytes 13 and 14 keep
            // their 0x00 from the initializer.
            buffer1[12] = 0x00;

            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void groupBox5_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Starts Control Panel with the printers argument. Any launch error is caught and shown
        /// instead of leaving the handler.
        /// </summary>
        private void button27_Click_1(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("control.exe", "printers");
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法打开设备和打印机：" + ex.Message);
            }
        }

        /// <summary>
        /// Starts the Device Manager snap-in by its file name. A launch failure is reported in a
        /// message box.
        /// </summary>
        private void button29_Click_1(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("devmgmt.msc");
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法打开设备管理器：" + ex.Message);
            }
        }

        private void button44_Click(object sender, EventArgs e)
        {
            // This 14-byte command takes three variable bytes at indexes 11 to 13.
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0x6C,0x14,0x15,0x16,0x16,0x15,0x14,0x13,0x00,0x00,0x00,
            };

            // Index 0 writes 0x66,0x03,0x20, index 1 writes 0x66,0x02,0xEE, and index 2 writes
            // 0x33,0x00,0x00. With no selection, all three stay 0x00.
            if (comboBox29.SelectedIndex == 0)
            {
                buffer1[11] = 0x66;
                buffer1[12] = 0x03;
                buffer1[13] = 0x20;
            }
            else if (comboBox29.SelectedIndex == 1)
            {
                buffer1[11] = 0x66;
                buffer1[12] = 0x02;
                buffer1[13] = 0xEE;
            }
            else if (comboBox29.SelectedIndex == 2)
            {
                buffer1[11] = 0x33;
                buffer1[12] = 0x00;
                buffer1[13] = 0x00;
            }
            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void button42_Click(object sender, EventArgs e)
        {
            ClearAllPrintJobs();
        }

        private void ClearAllPrintJobs()
        {
            try
            {
                // Connects to the WMI CIMV2 namespace on the local machine. The query that follows
                // lists print jobs for all printers there, not only the one picked on the form.
                ManagementScope scope = new ManagementScope(@"\\localhost\root\CIMV2");
                scope.Connect();

                // Win32_PrintJob 表示当前打印任务
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PrintJob");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);

                // Each job is deleted on its own. A failing Delete is swallowed so the remaining
                // jobs are still tried.
                foreach (ManagementObject job in searcher.Get())
                {
                    try
                    {
                        job.Delete();
                    }
                    catch (Exception)
                    {
                    }
                }

                // This message shows once the loop ends, even if some deletions were swallowed
                // above. Only a failure to connect or query reaches the outer catch.
                MessageBox.Show("所有打印任务已删除");
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除打印任务失败：" + ex.Message);
            }
        }

        private void button45_Click(object sender, EventArgs e)
        {
            // Toggles the panel and sets the button caption from its new visibility, so the
            // caption always matches the panel's state.
            panel1.Visible = !panel1.Visible;
            button45.Text = panel1.Visible ? ">>> 收起" : "<<< 更多";
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void groupBox37_Enter(object sender, EventArgs e)
        {

        }

        private void groupBox39_Enter(object sender, EventArgs e)
        {

        }

        private void button46_Click(object sender, EventArgs e)
        {
            // Same toggle as button45_Click, applied to panel2 and button46.
            panel2.Visible = !panel2.Visible;
            button46.Text = panel2.Visible ? ">>> 收起" : "<<< 更多";
        }

        private void label85_Click(object sender, EventArgs e)
        {

        }

        private void button47_Click(object sender, EventArgs e)
        {
            byte[] buffer1;

            // The command is picked by the trimmed text of the selected item, not by its index. A
            // missing or unlisted item logs to the console and returns before any printer call.
            if (comboBox30.SelectedItem != null)
            {
                string selected = comboBox30.SelectedItem.ToString().Trim();
                Console.WriteLine("当前选择: " + selected);

                // Each known rate has its own complete fixed array, and the arrays differ only in
                // the bytes of the rate digits. Adding a rate means adding another full branch.
                if (selected == "9600")
                {
                    buffer1 = new byte[]
                    {
                        0x20,0x53,0x45,0x54,0x20,0x43,0x4F,0x4D,0x31,0x20,0x39,0x36,0x30,0x30,0x2C,0x4E,0x2C,0x38,0x2C,0x31,0x0D,0x0A
                    };
                    Console.WriteLine("发送9600命令.");
                }
                else if (selected== "19200")
                {
                    buffer1 = new byte[]
                    {
                        0x20,0x53,0x45,0x54,0x20,0x43,0x4F,0x4D,0x31,0x20,0x31,0x39,0x32,0x30,0x30,0x2C,0x4E,0x2C,0x38,0x2C,0x31,0x0D,0x0A
                    };
                    Console.WriteLine("发送19200命令.");
                }
                else if (selected == "38400")
                {
                    buffer1 = new byte[]
                    {
                        0x20,0x53,0x45,0x54,0x20,0x43,0x4F,0x4D,0x31,0x20,0x33,0x38,0x34,0x30,0x30,0x2C,0x4E,0x2C,0x38,0x2C,0x31,0x0D,0x0A
                    };
                    Console.WriteLine("发送38400命令.");
                }
                else if (selected == "115200")
                {
                    buffer1 = new byte[]
                    {
                        0x20,0x53,0x45,0x54,0x20,0x43,0x4F,0x4D,0x31,0x20,0x31,0x31,0x35,0x32,0x30,0x30,0x2C,0x4E,0x2C,0x38,0x2C,0x31,0x0D,0x0A
                    };
                    Console.WriteLine("发送115200命令.");
                }
                else
                {
                    Console.WriteLine("未知选择。");
                    return;
                }
            }
            else
            {
                Console.WriteLine("ComboBox 没有选择项!");
                return;
            }
            
            // 打印
            if (Connect_Printer())
            {
                // buffer1 is surely assigned here, because every path that does not set it has
                // already returned.
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }
        
        private void button48_Click(object sender, EventArgs e)
        {
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0x7F,0x19,0x18,0x17,0x17,0x18,0x19,0x00,
            };
            // Index 0 sets the last byte (index 10) to 0x33 and index 1 sets it to 0x35. Otherwise
            // the byte stays 0x00.
            if (comboBox31.SelectedIndex == 0)
            {
                buffer1[10] = 0x33;
            }
            if (comboBox31.SelectedIndex == 1)
            {
                buffer1[10] = 0x35;
            }
            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void comboBox31_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void button49_Click(object sender, EventArgs e)
        {
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0x41,0x04,0x06,0x07,0x00,0x0A,
            };

            // Index 7 gets SelectedIndex + 1 for indexes 0 to 8. For example, SelectedIndex 4
            // writes 0x05. With no selection it stays 0x00, while the final 0x0A is fixed.
            if (comboBox32.SelectedIndex == 0) // qr version
            {
                buffer1[7] = 0x01;
            }
            if (comboBox32.SelectedIndex == 1) // qr version
            {
                buffer1[7] = 0x02;
            }
            if (comboBox32.SelectedIndex == 2) // qr version
            {
                buffer1[7] = 0x03;
            }
            if (comboBox32.SelectedIndex == 3) // qr version
            {
                buffer1[7] = 0x04;
            }
            if (comboBox32.SelectedIndex == 4) // qr version
            {
                buffer1[7] = 0x05;
            }
            if (comboBox32.SelectedIndex == 5) // qr version
            {
                buffer1[7] = 0x06;
            }
            if (comboBox32.SelectedIndex == 6) // qr version
            {
                buffer1[7] = 0x07;
            }
            if (comboBox32.SelectedIndex == 7) // qr version
            {
                buffer1[7] = 0x08;
            }
            if (comboBox32.SelectedIndex == 8) // qr version
            {
                buffer1[7] = 0x09;
            }
            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void button50_Click(object sender, EventArgs e)
        {
            // This is the shortest command, eight bytes long, and its only variable byte is the
            // last one at index 7.
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0xFC,0x01,0x02,0x03,0x00,
            };

            // Index 0 writes 0x66, index 1 writes 0x33 and index 2 writes 0x44. Any other index
            // sends 0x00.
            if (comboBox33.SelectedIndex == 0) // sensor mode
            {
                buffer1[7] = 0x66;
            }
            if (comboBox33.SelectedIndex == 1) // sensor mode
            {
                buffer1[7] = 0x33;
            }
            if (comboBox33.SelectedIndex == 2) // sensor mode
            {
                buffer1[7] = 0x44;
            }
            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void comboBox33_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void button51_Click(object sender, EventArgs e)
        {
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0x35,0x11,0x22,0x33,0x33,0x22,0x11,0x00,
            };

            // The byte at index 10 becomes 0x55 for index 0 and 0x33 for index 1. With no
            // selection it is sent as 0x00.
            if (comboBox34.SelectedIndex == 0) // mark search
            {
                buffer1[10] = 0x55;
            }
            if (comboBox34.SelectedIndex == 1) // mark search
            {
                buffer1[10] = 0x33;
            }
            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void label90_Click(object sender, EventArgs e)
        {

        }

        private void button52_Click(object sender, EventArgs e)
        {
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0xBE,0x11,0x12,0x13,0x14,0x15,0x16,0x00,
            };

            // Same layout as button51_Click, but with a different fixed header and the values 0x55
            // and 0x11 at index 10.
            if (comboBox35.SelectedIndex == 0)
            {
                buffer1[10] = 0x55;
            }
            if (comboBox35.SelectedIndex == 1)
            {
                buffer1[10] = 0x11;
            }
            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        private void groupBox41_Enter(object sender, EventArgs e)
        {

        }

        private void button53_Click(object sender, EventArgs e)
        {
            // Text is read instead of SelectedItem, so a name typed into the combo box is accepted
            // as well as a listed one.
            string input = comboBox36.Text.Trim();

            // 禁止为空
            if (string.IsNullOrWhiteSpace(input))
            {
                System.Windows.Forms.MessageBox.Show("请选择或输入蓝牙名称！");
                return;
            }

            // 禁止输入中文（正则检查）
            if (System.Text.RegularExpressions.Regex.IsMatch(input, @"[\u4e00-\u9fa5]"))
            {
                System.Windows.Forms.MessageBox.Show("蓝牙名称不能输入中文！");
                return;
            }
            
            // Fixed 10-byte header. The encoded name follows it directly, with no length byte.
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0xA4,0x11,0x12,0x13,0x88,0x77,0x66,
            };

            byte[] inputBytes = Encoding.ASCII.GetBytes(input);
            byte[] trailingByte = new byte[1];

            // The full command is the header, then the name bytes, then one 0x00 byte. For
            // example, the name BT01 gives 10 + 4 + 1 = 15 bytes.
            byte[] fullBuffer = new byte[buffer1.Length + inputBytes.Length + trailingByte.Length];
            Buffer.BlockCopy(buffer1, 0, fullBuffer, 0, buffer1.Length);
            Buffer.BlockCopy(inputBytes, 0, fullBuffer, buffer1.Length, inputBytes.Length);
            Buffer.BlockCopy(trailingByte, 0, fullBuffer, buffer1.Length + inputBytes.Length, trailingByte.Length);

            if (Connect_Printer())
            {
                SendData_Printer(fullBuffer);
                Close_Printer();
                
                // The success message shows only when Connect_Printer returned true and the send
                // and close calls returned. Nothing is shown here when the connection fails.
                System.Windows.Forms.MessageBox.Show("发送成功");
            }
        }

        private void ipAddressControl2_Click(object sender, EventArgs e)
        {

        }

        private void label91_Click(object sender, EventArgs e)
        {

        }

        private void label92_Click(object sender, EventArgs e)
        {

        }

        private void textBox11_TextChanged(object sender, EventArgs e)
        {

        }

        private void button54_Click(object sender, EventArgs e)
        {
        }

        private void textBox12_TextChanged(object sender, EventArgs e)
        {

        }

        private void button55_Click(object sender, EventArgs e)
        {
            byte[] buffer1 = new byte[]
            {
                0x1F,0x1B,0x1F,0x10,0x13,0x14,0x15,0x19,0x18,0x17,0x00,
            };

            // Index 0 sets the last byte (index 10) to 0x11, index 1 to 0x33 and index 2 to 0x44.
            // With no selection the byte stays 0x00.
            if (comboBox37.SelectedIndex == 0) // tof sensor mode
            {
                buffer1[10] = 0x11;
            }
            if (comboBox37.SelectedIndex == 1) // tof sensor mode
            {
                buffer1[10] = 0x33;
            }
            if (comboBox37.SelectedIndex == 2) // tof sensor mode
            {
                buffer1[10] = 0x44;
            }

            // 打印
            if (Connect_Printer())
            {
                SendData_Printer(buffer1);
                Close_Printer();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose call (disposing true)
            // and only if the container was created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base Form dispose always runs, whatever the disposing flag and the components
            // field are, so the window handle is still released.
            base.Dispose(disposing);
        }
    }
}
