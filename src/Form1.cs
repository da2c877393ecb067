/*
 * Sends printer configuration and action commands, each a fixed byte array, to a printer over TCP
 * or USB, with the link chosen by two radio buttons. Every command button follows the same order:
 * Connect_Printer opens the chosen link, SendData_Printer writes the bytes, and Close_Printer
 * releases the link, so nothing stays open between clicks. The network path connects
 * asynchronously and waits on an event that its callback signals. The USB path depends on
 * reFindUSB keeping the USB drop-down in the same order as the device list it came from. The
 * constructor fills the lists, sets the default selections, starts a scrolling-text timer and
 * wires the extra event handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using libUsbContorl;
using System.Text.RegularExpressions;

namespace PTtestDemo
{
    public partial class Form1 : Form, IForm1
    {
        /// <summary>
        /// Shared by IPConnect, its callback, SendData_Printer and Close_Printer; each IPConnect
        /// call replaces it with a new socket.
        /// </summary>
        public Socket m_socket;
        /// <summary>
        /// Created fresh for each IPConnect call and set by CallbackMethod when the connect attempt
        /// ends, whether it succeeds or fails.
        /// </summary>
        private ManualResetEvent timeoutObject;
        /// <summary>
        /// Written by CallbackMethod on the thread that finishes the connect, and read by IPConnect
        /// only after the wait returns.
        /// </summary>
        private bool isConn;
        /// <summary>
        /// Lookup from hyphen-joined key pairs to rate strings. The numbers in its keys (27–30) are
        /// the radio buttons wired to RadioButton_CheckedChanged at the end of the constructor.
        /// </summary>
        private readonly Dictionary<string, string> _baudRateMap;
        /// <summary>
        /// Second lookup of the same kind. Its key numbers (34, 35, 38, 39) are the radio buttons
        /// wired to RadioButton_CheckedChanged2.
        /// </summary>
        private readonly Dictionary<string, string> _baudRateMap2;
        private int offset;
        private IContainer components;
        private SerialPort serialPort1;
        private GroupBox groupBox3;
        private RadioButton radioButton3;
        private RadioButton radioButton2;
        private IPAddressControlLib.IPAddressControl ipAddressControl1;
        private ComboBox cbb_USBList;
        private Label label3;
        private Button button_searchusb;
        private ToolTip toolTip1;
        private OpenFileDialog openFileDialog1;
        private Label label21;
        private Button button43;
        private ComboBox comboBox17;
        private Button button9;
        private Button button1;
        private Label label1;
        private Button button2;
        private ComboBox comboBox2;
        private Label label2;
        private Button button3;
        private Label label4;
        private ComboBox comboBox3;
        private Button button4;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private ComboBox comboBox4;
        private Label label5;
        private Button button6;
        private Label label8;
        private GroupBox groupBox1;
        private ComboBox comboBox6;
        private Button button8;
        private Button button10;
        private ComboBox comboBox7;
        private Label label6;
        private ComboBox comboBox1;
        private Button button11;
        private ComboBox comboBox8;
        private Label label9;
        private Button button12;
        private ComboBox comboBox9;
        private Label label10;
        private Button button13;
        private Button button14;
        private GroupBox groupBox2;
        private Label label13;
        private ComboBox comboBox11;
        private Button button16;
        private Button button15;
        private ComboBox comboBox10;
        private Label label12;
        private GroupBox groupBox4;
        private Button button17;
        private ComboBox comboBox12;
        private Label label11;
        private GroupBox groupBox5;
        private Label label15;
        private GroupBox groupBox7;
        private Button button24;
        private TextBox textBox3;
        private Label label22;
        private TextBox textBox2;
        private Label label20;
        private TextBox textBox1;
        private Label label19;
        private Button button22;
        private Label label23;
        private Button button23;
        private ComboBox comboBox18;
        private GroupBox groupBox6;
        private ComboBox comboBox19;
        private Button button25;
        private Label label24;
        private Button button26;
        private ComboBox comboBox20;
        private Label label25;
        private Label label26;
        private Button button28;
        private TextBox textBox4;
        private ComboBox comboBox21;
        private TextBox textBox5;
        private Label label28;
        private Label label27;
        private Label label29;
        private GroupBox groupBox8;
        private RadioButton radioButton1;
        private RichTextBox richTextBox1;
        private RadioButton radioButton4;
        private GroupBox groupBox9;
        private Button button30;
        private TextBox textBox6;
        private Label label30;
        private Button button31;
        private GroupBox groupBox10;
        private ComboBox comboBox24;
        private ComboBox comboBox23;
        private ComboBox comboBox22;
        private Label label42;
        private Label label43;
        private TextBox textBox8;
        private Label label41;
        private Label label40;
        private TextBox textBox7;
        private RadioButton radioButton14;
        private RadioButton radioButton13;
        private RadioButton radioButton12;
        private RadioButton radioButton11;
        private RadioButton radioButton10;
        private RadioButton radioButton9;
        private RadioButton radioButton8;
        private RadioButton radioButton7;
        private RadioButton radioButton6;
        private RadioButton radioButton5;
        private Label label39;
        private Label label38;
        private Label label37;
        private Label label36;
        private Label label35;
        private Label label34;
        private Label label33;
        private Label label32;
        private Label label31;
        private Button button32;
        private Button button5;
        private GroupBox groupBox11;
        private GroupBox groupBox12;
        private GroupBox groupBox13;
        private TextBox textBox9;
        private GroupBox groupBox15;
        private GroupBox groupBox16;
        private Label label44;
        private TextBox textBox10;
        private Button button33;
        private GroupBox groupBox14;
        private TabPage tabPage3;
        private GroupBox groupBox18;
        private GroupBox groupBox17;
        private GroupBox groupBox19;
        private Button button35;
        private RadioButton radioButton16;
        private RadioButton radioButton15;
        private Label label46;
        private GroupBox groupBox27;
        private GroupBox groupBox26;
        private Label label53;
        private RadioButton radioButton29;
        private RadioButton radioButton30;
        private GroupBox groupBox20;
        private Label label47;
        private RadioButton radioButton18;
        private GroupBox groupBox25;
        private Label label52;
        private RadioButton radioButton27;
        private RadioButton radioButton28;
        private GroupBox groupBox21;
        private Label label48;
        private RadioButton radioButton19;
        private RadioButton radioButton20;
        private GroupBox groupBox24;
        private Label label51;
        private RadioButton radioButton25;
        private RadioButton radioButton26;
        private GroupBox groupBox22;
        private Label label49;
        private RadioButton radioButton21;
        private RadioButton radioButton22;
        private GroupBox groupBox23;
        private Label label50;
        private RadioButton radioButton23;
        private RadioButton radioButton24;
        private Label label55;
        private Label label56;
        private GroupBox groupBox28;
        private GroupBox groupBox29;
        private Label label57;
        private RadioButton radioButton32;
        private RadioButton radioButton33;
        private GroupBox groupBox30;
        private Label label58;
        private RadioButton radioButton34;
        private RadioButton radioButton35;
        private GroupBox groupBox31;
        private Label label59;
        private RadioButton radioButton36;
        private RadioButton radioButton37;
        private GroupBox groupBox32;
        private Label label60;
        private RadioButton radioButton38;
        private RadioButton radioButton39;
        private GroupBox groupBox33;
        private Label label61;
        private RadioButton radioButton40;
        private RadioButton radioButton41;
        private GroupBox groupBox34;
        private Label label62;
        private RadioButton radioButton42;
        private RadioButton radioButton43;
        private GroupBox groupBox35;
        private Label label63;
        private RadioButton radioButton44;
        private RadioButton radioButton45;
        private GroupBox groupBox36;
        private Label label64;
        private RadioButton radioButton46;
        private RadioButton radioButton47;
        private Label label72;
        private Label label71;
        private Label label70;
        private Label label69;
        private Label label68;
        private Label label67;
        private Label label66;
        private RadioButton radioButton17;
        private Label label54;
        private Button button36;
        private Label label65;
        private Label label79;
        private Label label78;
        private Label label77;
        private Label label76;
        private Label label75;
        private Label label74;
        private Label label73;
        private Label label80;
        private Label label81;
        private System.Windows.Forms.Timer timer1;
        private Button button37;
        private Button button38;
        private Button button40;
        private ComboBox comboBox27;
        private ComboBox comboBox28;
        private Label label83;
        private Button button41;
        private PrintDocument printDocument1;
        private Button button42;
        private Button button29;
        private Button button27;
        private Label label84;
        private Button button44;
        private ComboBox comboBox29;
        private Panel panel1;
        private Button button45;
        private GroupBox groupBox37;
        private GroupBox groupBox38;
        private GroupBox groupBox39;
        private Label label7;
        private Button button39;
        private Button button7;
        private ComboBox comboBox26;
        private ComboBox comboBox5;
        private Label label82;
        private Label label14;
        private ComboBox comboBox25;
        private Button button18;
        private Label label45;
        private ComboBox comboBox13;
        private Button button34;
        private Label label16;
        private Label label17;
        private Label label18;
        private ComboBox comboBox14;
        private Button button21;
        private ComboBox comboBox15;
        private Button button20;
        private ComboBox comboBox16;
        private Button button19;
        private Panel panel2;
        private GroupBox groupBox40;
        private Button button46;
        private Label label85;
        private ComboBox comboBox30;
        private Button button47;
        private Label label86;
        private ComboBox comboBox31;
        private Button button48;
        private Button button49;
        private ComboBox comboBox32;
        private Label label88;
        private ComboBox comboBox33;
        private Button button50;
        private Label label87;
        private Label label89;
        private Button button51;
        private ComboBox comboBox34;
        private ComboBox comboBox35;
        private Button button52;
        private Label label90;
        private TabPage tabPage4;
        private GroupBox groupBox41;
        private Button button53;
        private ComboBox comboBox36;
        private Label label92;
        private TextBox textBox12;
        private Label label91;
        private ComboBox comboBox37;
        private Button button55;
        /// <summary>
        /// Holds the USB device list from the last FindUSBPrinter call; LinkUSB takes an index into
        /// that same list.
        /// </summary>
        UsbOperation NewUsb = new UsbOperation();

        byte[] receiveData = new byte[0];

        /// <summary>
        /// Starting text of label15, which the 300 ms timer set up in the constructor works on.
        /// </summary>
        string scrollText = "          设置前/后均需要重启打印机          ";
        //打印机驱动相关变量
        private int currentDriverIndex = -1;

        /// <summary>
        /// Sets up the whole form. reFindUSB must run before the radio-button defaults, because it
        /// decides whether the USB option is enabled at all.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            // Fills comboBox27 before any handler reads it.
            this.LoadPrintersWithDefaultSelected();
            this.button40.Click += new System.EventHandler(this.button40_Click);
            this.button4.Click += new System.EventHandler(this.button4_Click);           
            // Scans USB printers so cbb_USBList and the enabled state of radioButton3 are ready
            // before the link choice below.
            reFindUSB();

            // Default choices for each drop-down. Each index must be within that combo's designer
            // item list, or the setter throws ArgumentOutOfRangeException.
            comboBox1.SelectedIndex = 1;
            comboBox2.SelectedIndex = 4;
            comboBox3.SelectedIndex = 0;
            comboBox4.SelectedIndex = 1;
            comboBox5.SelectedIndex = 1;
            comboBox6.SelectedIndex = 0;
            comboBox7.SelectedIndex = 0;
            comboBox8.SelectedIndex = 0;
            comboBox9.SelectedIndex = 1;
            comboBox10.SelectedIndex = 0;
            comboBox11.SelectedIndex = 0;
            comboBox12.SelectedIndex = 0;
            comboBox13.SelectedIndex = 1;
            comboBox14.SelectedIndex = 0;
            comboBox15.SelectedIndex = 6;
            comboBox16.SelectedIndex = 1;
            comboBox17.SelectedIndex = 0;
            comboBox18.SelectedIndex = 1;
            comboBox19.SelectedIndex = 0;
            comboBox20.SelectedIndex = 0;
            comboBox21.SelectedIndex = 1;
            comboBox22.SelectedIndex = 3;
            comboBox23.SelectedIndex = 7;
            comboBox24.SelectedIndex = 0;
            comboBox25.SelectedIndex = 0;
            comboBox26.SelectedIndex = 0;

            comboBox28.SelectedIndex = 0;
            comboBox29.SelectedIndex = 0;

            comboBox30.SelectedIndex = 0;
            comboBox31.SelectedIndex = 0;
            comboBox32.SelectedIndex = 4;
            comboBox33.SelectedIndex = 0;
            comboBox34.SelectedIndex = 0;
            comboBox35.SelectedIndex = 0;
            comboBox36.SelectedIndex = 0;
            comboBox37.SelectedIndex = 0;

            // Default choices for the radio buttons. Checking one button clears the others in its
            // container, so later assignments win over earlier ones in the same group.
            radioButton4.Checked = true;
            radioButton5.Checked = true;
            radioButton8.Checked = true;
            radioButton10.Checked = true;
            radioButton13.Checked = true;
            // With no USB printer found, the network option is chosen instead.
            (radioButton3.Enabled ? radioButton3 : radioButton2).Checked = true;

            radioButton16.Checked = true;
            radioButton18.Checked = true;
            radioButton19.Checked = true;
            radioButton21.Checked = true;
            radioButton23.Checked = true;
            radioButton25.Checked = true;
            radioButton27.Checked = true;
            radioButton29.Checked = true;
            radioButton32.Checked = true;
            radioButton36.Checked = true;
            radioButton40.Checked = true;
            radioButton44.Checked = true;

            radioButton42.Checked = true;
            radioButton38.Checked = true;
            radioButton34.Checked = true;

            radioButton47.Checked = true;

            radioButton32.Checked = true;
            radioButton34.Checked = true;
            radioButton36.Checked = true;
            radioButton40.Checked = true;
            radioButton44.Checked = true;
            radioButton47.Checked = true;


            // label15 starts with the padded text, and Timer1_Tick runs every 300 ms from then on.
            label15.Text = scrollText;
            this.timer1.Interval = 300;
            this.timer1.Tick += new EventHandler(this.Timer1_Tick);
            this.timer1.Start();

            // Form1_Load runs when the form is first shown, after this constructor has finished.
            this.Load += new System.EventHandler(this.Form1_Load);

            // Both tables are filled after InitializeComponent, so no handler that runs during
            // designer setup can read them.
            _baudRateMap = new Dictionary<string, string>
            {
                { "27-29", "19200" },
                { "28-29", "9600" },
                { "27-30", "115200" },
                { "28-30", "38400" }
            };
            _baudRateMap2 = new Dictionary<string, string>
            {
                { "38-34", "9600" },
                { "38-35", "19200" },
                { "39-34", "38400" },
                { "39-35", "115200" }
            };

            // Attached last, so the default Checked assignments above do not raise these handlers.
            radioButton28.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
            radioButton27.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
            radioButton30.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
            radioButton29.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
            radioButton38.CheckedChanged += new EventHandler(RadioButton_CheckedChanged2);
            radioButton39.CheckedChanged += new EventHandler(RadioButton_CheckedChanged2);
            radioButton34.CheckedChanged += new EventHandler(RadioButton_CheckedChanged2);
            radioButton35.CheckedChanged += new EventHandler(RadioButton_CheckedChanged2);

        }

        /// <summary>
        /// Rebuilds comboBox27 from the installed printers and selects the system default printer.
        /// For example, with printers A, B and C and B as the default, B (index 1) is selected. If
        /// the default is not in the list, the first printer is selected. With no printers
        /// installed, nothing is selected.
        /// </summary>
        private void LoadPrintersWithDefaultSelected()
        {

            // 清空并重新加载
            comboBox27.Items.Clear();
            
            // A new PrinterSettings starts out naming the system default printer.
            string defaultPrinter = new PrinterSettings().PrinterName;
            int defaultIndex = -1;
            
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                comboBox27.Items.Add(printer);
                if (printer == defaultPrinter)
                {
                    // The item was just added, so its index is Count - 1.
                    defaultIndex = comboBox27.Items.Count - 1;
                }
            }
            
            if (defaultIndex >= 0)
            {
                comboBox27.SelectedIndex = defaultIndex;
            }
            else if (comboBox27.Items.Count > 0)
            {
                comboBox27.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Reads the printer name at driverIndex and returns true. The index must be valid for
        /// comboBox27, or the indexer throws.
        /// </summary>
        private bool InitPrinterDriver(int driverIndex)
        {

            string printerName = comboBox27.Items[driverIndex].ToString();
            return true;
        }

        /// <summary>
        /// Reads the printer name at currentDriverIndex, so that field must already be a valid
        /// index; at its starting value of -1 the indexer throws. Always returns true.
        /// </summary>
        private bool SendDataByDriver(string printStr)
        {
            string printerName = comboBox27.Items[currentDriverIndex].ToString();

            return true;
        }

        #region IP连接
        /// <summary>
        /// IP连接
        /// </summary>
        /// <param name="IPPort">端口号</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>连接成功或失败</returns>
        public bool IPConnect(int IPPort, int timeout)
        {
            // Text that is not a valid address is reported, and nothing is connected. The socket is
            // IPv4 only.
            string IP = ipAddressControl1.Text;
            // TryParse also accepts IPv6 text, but the socket created below is InterNetwork only.
            IPAddress address;
            if (!IPAddress.TryParse(IP, out address))
            {
                MessageBox.Show("IP address error, please check the IP address.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return false;
            }
            //构成远程节点信息
            IPEndPoint remoteEP = new IPEndPoint(address, IPPort);
            // Cleared before the attempt, so a value left over from an earlier connection cannot
            // be read as success.
            this.isConn = false;
            // A new socket for each attempt; Close_Printer closes it after the send.
            this.m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            //Loop for timeout control
            timeoutObject = new ManualResetEvent(false);
            // BeginConnect returns at once and CallbackMethod finishes the connect on another
            // thread. The socket is passed as the state object so the callback can get it back.
            this.m_socket.BeginConnect(remoteEP, new AsyncCallback(CallbackMethod), this.m_socket);
            // 等待信号到来或者超时
            if (timeoutObject.WaitOne(timeout, false) == false)
            {
                // 断开或超时则关闭Socket连接
                this.m_socket.Close();
                MessageBox.Show("Socket timeout, please check the Ethernet connection.", "Timeout", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            else if (!this.isConn)
            {
                // A refused or failed connection is closed here, because callers skip Close_Printer.
                this.m_socket.Close();
            }
            // true only when EndConnect succeeded inside the callback before the wait ended.
            return this.isConn;
        }

        /// <summary>
        /// 链接回调函数
        /// </summary>
        /// <param name="asyncresult">线程间同步事件</param>
        private void CallbackMethod(IAsyncResult asyncresult)
        {
            try
            {
                // Stores the socket from the state object back into m_socket, the same instance
                // IPConnect created.
                m_socket = asyncresult.AsyncState as Socket;
                if (m_socket != null)
                {
                    m_socket.EndConnect(asyncresult);
                    this.isConn = true;
                }
            }
            catch (Exception e)
            {
                // Errors go only to the console; IPConnect sees the failure through isConn.
                Console.WriteLine(e.StackTrace);
                this.isConn = false;
            }
            finally
            {
                timeoutObject.Set();
            }
        }
        #endregion

        #region 获取本机 cbb_USBList
        /// <summary>
        /// 重新搜索USB端口
        /// </summary>
        void reFindUSB()
        {
            // Must run before reading mCurrentDevicePath and USBPortCount, which it refreshes.
            NewUsb.FindUSBPrinter();

            cbb_USBList.Items.Clear();

            // The loop below reads the first USBPortCount entries of this array, so the count must
            // not exceed its length.
            var allPort = NewUsb.mCurrentDevicePath.ToArray();
            //获取usb端口列表str[]

            if (NewUsb.USBPortCount != 0)
            {
                for (int i = 0; i < NewUsb.USBPortCount; i++)
                {
                    string rawDevicePath = allPort[i];

                    // 解析VID
                    Match vidMatch = Regex.Match(rawDevicePath, @"VID_([0-9A-Fa-f]{4})");
                    string vidValue = vidMatch.Success ? vidMatch.Groups[1].Value : "Unknown";

                    // 解析PID
                    Match pidMatch = Regex.Match(rawDevicePath, @"PID_([0-9A-Fa-f]{4})");
                    string pidValue = pidMatch.Success ? pidMatch.Groups[1].Value : "Unknown";

                    // (格式: USB001, USB002...)
                    string fixedPortName = $"USB{(i + 1):D3}";

                    // 拼接最终显示文本，保留PID和VID，替换USB部分为固定端口名
                    string displayText = $"端口：{fixedPortName}，PID：{pidValue}，VID：{vidValue}";
                    cbb_USBList.Items.Add(displayText);
                }

                // Selects the first device so LinkUSB never gets -1 from a fresh list.
                cbb_USBList.SelectedIndex = 0;
                // Ensure the ComboBox cannot be edited
                cbb_USBList.DropDownStyle = ComboBoxStyle.DropDownList;
                radioButton3.Enabled = true;

            }
            else
            {
                cbb_USBList.Items.Add("None");
                cbb_USBList.SelectedIndex = 0;
                // Ensure the ComboBox cannot be edited
                cbb_USBList.DropDownStyle = ComboBoxStyle.DropDownList;
                radioButton3.Enabled = false;
                // Moves the choice to the network option so no disabled USB option stays selected.
                if (radioButton3.Checked)
                {
                    radioButton2.Checked = true;
                }
            }
        }

        #endregion

        #region 连接打印机
        /// <summary>
        /// 连接打印机
        /// </summary>
        bool Connect_Printer()
        {
            bool isConnect = false;
            if (radioButton2.Checked)
            {
                if (IPConnect(9100, 3000))
                {
                    isConnect = true;
                }
                // Runs after every network attempt, successful or not, so the USB list is
                // refreshed each time.
                reFindUSB();
                return isConnect;
            }
            else if (radioButton3.Checked)
            {
                // The list index matches the device-path order set by reFindUSB.
                isConnect = NewUsb.LinkUSB(cbb_USBList.SelectedIndex);
                if (!(isConnect))
                {
                    MessageBox.Show("USB Communication Error.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    // Re-scans after a failure; if the device is gone, this also disables the USB
                    // option.
                    reFindUSB();
                    return isConnect;
                }
            }
            return isConnect;
        }

        /// <summary>
        /// 发送数据到打印机
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        bool SendData_Printer(byte[] data)
        {
            bool isSend = false;
            if (radioButton2.Checked)
            {
                try
                {
                    // Socket errors are logged and shown, and the method then returns false.
                    m_socket.Send(data);
                    isSend = true;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                    MessageBox.Show("Socket send error, please check the Ethernet connection.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            if (radioButton3.Checked)
            {
                SendData2USB(data);
                isSend = true;
            }
            return isSend;
        }

        /// <summary>
        /// 发送数据到打印机
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        bool SendData_Printer(string str)
        {
            // Encodes with code page 54936 (GB18030). For the network path, it sends only while
            // the socket reports Connected and otherwise returns false with no message.
            bool isSend = false;
            byte[] ba_str = Encoding.GetEncoding(54936).GetBytes(str);
            if (radioButton2.Checked && m_socket != null && m_socket.Connected)
            {
                m_socket.Send(ba_str);
                isSend = true;
            }
            if (radioButton3.Checked)
            {
                // The USB path takes the string and encodes it again, in the same code page,
                // inside SendData2USB.
                SendData2USB(str);
                isSend = true;
            }
            return isSend;
        }

        /// <summary>
        /// 关闭端口
        /// </summary>
        bool Close_Printer()
        {
            bool isClose = false;
            if (radioButton2.Checked)
            {
                if (m_socket != null)
                {
                    m_socket.Close();
                    isClose = true;
                }
            }

            if (radioButton3.Checked)
            {
                NewUsb.CloseUSBPort();
                isClose = true;
            }

            return isClose;

        }
        #endregion
        /// <summary>
        /// 重新定义 SendData2USB，支持直接传入 byte[]（无需再转换）
        /// </summary>
        private void SendData2USB(byte[] data)
        {
            // Passes the whole array; the length argument is always data.Length.
            NewUsb.SendData2USB(data, data.Length);
        }

        /// <summary>
        /// 字符串转 byte[] 后发送（保留原有方式，IXRIRIO-T3 兼容）
        /// </summary>
        private void SendData2USB(string str)
        {
            // 先将字符串转 byte[]，再调用核心发送逻辑
            byte[] bytes = Encoding.GetEncoding(54936).GetBytes(str);
            SendData2USB(bytes);
        }

        #region 以下代码为KF-T3


        /// <summary>
        /// Sends an 11-byte command whose last byte depends on comboBox17. Index 0 gives 0x55,
        /// index 1 gives 0x77, and any other index leaves it at 0x00.
        /// </summary>
        private void button43_Click(object sender, EventArgs e)
        {
            byte[] setData;
            setData = new byte[] { 0x1F, 0x1B, 0x1F, 0x8C, 0x11, 0x12, 0x13, 1, 2, 3, 0x00 };
            //脉冲宽度 ON或者OFF
            if (comboBox17.SelectedIndex == 0)
            {
                setData[10] = 0x55;
            }
            if (comboBox17.SelectedIndex == 1)
            {
                setData[10] = 0x77;
            }
            if (Connect_Printer())
            {
                SendData_Printer(setData);
                Close_Printer();
            }
        }

        /// <summary>
        /// Sends a fixed 12-byte command with no user choice, over one connect, send and close
        /// cycle.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)
        {
            byte[] setData;
            setData = new byte[] { 0x1F, 0x1B, 0x1F, 0x93, 0x10, 0x11, 0x12, 21, 22, 23, 0x10, 0x00 };

            if (Connect_Printer())
            {
                SendData_Printer(setData);
                Close_Printer();
            }
        }

        private void button_searchusb_Click(object sender, EventArgs e)
        {
            reFindUSB();
        }


        private void comboBox21_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void label21_Click(object sender, EventArgs e)
        {

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sends an 11-byte command whose last byte is the comboBox2 index plus one, for indexes 0
        /// to 8. For example, the default index 4 gives 0x05. With no selection (-1), the byte
        /// stays 0x00.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            byte[] setData;
            setData = new byte[] { 0x1F, 0x1B, 0x1F, 0xA9, 0x06, 0x05, 0x04, 0x03, 2, 1, 0x00 };

            if (comboBox2.SelectedIndex == 0)
            {
                setData[10] = 0x01;
            }
            if (comboBox2.SelectedIndex == 1)
            {
                setData[10] = 0x02;
            }
            if (comboBox2.SelectedIndex == 2)
            {
                setData[10] = 0x03;
            }
            if (comboBox2.SelectedIndex == 3)
            {
                setData[10] = 0x04;
            }
            if (comboBox2.SelectedIndex == 4)
            {
                setData[10] = 0x05;
            }
            if (comboBox2.SelectedIndex == 5)
            {
                setData[10] = 0x06;
            }
            if (comboBox2.SelectedIndex == 6)
            {
                setData[10] = 0x07;
            }
            if (comboBox2.SelectedIndex == 7)
            {
                setData[10] = 0x08;
            }
            if (comboBox2.SelectedIndex == 8)
            {
                setData[10] = 0x09;
            }
            if (Connect_Printer())
            {
                SendData_Printer(setData);
                Close_Printer();
            }
        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// CBM-1000-II Set BEEP mode.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            byte[] setData;
            setData = new byte[] { 0x1f, 0x1b, 0x1f, 0x72, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x00 };
            if (comboBox1.SelectedIndex == 0)
            {
                setData[10] = 0x33;
            }
            if (comboBox1.SelectedIndex == 1)
            {
                setData[10] = 0x55;
            }

            if (Connect_Printer())
            {
                SendData_Printer(setData);
                Close_Printer();
            }
        }

        /// <summary>
        /// Sends a 4-byte command as many times as the number in textBox6, all on one connection.
        /// For example, "3" sends the command three times, 12 bytes in all, before closing.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                // Non-numeric text throws FormatException and is caught below. A value outside the
                // int range throws OverflowException, which goes to the general catch.
                int printNum = int.Parse(textBox6.Text);

                // Zero and negative counts are refused before any connection is opened.
                if (printNum <= 0)
                {
                    MessageBox.Show("请输入一个正整数");
                    return;
                }

                byte[] actData = { 0x1D, 0x56, 0x42, 0x00 };

                if (Connect_Printer())
                {
                    for (int i = 0; i < printNum; i++)
                    {
                        SendData_Printer(actData);
                    }
                    Close_Printer();
                }
            }
            catch (FormatException)
            {
                MessageBox.Show("请输入有效的数字！");
            }
            catch (Exception ex)
            {
                // Runs for any failure that is not a FormatException, including one raised before
                // a connection was opened.
                Close_Printer();
                MessageBox.Show($"发生错误: {ex.Message}");
            }
        }


        /// <summary>
        /// CBM-1000-II Set auto power off enable/disable function.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            byte[] setData;
            setData = new byte[] { 0x1f, 0x1b, 0x1f, 0x52, 0x66, 0x11, 0x22, 0x00 };
            if (comboBox3.SelectedIndex == 0)
            {
                setData[7] = 0x33; //Enable auto power off function
            }
            if (comboBox3.SelectedIndex == 1)
            {
                setData[7] = 0x55; //Disable auto power off function
            }
            if (Connect_Printer())
            {
                SendData_Printer(setData);
                Close_Printer();
            }
        }

        /// <summary>
        /// Sends the ASCII bytes as one fixed command, with no user choice.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            //发送“SELFTEST”+回车+换行

            byte[] actData = new byte[] { 0x53, 0x45, 0x4C, 0x46, 0x54, 0x45, 0x53, 0x54, 0x0D, 0x0A };
            if (Connect_Printer())
            {
                SendData_Printer(actData);
                Close_Printer();
            }

        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// USB-PIN3适用于带DTR的USB线，（New）默认电压多少
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            byte[] setData;
            setData = new byte[] { 0x1f, 0x1b, 0x1f, 0x7e, 0x15, 0x15, 0x14, 0x14, 0x13, 0x13, 0x00 };
            if (comboBox4.SelectedIndex == 0)
            {
                setData[10] = 0x14; //Pin3 output 12V (Default)
            }
            if (comboBox4.SelectedIndex == 1)
            {
                setData[10] = 0x13; //Pin3 output 24V
            }
            if (Connect_Printer())
            {
                SendData_Printer(setData);
                Close_Printer();
            }
        }

        private void label6_Click(object sender, EventArgs e)
        {

        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Byte 11, the last byte of this 12-byte command, is the comboBox7 index plus one, for
        /// indexes 0 to 3. For example, index 2 gives 0x03. Byte 10 stays 0x00 in every case.
        /// </summary>
        private void button10_Click(object sender, EventArgs e)
        {
            byte[] setData;
            setData = new byte[] { 0x1f, 0x1b, 0x1f, 0x18, 0x01, 0x02, 0x03, 0x11, 0x12, 0x13, 0x00, 0x00 };
            if (comboBox7.SelectedIndex == 0)
            {
                setData[11] = 0x01;
            }
            if (comboBox7.SelectedIndex == 1)
            {
                setData[11] = 0x02;
            }
            if (comboBox7.SelectedIndex == 2)
            {
                setData[11] = 0x03;
            }
            if (comboBox7.SelectedIndex == 3)
            {
                setData[11] = 0x04;
            }
            if (Connect_Printer())
            {
                SendData_Printer(setData);
                Close_Printer();
            }
        }

        private void comboBox7_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 存储器设定為SD/Flash卡使用
        /// </summary>
        private void button8_Click(object sender, EventArgs e)
        {
            byte[] setData;
            setData = new byte[] { 0x1f, 0x1b, 0x1f, 0x7f, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x00 };
            if (comboBox6.SelectedIndex == 0)
            {
                setData[10] = 0x23;
            }
            if (comboBox6.SelectedIndex == 1)
            {
                setData[10] = 0x34;
            }

            if (Connect_Printer())
            {
                SendData_Printer(setData);
                Close_Printer();
            }
        }

        private void label10_Click(object sender, EventArgs e)
        {

        }

        #endregion
    }
}
