/*
 * Turns the form's printer-settings and test-print controls into raw commands and sends them to
 * the printer. Most click handlers fill a byte array whose first three bytes are always 0x1F 0x1B
 * 0x1F. They patch one or two bytes from a combo box or text box, then call Connect_Printer,
 * SendData_Printer and Close_Printer in that order. Each command therefore gets its own
 * connection, and nothing is sent when Connect_Printer returns false. Text-box input is
 * range-checked before connecting, and a bad value ends the handler with a message box. Other
 * handlers build a plain-text receipt or a TSPL label job, or only update captions, the preview
 * width and a scrolling label.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Timers;
using libUsbContorl;

namespace PTtestDemo
{
    public partial class Form1 : Form,IForm1
    {
        /// <summary>
        /// Sends a 15-byte command whose bytes 8 and 9 depend on comboBox8's index. Bytes 11 to 14
        /// are never assigned, so they go out as zeros because the whole array is passed to
        /// SendData_Printer. With no selection (index -1), bytes 8 and 9 also stay zero. Example:
        /// index 2 gives bytes 8 and 9 as 0x03 0x0A.
        /// </summary>
        private void button11_Click(object sender, EventArgs e)//模式
        {
            byte[] array = new byte[15];
            array[0] = 31;
            array[1] = 27;
            array[2] = 31;
            array[3] = 187;
            array[4] = 16;
            array[5] = 32;
            array[6] = 48;
            array[7] = 153;

            // The branches are exclusive, and a missing else means any index other than 0, 1 or 2
            // leaves both bytes at their initial zero.
            if (comboBox8.SelectedIndex == 0)
            {
                array[8] = 0x01;
                array[9] = 0x03;
            }
            else if (comboBox8.SelectedIndex == 1)
            {
                array[8] = 0x03;
                array[9] = 0x05;
            }
            else if (comboBox8.SelectedIndex == 2)
            {
                array[8] = 0x03;
                array[9] = 0x0A;
            }
            array[10] = 0x00;
            
            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// The first ten bytes match button15's command; only byte 10 changes with comboBox9. The
        /// 0xff sent for index 0 here is also what button15 sends for comboBox10 index 1, so those
        /// two choices put identical bytes on the wire. With nothing selected, byte 10 stays 0x00.
        /// </summary>
        private void button12_Click(object sender, EventArgs e)//碳带
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0xa1, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x00 };
            if (comboBox9.SelectedIndex == 0)
            {
                array[10] = 0xff;
            }
            if (comboBox9.SelectedIndex == 1)
            {
                array[10] = 0xdf;
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// Empty, so changing comboBox4 sends nothing.
        /// </summary>
        private void comboBox4_SelectedIndexChanged(object sender, EventArgs e) //纸张类型
        {
            
        }

        /// <summary>
        /// Fixed 11-byte command with no user input; every click sends exactly the same bytes.
        /// </summary>
        private void button13_Click(object sender, EventArgs e)//推进
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0x24, 0x04, 0x06, 0x07, 0x0F, 0xE6, 0x81, 0x1C };
            
            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// Also a fixed command. Close_Printer runs straight after the send, and no reply is read.
        /// </summary>
        private void button14_Click(object sender, EventArgs e)//打印机重启
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0x24, 0x04, 0x06, 0x07, 0x04, 0x71, 0x00, 0x55 };

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// Same ten-byte header as button12. comboBox10 index 0 gives 0xf3 and index 1 gives 0xff;
        /// with no selection, byte 10 keeps 0x00.
        /// </summary>
        private void button15_Click(object sender, EventArgs e)//切刀
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0xa1, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x00 };
            if (comboBox10.SelectedIndex == 0)
            {
                array[10] = 0xf3;
            }
            if (comboBox10.SelectedIndex == 1)
            {
                array[10] = 0xff;
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// A five-byte command: the three-byte prefix, 0xff, then one value. Index 0 gives 0x1e and
        /// index 1 gives 0x00. With nothing selected, byte 4 keeps its initial 0x00, so the bytes
        /// match index 1.
        /// </summary>
        private void button16_Click(object sender, EventArgs e)//剥离
        {
            byte[] array = new byte[] { 0x1f, 0x1b, 0x1f, 0xff, 0x00 };
            if (comboBox11.SelectedIndex == 0)
            {
                array[4] = 0x1e;//开
            }
            if (comboBox11.SelectedIndex == 1)
            {
                array[4] = 0x00;//关
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// Empty; comboBox8 is only read when button11 is clicked.
        /// </summary>
        private void comboBox8_SelectedIndexChanged(object sender, EventArgs e){}//模式

        /// <summary>
        /// Empty; comboBox9 is only read when button12 is clicked.
        /// </summary>
        private void comboBox9_SelectedIndexChanged(object sender, EventArgs e){}//碳带

        /// <summary>
        /// A 19-byte command. Bytes 11 and 12 are a pair chosen by comboBox12's four indexes, and
        /// bytes 13 to 18 are never set, so they are sent as zeros. With no selection, bytes 11 and
        /// 12 are zero too.
        /// </summary>
        private void button17_Click(object sender, EventArgs e)//浓度
        {
            byte[] array = new byte[19];
            array[0] = 31;
            array[1] = 27;
            array[2] = 31;
            array[3] = 110;
            array[4] = 20;
            array[5] = 21;
            array[6] = 22;
            array[7] = 22;
            array[8] = 21;
            array[9] = 20;
            array[10] = 19;

            if (comboBox12.SelectedIndex == 0)
            {
                array[11] = 0xFF;
                array[12] = 0xFF;
            }
            if (comboBox12.SelectedIndex == 1)
            {
                array[11] = 0x05;
                array[12] = 0xDC;
            }
            if (comboBox12.SelectedIndex == 2)
            {
                array[11] = 0x07;
                array[12] = 0xD0;
            }
            if (comboBox12.SelectedIndex == 3)
            {
                array[11] = 0x09;
                array[12] = 0xC4;
            }


            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// comboBox5 index 0 sets bytes 10 and 11 to 0x01 0x05, and index 1 sets both to zero.
        /// Because both bytes start at 0x00, index 1 and no selection send the same 12 bytes.
        /// </summary>
        private void button7_Click(object sender, EventArgs e)//关机走纸 
        {
            byte[] array = new byte[] { 0x1f, 0x1b, 0x1f, 0x7e, 0x15, 0x15, 0x14, 0x14, 0x13, 0x13, 0x00, 0x00 };
            
            if (comboBox5.SelectedIndex == 0)
            {
                array[10] = 0x01;//一张
                array[11] = 0x05;
            }
            if (comboBox5.SelectedIndex == 1)
            {
                array[10] = 0x00;//关
                array[11] = 0x00;

            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        private void comboBox12_SelectedIndexChanged(object sender, EventArgs e){}//浓度

        private void label14_Click(object sender, EventArgs e){}

        /// <summary>
        /// The header differs from button25's, but both handlers put 0x77 in byte 10 for index 0
        /// and 0x78 for index 1. Nothing selected leaves 0x00.
        /// </summary>
        private void button18_Click(object sender, EventArgs e)//中文
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0x7f, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x00 };
            if (comboBox13.SelectedIndex == 0)//开
            {
                array[10] = 0x77;
            }
            if (comboBox13.SelectedIndex == 1)//关
            {
                array[10] = 0x78;
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// Byte 10 is 0x44 for comboBox14 index 0 and 0x22 for index 1. The radioButton23/24
        /// captions below only change labels and send nothing.
        /// </summary>
        private void button19_Click(object sender, EventArgs e)//每行字符
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0x7d, 0x14, 0x14, 0x16, 0x16, 0x17, 0x17, 0x00 };
            if (comboBox14.SelectedIndex == 0)
            {
                array[10] = 0x44;
            }
            if (comboBox14.SelectedIndex == 1)
            {
                array[10] = 0x22;
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        private void comboBox14_SelectedIndexChanged(object sender, EventArgs e){}//每行字符

        /// <summary>
        /// Byte 10 is 0x33 for index 0 and 0x55 for index 1, the same pair of values button26 uses.
        /// </summary>
        private void button21_Click(object sender, EventArgs e)//接缝标签检测
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0x9c, 0x11, 0x12, 0x13, 0x01, 0x02, 0x03, 0x00 };
            if (comboBox16.SelectedIndex == 0)
            {
                array[10] = 0x33;
            }
            if (comboBox16.SelectedIndex == 1)
            {
                array[10] = 0x55;
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        private void comboBox16_SelectedIndexChanged(object sender, EventArgs e){}//接缝标签检测

        private void label17_Click(object sender, EventArgs e){}

        /// <summary>
        /// Has no body, so nothing in this file runs when the form loads.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e){}

        private void comboBox15_SelectedIndexChanged(object sender, EventArgs e){}//打印速度

        /// <summary>
        /// For indexes 0 to 6, byte 10 is comboBox15's index plus one; for example, index 3 sends
        /// 0x04. The ifs test distinct values, so at most one of them assigns. Index -1 leaves
        /// 0x00.
        /// </summary>
        private void button20_Click(object sender, EventArgs e)//打印速度
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0x60, 0x05, 0x06, 0x07, 0x08, 0x09, 0x09, 0x00 };
            if (comboBox15.SelectedIndex == 0)
            {
                array[10] = 0x01;
            }
            if (comboBox15.SelectedIndex == 1)
            {
                array[10] = 0x02;
            }
            if (comboBox15.SelectedIndex == 2)
            {
                array[10] = 0x03;
            }
            if (comboBox15.SelectedIndex == 3)
            {
                array[10] = 0x04;
            }
            if (comboBox15.SelectedIndex == 4)
            {
                array[10] = 0x05;
            }
            if (comboBox15.SelectedIndex == 5)
            {
                array[10] = 0x06;
            }
            if (comboBox15.SelectedIndex == 6)
            {
                array[10] = 0x07;
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e){}

        private void comboBox13_SelectedIndexChanged(object sender, EventArgs e){}//中文

        /// <summary>
        /// A 12-byte command whose last two bytes carry a whole number typed into textBox3. The
        /// number is checked to lie between 1 and 400 before any connection is opened.
        /// </summary>
        private void button24_Click(object sender, EventArgs e)//撕纸偏移
        {
            byte[] array = new byte[12];
            array[0] = 31;
            array[1] = 27;
            array[2] = 31;
            array[3] = 93;
            array[4] = 2;
            array[5] = 3;
            array[6] = 4;
            array[7] = 7;
            array[8] = 8;
            array[9] = 9;

            // 获取用户输入的文本并尝试解析为整数
            string input = textBox3.Text.Trim(); // 去除可能的空白字符
            try
            {
                // int.Parse throws FormatException on empty or non-numeric text and
                // OverflowException outside Int32's range. Each case has its own catch below, and
                // every catch returns before the connect step.
                int value = int.Parse(input);
                if (value < 1 || value > 400)
                {
                    throw new ArgumentOutOfRangeException("输入值必须在 1 到 400 之间。");
                }

                // 将 value 分解为两个 0-255 范围内的字节
                array[10] = (byte)(value & 0xFF); // 低字节
                // Bytes 10 and 11 hold the value low byte first. For 300, 300 & 0xFF = 44 (0x2C)
                // goes to index 10 and 300 >> 8 = 1 goes to index 11. Within the 1 to 400 limit,
                // the high byte is only ever 0 or 1.
                array[11] = (byte)((value >> 8) & 0xFF); // 高字节
            }
            catch (FormatException)
            {
                MessageBox.Show("请输入有效的数字。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return; // 终止操作
            }
            catch (ArgumentOutOfRangeException ex)
            {
                MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return; // 终止操作
            }
            catch (OverflowException)
            {
                MessageBox.Show("输入值过大，请确保在 1 到 400 之间。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return; // 终止操作
            }
            catch (Exception ex)
            {
                // The general Exception catch has to stay after the specific ones. C# rejects a
                // catch clause that comes after a catch for one of its base types.
                MessageBox.Show("发生了一个意外错误：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return; // 终止操作
            }

            // 连接打印机并发送数据
            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        private void textBox3_TextChanged(object sender, EventArgs e){}

        private void label19_Click(object sender, EventArgs e){}

        private void textBox2_TextChanged(object sender, EventArgs e){}

        /// <summary>
        /// A 12-byte command carrying two separate one-byte values from textBox1 and textBox2. Each
        /// is limited to 0 to 255, so the byte casts below never wrap.
        /// </summary>
        private void button22_Click(object sender, EventArgs e)//耗材间距宽度
        {
            byte[] array = new byte[12];
            array[0] = 31;
            array[1] = 27;
            array[2] = 31;
            array[3] = 115;
            array[4] = 2;
            array[5] = 3;
            array[6] = 4;
            array[7] = 7;
            array[8] = 8;
            array[9] = 9;

            // 获取用户输入的文本并尝试解析为整数
            string input1 = textBox1.Text.Trim(); // 输入框1中的值
            string input2 = textBox2.Text.Trim(); // 输入框2中的值

            try
            {
                // 解析两个输入框的值
                int value1 = int.Parse(input1);
                // Both texts are parsed before either one is range-checked. So if textBox2 is
                // non-numeric, the format message appears even when textBox1 holds an out-of-range
                // number.
                int value2 = int.Parse(input2);

                if (value1 < 0 || value1 > 255)
                {
                    throw new ArgumentOutOfRangeException("N1（间距）必须在 0 到 255 之间。");
                }

                if (value2 < 0 || value2 > 255)
                {
                    throw new ArgumentOutOfRangeException("N2（黑标）必须在 0 到 255 之间。");
                }

                // 设置命令的值
                array[10] = (byte)value1; // N1
                array[11] = (byte)value2; // N2
            }
            catch (FormatException)
            {
                MessageBox.Show("请输入有效的数字。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return; // 终止操作
            }
            catch (ArgumentOutOfRangeException ex)
            {
                MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return; // 终止操作
            }
            catch (Exception ex)
            {
                // This handler has no OverflowException catch, so a number too large for Int32
                // ends up here with the unexpected-error message.
                MessageBox.Show("发生了一个意外错误：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return; // 终止操作
            }

            // 连接打印机并发送数据
            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        private void comboBox5_SelectedIndexChanged(object sender, EventArgs e){}//关机走纸

        private void tabPage1_Click(object sender, EventArgs e){}

        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e){}//串口

        private void comboBox10_SelectedIndexChanged(object sender, EventArgs e){}//切刀

        private void comboBox11_SelectedIndexChanged(object sender, EventArgs e){}//剥离

        private void comboBox6_SelectedIndexChanged(object sender, EventArgs e){}//读卡器

        /// <summary>
        /// comboBox18 index 0 gives 0x55 and index 1 gives 0x33, the reverse order of button21's
        /// pair. With no selection, 0x00 is sent.
        /// </summary>
        private void button23_Click(object sender, EventArgs e)//标签开始单位
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0xb3, 0x10, 0x11, 0x12, 0x15, 0x16, 0x17, 0x00 };
            if (comboBox18.SelectedIndex == 0)
            {
                array[10] = 0x55;//0.1mm
            }
            if (comboBox18.SelectedIndex == 1)//0.125mm
            {
                array[10] = 0x33;
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        private void comboBox18_SelectedIndexChanged(object sender, EventArgs e){}//标签开始单位

        private void comboBox19_SelectedIndexChanged(object sender, EventArgs e){}//下载开始单位

        /// <summary>
        /// Same 0x77 and 0x78 choice as button18, but after a different header; 0x00 goes out when
        /// nothing is selected.
        /// </summary>
        private void button25_Click(object sender, EventArgs e)//下载汉字
        {
            byte[] array = new byte[11] { 0x1f, 0x1b, 0x1f, 0x7b, 0x13, 0x14, 0x15, 0x15, 0x14, 0x13, 0x00 };
            if (comboBox19.SelectedIndex == 0)//开
            {
                array[10] = 0x77;
            }
            if (comboBox19.SelectedIndex == 1)//关
            {
                array[10] = 0x78;
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// An 8-byte command where only byte 7 varies: 0x33 for comboBox20 index 0, 0x55 for index
        /// 1, otherwise 0x00.
        /// </summary>
        private void button26_Click(object sender, EventArgs e)//字段提取方式
        {
            byte[] array = new byte[8] { 0x1f, 0x1b, 0x1f, 0x41, 0x04, 0x06, 0x07, 0x00 };
            if (comboBox20.SelectedIndex == 0)
            {
                array[7] = 0x33;
            }
            if (comboBox20.SelectedIndex == 1)
            {
                array[7] = 0x55;
            }

            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        private void comboBox20_SelectedIndexChanged(object sender, EventArgs e){}//字段提取方式

        /// <summary>
        /// Opens the Windows Devices and Printers page through control.exe and its canonical name
        /// argument. If the launch fails, the error is shown and nothing else happens.
        /// </summary>
        private void button27_Click(object sender, EventArgs e)
        {
            try
            {
                // 打开“设备和打印机”窗体
                System.Diagnostics.Process.Start("control.exe", "/name Microsoft.DevicesAndPrinters");
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法打开设备和打印机: " + ex.Message);
            }
        }

        private void textBox4_TextChanged(object sender, EventArgs e){}
        
        /// <summary>
        /// A 14-byte command built from three inputs. Byte 10 is the direction index, byte 11 the
        /// offset, byte 12 a fixed zero, and byte 13 the blank amount.
        /// </summary>
        private void button28_Click(object sender, EventArgs e)//撕纸位置偏移
        {
            byte[] array = new byte[14];
            array[0] = 31;
            array[1] = 27;
            array[2] = 31;
            array[3] = 94;
            array[4] = 2;
            array[5] = 3;
            array[6] = 4;
            array[7] = 7;
            array[8] = 8;
            array[9] = 9;

            // 获取用户输入的文本并尝试解析为整数
            try
            {
                // 解析 N1 的值
                int value1 = comboBox21.SelectedIndex;
                // SelectedIndex is -1 when nothing is chosen, and this check rejects it. Only
                // index 0 or 1 is kept, stored as the raw byte value.
                if (value1 < 0 || value1 > 1)
                {
                    throw new ArgumentOutOfRangeException("N1 的值无效，请选择前进或后退。");
                }
                array[10] = (byte)value1;

                // 解析 偏移值 的值
                int value2 = int.Parse(textBox4.Text.Trim());
                // textBox4 is parsed only after the direction check passes, and textBox5 only
                // after textBox4's value is accepted. So the first bad input is the one the user
                // sees.
                if (value2 < 0 || value2 > 255)
                {
                    throw new ArgumentOutOfRangeException("偏移值 的值必须在 0 到 255 之间。");
                }
                array[11] = (byte)value2;

                // Byte 12 is always zero here, because the offset is limited to 0 to 255 and fits
                // in byte 11 alone.
                array[12] = 0x00;

                // 解析 留空值 的值
                int value3 = int.Parse(textBox5.Text.Trim());
                // The blank amount has a narrower range than a byte allows: values from 101 to 255
                // are rejected as well.
                if (value3 < 0 || value3 > 100)
                {
                    throw new ArgumentOutOfRangeException("留空值 的值必须在 0 到 100 之间。");
                }
                array[13] = (byte)value3;
            }
            catch (FormatException)
            {
                MessageBox.Show("请输入有效的数字。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            catch (Exception ex)
            {
                // No OverflowException catch exists here either, so an oversized number in
                // textBox4 or textBox5 gets the unexpected-error message.
                MessageBox.Show("发生了一个意外错误：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // 连接打印机并发送数据
            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// Hands the address in url to Process.Start. Any failure to launch is caught and shown in
        /// an error box instead of escaping the click handler.
        /// </summary>
        private void button29_Click(object sender, EventArgs e)
        {
            string url = "https://www.printer-vendor.example";

            try
            {
                // 尝试使用默认浏览器打开链接
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                // 如果发生错误，显示错误消息
                MessageBox.Show("无法打开网页: " + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Scales by a fixed 96 pixels per inch (25.4 mm per inch) and truncates toward zero. 57 mm
        /// becomes 215.43 and then 215; 79 mm becomes 298.58 and then 298. The actual screen DPI is
        /// never consulted.
        /// </summary>
        private int ConvertMillimetersToPixels(float millimeters)
        {
            // 假设 DPI 为 96
            return (int)((millimeters / 25.4f) * 96);
        }

        /// <summary>
        /// Sets richTextBox1 to 215 pixels wide when radioButton1 becomes checked. The Checked test
        /// skips the second CheckedChanged event raised when the button is unchecked.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton1.Checked)
            {
                richTextBox1.Width = ConvertMillimetersToPixels(57);
            }
        }

        /// <summary>
        /// The same pattern as radioButton1 with 79 mm, so richTextBox1 becomes 298 pixels wide.
        /// </summary>
        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton4.Checked)
            {
                richTextBox1.Width = ConvertMillimetersToPixels(79);
            }
        }

        private void button31_Click(object sender, EventArgs e)//清除打印框
        {
            richTextBox1.Clear();
        }

        private void richTextBox1_TextChanged(object sender, EventArgs e) { }

        /// <summary>
        /// Prints richTextBox1's text as raw encoded bytes, sent as many times as the copy count in
        /// textBox10 says. An empty box stops the handler before any encoding or connection.
        /// </summary>
        private void button30_Click(object sender, EventArgs e)
        {
            // 获取 RichTextBox 的文本
            string textToPrint = richTextBox1.Text;
            if (string.IsNullOrEmpty(textToPrint))
            {
                MessageBox.Show("没有内容可打印！");
                return;
            }
            // GB2312 encodes ASCII as one byte and Chinese characters as two, so textData.Length
            // can be greater than the number of characters.
            byte[] textData = System.Text.Encoding.GetEncoding("GB2312").GetBytes(textToPrint);

            // 定义切纸命令的字节数组
            byte[] cutCommand = new byte[] { 0x1D, 0x56, 0x42, 0x00 };

            byte[] finalData;

            // With radioButton1 the text is sent alone; with radioButton4 the four bytes of
            // cutCommand are appended. If neither is checked, the handler stops with a message
            // before the copy count is read.
            if (radioButton1.Checked)
            {
                finalData = textData;
            }
            else if (radioButton4.Checked)
            {
                // 合并文本数据和切纸命令
                finalData = new byte[textData.Length + cutCommand.Length];
                // The text goes in at offset 0 and the cut bytes right after it, at
                // textData.Length. For 10 text bytes, finalData is 14 bytes long, with the cut
                // command at indexes 10 to 13.
                Buffer.BlockCopy(textData, 0, finalData, 0, textData.Length);
                Buffer.BlockCopy(cutCommand, 0, finalData, textData.Length, cutCommand.Length);
            }
            else
            {
                MessageBox.Show("58MM或80MM打印机！");
                return;
            }

            // 获取打印份数
            if (!int.TryParse(textBox10.Text, out int numberOfCopies) || numberOfCopies <= 0)
            {
                // The copy count must parse as an integer and be at least 1. Text such as "0",
                // "-2" or "abc" stops the handler here.
                MessageBox.Show("请输入有效的打印份数！");
                return;
            }

            // 连接打印机并发送数据
            try
            {
                if (Connect_Printer() == true)
                {
                    // All copies go over one connection. For 3 copies on the radioButton4 path,
                    // three text-plus-cut blocks are sent back to back.
                    for (int i = 0; i < numberOfCopies; i++)
                    {
                        SendData_Printer(finalData);
                        
                    }
                    Close_Printer();
                }
            }
            catch (Exception ex)
            {
                // Reached when any call in the try throws, so the connection gets closed on the
                // error path as well before the message is shown.
                Close_Printer();
                MessageBox.Show("打印时发生错误: " + ex.Message);
            }
        }

        private void groupBox8_Enter(object sender, EventArgs e){}

        private void groupBox3_Enter(object sender, EventArgs e){}

        private void label30_Click(object sender, EventArgs e){}

        private void groupBox10_Enter(object sender, EventArgs e){}

        private void comboBox22_SelectedIndexChanged(object sender, EventArgs e){}

        private void splitContainer1_Panel1_Paint(object sender, PaintEventArgs e){}

        /// <summary>
        /// Builds a TSPL label job as one text string. It holds setup lines (SIZE, gap, SPEED,
        /// DENSITY, SET options, DIRECTION), then CLS, two frames, a fixed pattern of bars and
        /// PRINT. The whole string is sent in a single call.
        /// </summary>
        private void button32_Click(object sender, EventArgs e)//TSPL_2色带模式
        {
            // 获取标签的宽度和高度，以及打印次数
            if (!int.TryParse(textBox7.Text, out int labelWidthMM) || !int.TryParse(textBox8.Text, out int labelHeightMM) || !int.TryParse(textBox9.Text, out int printCount))
            {
                // The || operator short-circuits, so parsing stops at the first text box that
                // fails, and every failure shows the same message.
                MessageBox.Show("请确保输入有效的宽度、高度和打印次数。");
                return;
            }

            // 获取分辨率选项（8点/mm 或 12点/mm）
            int dotsPerMM = radioButton13.Checked ? 8 : 
                (radioButton14.Checked ? 12 : 0);
            // dotsPerMM stays 0 only when neither radioButton13 nor radioButton14 is checked.
            if (dotsPerMM == 0)
            {
                MessageBox.Show("请选择有效的分辨率选项。");
                return;
            }

            // 创建标签大小
            int labelWidth = labelWidthMM * dotsPerMM;
            // Frame sizes are in dots, while the SIZE line uses the millimetre values. For
            // example, 50 mm is 400 dots at 8 dots/mm and 600 dots at 12 dots/mm.
            int labelHeight = labelHeightMM * dotsPerMM;

            // 创建标签间距大小
            string gapOption = radioButton7.Checked ? "GAP 0 mm,0 mm" :
                   radioButton8.Checked ? "GAP 2 mm,0 mm" :
                   "BLINE 3 mm,0 mm";

            // 创建打印速度TSPL_2
            int printSpeed;
            // comboBox22's item text must parse as an integer. No selection or non-numeric text
            // falls back to SPEED 4.
            if (comboBox22.SelectedItem != null && int.TryParse(comboBox22.SelectedItem.ToString(), out int speed))
            {
                printSpeed = speed;
            }
            else
            {
                printSpeed = 4; // 默认值
            }

            // 创建打印浓度
            int printDensity;
            // Same fallback for comboBox23, giving DENSITY 8.
            if (comboBox23.SelectedItem != null && int.TryParse(comboBox23.SelectedItem.ToString(), out int density))
            {
                printDensity = density;
            }
            else
            {
                printDensity = 8; // 默认值
            }

            // 创建碳带
            string ribbonOption = radioButton5.Checked ? "OFF" : "ON";

            // 创建剥离
            string peelOption = radioButton12.Checked ? "ON" : "OFF";

            // 创建撕纸
            string tearOption = radioButton10.Checked ? "ON" : "OFF";

            // 创建切刀
            string cutterOption = radioButton11.Checked ? "1" : "OFF";

            // 创建打印方向
            int printDirection = comboBox24.SelectedItem != null && comboBox24.SelectedItem.ToString() == "正向" ? 0 : 1;

            // 构建TSPL_2打印命令
            System.Text.StringBuilder tsplCommand = new System.Text.StringBuilder();

            // 添加标签大小和间距命令
            tsplCommand.AppendLine($"SIZE {labelWidthMM} mm,{labelHeightMM} mm");
            // gapOption is already a full TSPL line. radioButton7 gives GAP 0 mm,0 mm,
            // radioButton8 gives GAP 2 mm,0 mm, and anything else gives a BLINE line for
            // black-mark media.
            tsplCommand.AppendLine($"{gapOption}");

            // 添加打印速度命令
            tsplCommand.AppendLine($"SPEED {printSpeed}");
            tsplCommand.AppendLine($"DENSITY {printDensity}");
            // The ribbon is OFF only when radioButton5 is checked. Peel and tear are ON only with
            // radioButton12 and radioButton10 checked. The cutter gets 1 from radioButton11,
            // otherwise OFF.
            tsplCommand.AppendLine("SET RIBBON " + ribbonOption);
            tsplCommand.AppendLine("SET PEEL " + peelOption);
            tsplCommand.AppendLine("SET TEAR " + tearOption);
            tsplCommand.AppendLine("SET CUTTER " + cutterOption);
            // DIRECTION is 0 only when comboBox24's selected text is exactly 正向. No selection, or
            // any other text, gives 1.
            tsplCommand.AppendLine($"DIRECTION {printDirection}");

            // 添加画框命令
            tsplCommand.AppendLine("CLS");
            // CLS comes before the drawing commands because it clears the image buffer. BOX takes
            // start x,y, end x,y and line thickness, so this outer frame covers the whole label in
            // dots.
            tsplCommand.AppendLine($"BOX 0,0,{labelWidth},{labelHeight},3");
            // The inner frame is inset 8 dots at the top left but 10 at the bottom right. For a
            // label of 400 by 240 dots, it runs from 8,8 to 390,230.
            tsplCommand.AppendLine($"BOX 8,8,{labelWidth - 10},{labelHeight - 10},3");

            // 添加线条命令
            tsplCommand.AppendLine("BAR 20,41,82,10");
            // BAR takes x, y, width and height in dots. These positions are constants and stay
            // where they are whatever label size or resolution is chosen.
            tsplCommand.AppendLine("BAR 56,41,10,121");
            tsplCommand.AppendLine("BAR 122,41,71,10");
            tsplCommand.AppendLine("BAR 122,96,61,11");
            tsplCommand.AppendLine("BAR 122,152,71,10");
            tsplCommand.AppendLine("BAR 122,41,10,121");
            tsplCommand.AppendLine("BAR 213,41,71,10");
            tsplCommand.AppendLine("BAR 213,96,71,11");
            tsplCommand.AppendLine("BAR 213,152,71,10");
            tsplCommand.AppendLine("BAR 213,41,10,66");
            tsplCommand.AppendLine("BAR 274,96,10,66");
            tsplCommand.AppendLine("BAR 305,41,81,10");
            tsplCommand.AppendLine("BAR 340,41,10,121");

            // 添加打印命令
            tsplCommand.AppendLine($"PRINT {printCount},1");

            // 获取命令字符串
            string tsplString = tsplCommand.ToString();

            // 连接打印机并发送数据
            try
            {
                // The job ends with PRINT printCount,1, meaning printCount label sets of one copy
                // each. The string is passed to SendData_Printer as text, not as a byte array.
                if (Connect_Printer() == true)
                {
                    SendData_Printer(tsplString);
                    Close_Printer();
                }
            }
            catch (Exception ex)
            {
                Close_Printer();
                MessageBox.Show("打印时发生错误: " + ex.Message);
            }
        }

        private void radioButton5_CheckedChanged(object sender, EventArgs e){}

        private void groupBox16_Enter(object sender, EventArgs e){}

        private void radioButton8_CheckedChanged(object sender, EventArgs e){}

        private void label15_Click(object sender, EventArgs e){}

        /// <summary>
        /// Rotates scrollText one character to the left on each tick and shows the result in
        /// label15; "ABCD" with offset 1 shows "BCDA". offset runs from 0 to scrollText.Length. At
        /// Length, Substring(Length) is empty, so the text appears unrotated, and offset 0 on the
        /// next tick shows it that way again.
        /// </summary>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            offset++;
            // Resetting once offset passes Length keeps both Substring calls within their valid
            // range.
            if (offset > scrollText.Length)
            {
                offset = 0;
            }

            // 更新 label 文本
            label15.Text = scrollText.Substring(offset) + scrollText.Substring(0, offset);
        }

        private void radioButton3_CheckedChanged(object sender, EventArgs e){}

        private void groupBox11_Enter(object sender, EventArgs e){}

        private void textBox10_TextChanged(object sender, EventArgs e){}

        /// <summary>
        /// Sends the same 11 bytes as button20 does with comboBox15 index 6. Close_Printer runs
        /// right after the send, and no reply is read.
        /// </summary>
        private void button33_Click(object sender, EventArgs e)//模式回读
        {
            byte[] array = new byte[] { 0x1F, 0x1B, 0x1F, 0x60, 0x05, 0x06, 0x07, 0x08, 0x09, 0x09, 0x07 };
            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        /// <summary>
        /// Chooses one of two 12-byte commands by comboBox25's trimmed text. Both end in a repeated
        /// byte: 0x76 0x76 for 开启 and 0x40 0x40 for 关闭. No selection or any other text returns
        /// before connecting, writing only to Console.
        /// </summary>
        private void button34_Click(object sender, EventArgs e)//检测开关令检测
        {
            // Every path that reaches the send assigns array, so C#'s definite-assignment rule
            // accepts it with no initializer.
            byte[] array;

            // 先检查当前选择的项目
            if (comboBox25.SelectedItem != null)
            {
                string selectedItem = comboBox25.SelectedItem.ToString().Trim();
                Console.WriteLine("当前选择: " + selectedItem); // 调试信息

                if (selectedItem == "开启")
                {
                    array = new byte[] { 0x1F, 0x1B, 0x1F, 0x73, 0x02, 0x03, 0x04, 0x07, 0x08, 0x09, 0x76, 0x76 };
                    Console.WriteLine("发送开启命令."); // 调试信息
                }
                else if (selectedItem == "关闭")
                {
                    array = new byte[] { 0x1F, 0x1B, 0x1F, 0x73, 0x02, 0x03, 0x04, 0x07, 0x08, 0x09, 0x40, 0x40 };
                    Console.WriteLine("发送关闭命令."); // 调试信息
                }
                else
                {
                    Console.WriteLine("未知选择。"); // 调试信息
                    return; // 如果没有选择有效的选项，直接退出
                }
            }
            else
            {
                Console.WriteLine("ComboBox 没有选择项!"); // 调试信息
                return; // 如果没有选择项，直接退出
            }

            // 连接打印机并发送数据
            if (Connect_Printer() == true)
            {
                SendData_Printer(array);
                Close_Printer();
            }
        }

        private void groupBox19_Enter(object sender, EventArgs e){}

        private void pictureBox1_Click(object sender, EventArgs e){}

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e){}

        private void cbb_USBList_SelectedIndexChanged(object sender, EventArgs e){}

        private void ipAddressControl1_Click(object sender, EventArgs e){}

        private void radioButton2_CheckedChanged(object sender, EventArgs e){}

        private void label54_Click(object sender, EventArgs e){}

        private void label66_Click(object sender, EventArgs e){}

        /// <summary>
        /// Only changes label66's caption; these radio handlers send nothing to the printer.
        /// CheckedChanged fires for both buttons in a pair, so the Checked test lets only the newly
        /// chosen one write.
        /// </summary>
        private void radioButton16_CheckedChanged(object sender, EventArgs e)//切刀
        {
            if (radioButton16.Checked)
            {
                label66.Text = "切刀\n（开）";
            }
        }

        private void radioButton15_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton15.Checked)
            {
                label66.Text = "切刀\n（关）";
            }
        }

        /// <summary>
        /// label67 shows 开 for radioButton18 and 关 for radioButton17.
        /// </summary>
        private void radioButton18_CheckedChanged(object sender, EventArgs e)//蜂鸣器
        {
            if (radioButton18.Checked)
            {
                label67.Text = "蜂鸣器\n（开）";
            }
        }

        private void radioButton17_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton17.Checked)
            {
                label67.Text = "蜂鸣器\n（关）";
            }
        }

        /// <summary>
        /// label81 switches between 标准 and 加浓. These captions have no line breaks, unlike the
        /// others.
        /// </summary>
        private void radioButton19_CheckedChanged(object sender, EventArgs e)//浓度
        {
            if (radioButton19.Checked)
            {
                label81.Text = "（标准）";
            }
        }

        private void radioButton20_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton20.Checked)
            {
                label81.Text = "（加浓）";
            }
        }

        private void radioButton21_CheckedChanged(object sender, EventArgs e)//中文
        {
            if (radioButton21.Checked)
            {
                label69.Text = "中文\n（开）";
            }
        }

        private void radioButton22_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton22.Checked)
            {
                label69.Text = "中文\n（关）";
            }
        }

        /// <summary>
        /// radioButton23 shows 48 characters per line and radioButton24 shows 42.
        /// </summary>
        private void radioButton23_CheckedChanged(object sender, EventArgs e)//单行字符
        {
            if (radioButton23.Checked)
            {
                label70.Text = "每行\n字符\n（48）";
            }
        }

        private void radioButton24_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton24.Checked)
            {
                label70.Text = "每行\n字符\n（42）";
            }
        }

        /// <summary>
        /// Here the order is reversed: radioButton25 shows 关 and radioButton26 shows 开.
        /// </summary>
        private void radioButton25_CheckedChanged(object sender, EventArgs e)//撕纸蜂鸣
        {
            if (radioButton25.Checked)
            {
                label71.Text = "撕纸\n蜂鸣\n（关）";
            }
        }

        private void radioButton26_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton26.Checked)
            {
                label71.Text = "撕纸\n蜂鸣\n（开）";
            }
        }
        private void radioButton30_CheckedChanged(object sender, EventArgs e){}

        private void radioButton27_CheckedChanged(object sender, EventArgs e){}

        private void radioButton28_CheckedChanged(object sender, EventArgs e){}

        private void radioButton29_CheckedChanged(object sender, EventArgs e){}

        private void label72_Click(object sender, EventArgs e){}

        // 事件处理方法，当用户更改单选按钮时调用
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The sender is ignored. Whichever button raised the event, UpdateBaudRate rebuilds
            // its key from the current state of all four radio buttons.
            UpdateBaudRate();
        }

        private void RadioButton_CheckedChanged2(object sender, EventArgs e)
        {
            // Same idea for the second group: UpdateBaudRate2 reads its four radio buttons fresh
            // each time.
            UpdateBaudRate2();
        }

        // 更新波特率显示的方法
        private void UpdateBaudRate()
        {
            // 根据当前选择生成键
            string key = (radioButton27.Checked ? "27" : "28") + "-" + (radioButton29.Checked ? "29" : "30");

            // 从字典中获取对应的值，并显示到目标控件
            if (_baudRateMap.TryGetValue(key, out string baudRate))
            {
                // The key pairs radioButton27 against 28 and radioButton29 against 30. 27 and 29
                // both checked give "27-29"; otherwise the 28 or 30 half is used even when that
                // button isn't checked, so the key is always one of four strings. A key missing
                // from _baudRateMap shows 未定义.
                label72.Text = baudRate;
            }
            else
            {
                label72.Text = "未定义"; // 默认值
            }
        }

        /// <summary>
        /// Same scheme with radioButton38 or 39 and radioButton34 or 35, looked up in _baudRateMap2
        /// and shown in label79. For example, 39 and 34 checked give "39-34".
        /// </summary>
        private void UpdateBaudRate2()
        {
            // 根据当前选择生成键
            string key = (radioButton38.Checked ? "38" : "39") + "-" + (radioButton34.Checked ? "34" : "35");

            // 从字典中获取对应的值，并显示到目标控件
            if (_baudRateMap2.TryGetValue(key, out string baudRate))
            {
                label79.Text = baudRate;
            }
            else
            {
                label79.Text = "未定义"; // 默认值
            }
        }

        private void groupBox29_Enter(object sender, EventArgs e){}

        /// <summary>
        /// A second buzzer caption, label65, separate from label67 above.
        /// </summary>
        private void radioButton32_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton32.Checked)
            {
                label65.Text = "蜂鸣器\n（开）";
            }
        }

        private void radioButton33_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton33.Checked)
            {
                label65.Text = "蜂鸣器\n（关）";
            }
        }

        /// <summary>
        /// radioButton36 shows 关 and radioButton37 shows 开 for label73.
        /// </summary>
        private void radioButton36_CheckedChanged(object sender, EventArgs e)//切刀剥离
        {
            if (radioButton36.Checked)
            {
                label73.Text = "切刀\n剥离\n（关）";
            }
        }

        private void radioButton37_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton37.Checked)
            {
                label73.Text = "切刀\n剥离\n（开）";
            }
        }

        /// <summary>
        /// label74 shows 开 for radioButton40 and 关 for radioButton41.
        /// </summary>
        private void radioButton40_CheckedChanged(object sender, EventArgs e)//碳带检测
        {
            if (radioButton40.Checked)
            {
                label74.Text = "碳带\n检测\n（开）";
            }
        }

        private void radioButton41_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton41.Checked)
            {
                label74.Text = "碳带\n检测\n（关）";
            }
        }

        /// <summary>
        /// label80 switches between 标准 and 加强.
        /// </summary>
        private void radioButton44_CheckedChanged(object sender, EventArgs e)//剥离increase
        {
            if (radioButton44.Checked)
            {
                label80.Text = "（标准）";
            }
        }

        private void radioButton45_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton45.Checked)
            {
                label80.Text = "（加强）";
            }
        }

        /// <summary>
        /// label76 shows 开 for radioButton46 and 关 for radioButton47.
        /// </summary>
        private void radioButton46_CheckedChanged(object sender, EventArgs e)//开机
        {
            if (radioButton46.Checked)
            {
                label76.Text = "开机\n走纸\n（开）";
            }
        }

        private void radioButton47_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton47.Checked)
            {
                label76.Text = "开机\n走纸\n（关）";
            }
        }

        /// <summary>
        /// radioButton42 shows 关 and radioButton43 shows 开 on label77, the reverse of the
        /// radioButton46/47 pair above.
        /// </summary>
        private void radioButton42_CheckedChanged(object sender, EventArgs e)//面单模式
        {
            if (radioButton42.Checked)
            {
                label77.Text = "面单\n模式\n（关）";
            }
        }

        private void radioButton43_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton43.Checked)
            {
                label77.Text = "面单\n模式\n（开）";
            }
        }
    }
}
