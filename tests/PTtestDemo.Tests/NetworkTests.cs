using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace PTtestDemo.Tests
{
    /// <summary>Each command over the network transport, to a printer on 127.0.0.1:9100.</summary>
    public class NetworkTests
    {
        /// <summary>
        /// Splits on single spaces and parses each token in base 16, so "1F 0A" gives { 0x1F, 0x0A
        /// }. A doubled or trailing space gives an empty token, and Convert.ToByte throws on it.
        /// UsbTests also uses this method.
        /// </summary>
        internal static byte[] Hex(string bytes) => bytes.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();

        /// <summary>Types "name=value;..." into text boxes and combo boxes, or checks radio buttons.</summary>
        static void Enter(Window w, string inputs)
        {
            // "textBox4=200;textBox5=50" becomes { "textBox4", "200" } and { "textBox5", "50" }.
            // "comboBox21=" gives an empty value. An entry with no '=' has no pair[1] and fails
            // below.
            foreach (string[] pair in inputs.Split(';').Select(p => p.Split('=')))
            {
                // The harness indexer reads the Form1 field of that name through reflection, so
                // the name must match a private field exactly.
                Control c = w[pair[0]];
                if (c is RadioButton radio)
                {
                    // The value must parse as a bool. "false" only unchecks this button and checks
                    // no other in its group, which is how tests leave a group with nothing chosen.
                    radio.Checked = bool.Parse(pair[1]);
                    continue;
                }
                // An empty value for a combo box first drops the selected item, so the box has
                // neither a chosen item nor any text.
                if (c is ComboBox combo && pair[1] == "")
                {
                    combo.SelectedIndex = -1;
                }
                // Every control that is not a radio button gets the value as its Text. For a combo
                // box this is the text the form reads, as with comboBox21 and comboBox36.
                c.Text = pair[1];
            }
        }

        /// <summary>
        /// Each row gives the button, the combo box holding its options, the index to pick, and the
        /// exact bytes the click must send.
        /// </summary>
        [Theory]
        [InlineData("button1", "comboBox1", 0, "1F 1B 1F 72 01 02 03 04 05 06 33")]
        [InlineData("button2", "comboBox2", 7, "1F 1B 1F A9 06 05 04 03 02 01 08")]
        [InlineData("button4", "comboBox3", 1, "1F 1B 1F 52 66 11 22 55")]
        [InlineData("button6", "comboBox4", 0, "1F 1B 1F 7E 15 15 14 14 13 13 14")]
        [InlineData("button7", "comboBox5", 0, "1F 1B 1F 7E 15 15 14 14 13 13 01 05")]
        [InlineData("button8", "comboBox6", 1, "1F 1B 1F 7F 12 13 14 15 16 17 34")]
        [InlineData("button10", "comboBox7", 2, "1F 1B 1F 18 01 02 03 11 12 13 00 03")]
        [InlineData("button11", "comboBox8", 2, "1F 1B 1F BB 10 20 30 99 03 0A 00 00 00 00 00")]
        [InlineData("button12", "comboBox9", 0, "1F 1B 1F A1 10 11 12 13 14 15 FF")]
        [InlineData("button15", "comboBox10", 0, "1F 1B 1F A1 10 11 12 13 14 15 F3")]
        [InlineData("button16", "comboBox11", 0, "1F 1B 1F FF 1E")]
        [InlineData("button17", "comboBox12", 2, "1F 1B 1F 6E 14 15 16 16 15 14 13 07 D0 00 00 00 00 00 00")]
        [InlineData("button18", "comboBox13", 0, "1F 1B 1F 7F 11 12 13 14 15 16 77")]
        [InlineData("button19", "comboBox14", 1, "1F 1B 1F 7D 14 14 16 16 17 17 22")]
        [InlineData("button20", "comboBox15", 2, "1F 1B 1F 60 05 06 07 08 09 09 03")]
        [InlineData("button21", "comboBox16", 0, "1F 1B 1F 9C 11 12 13 01 02 03 33")]
        [InlineData("button23", "comboBox18", 0, "1F 1B 1F B3 10 11 12 15 16 17 55")]
        [InlineData("button25", "comboBox19", 1, "1F 1B 1F 7B 13 14 15 15 14 13 78")]
        [InlineData("button26", "comboBox20", 1, "1F 1B 1F 41 04 06 07 55")]
        [InlineData("button39", "comboBox26", 1, "1F 1B 1F 8A 13 14 15 15 14 13 77")]
        [InlineData("button41", "comboBox28", 3, "1F 1B 1F 85 11 12 13 01 02 03 01 20 00 00 00")]
        [InlineData("button43", "comboBox17", 1, "1F 1B 1F 8C 11 12 13 01 02 03 77")]
        [InlineData("button44", "comboBox29", 1, "1F 1B 1F 6C 14 15 16 16 15 14 13 66 02 EE")]
        [InlineData("button48", "comboBox31", 1, "1F 1B 1F 7F 19 18 17 17 18 19 35")]
        [InlineData("button49", "comboBox32", 8, "1F 1B 1F 41 04 06 07 09 0A")]
        [InlineData("button50", "comboBox33", 2, "1F 1B 1F FC 01 02 03 44")]
        [InlineData("button51", "comboBox34", 1, "1F 1B 1F 35 11 22 33 33 22 11 33")]
        [InlineData("button52", "comboBox35", 1, "1F 1B 1F BE 11 12 13 14 15 16 11")]
        [InlineData("button55", "comboBox37", 2, "1F 1B 1F 10 13 14 15 19 18 17 44")]
        public void OptionCommandSendsTheChosenOption(string button, string combo, int index, string bytes)
        {
            // The Printer is created before the window so that the listener already exists when
            // the button is clicked.
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                w.Pick(combo, index);
                w.Click(button);
                Assert.Equal(Hex(bytes), printer.Received());
                // A second connection would not be pending if the click connected only once, so
                // this checks that the command went out in a single connection.
                Assert.Null(printer.Received());
                Assert.Empty(w.Messages);
            }
        }

        /// <summary>
        /// Picking an item sends that item's command; picking an item the form has no command for,
        /// or none, sends nothing.
        /// </summary>
        [Fact]
        public void ItemTextCommandsSendTheTextsCommandAndNothingForOtherText()
        {
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                w.Pick("comboBox25", 1);
                w.Click("button34");
                // Item 1 of comboBox25 ends the command with 40 40.
                Assert.Equal(Hex("1F 1B 1F 73 02 03 04 07 08 09 40 40"), printer.Received());
                w.Pick("comboBox30", 3);
                w.Click("button47");
                // Item 3 of comboBox30 is sent as plain ASCII text with a leading space and CRLF,
                // not as a byte command.
                Assert.Equal(Encoding.ASCII.GetBytes(" SET COM1 115200,N,8,1\r\n"), printer.Received());

                ((ComboBox)w["comboBox30"]).Items.Add("4800");
                // The added item sits at index 4 with the text "4800". The test expects no bytes
                // for it.
                w.Pick("comboBox30", 4);
                w.Click("button47");
                // Index -1 leaves comboBox25 with nothing selected before its button is clicked.
                w.Pick("comboBox25", -1);
                w.Click("button34");
                // One null check covers both clicks, because a connection from either one would
                // still be pending.
                Assert.Null(printer.Received());
            }
        }

        /// <summary>
        /// These buttons take no input. button5 and button37 expect the same bytes, and so do
        /// button9 and button38.
        /// </summary>
        [Theory]
        [InlineData("button5", "53 45 4C 46 54 45 53 54 0D 0A")]
        [InlineData("button37", "53 45 4C 46 54 45 53 54 0D 0A")]
        [InlineData("button9", "1F 1B 1F 93 10 11 12 15 16 17 10 00")]
        [InlineData("button13", "1F 1B 1F 24 04 06 07 0F E6 81 1C")]
        [InlineData("button14", "1F 1B 1F 24 04 06 07 04 71 00 55")]
        [InlineData("button33", "1F 1B 1F 60 05 06 07 08 09 09 07")]
        [InlineData("button38", "1F 1B 1F 93 10 11 12 15 16 17 10 00")]
        public void FixedCommandSendsItsBytes(string button, string bytes)
        {
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                w.Click(button);
                Assert.Equal(Hex(bytes), printer.Received());
            }
        }

        /// <summary>
        /// The typed numbers appear in the bytes. 10 and 20 become 0A 14. 300 becomes 2C 01, low
        /// byte first. 200 and 50 become 00 C8 00 32, high byte first. A count of 3 repeats the
        /// four-byte group three times.
        /// </summary>
        [Theory]
        [InlineData("button3", "textBox6=3", "1D 56 42 00 1D 56 42 00 1D 56 42 00")]
        [InlineData("button22", "textBox1=10;textBox2=20", "1F 1B 1F 73 02 03 04 07 08 09 0A 14")]
        [InlineData("button24", "textBox3=300", "1F 1B 1F 5D 02 03 04 07 08 09 2C 01")]
        [InlineData("button28", "textBox4=200;textBox5=50;comboBox21=前进", "1F 1B 1F 5E 02 03 04 07 08 09 00 C8 00 32")]
        public void TypedValuesGoIntoTheCommand(string button, string inputs, string bytes)
        {
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                Enter(w, inputs);
                w.Click(button);
                Assert.Equal(Hex(bytes), printer.Received());
                Assert.Empty(w.Messages);
            }
        }

        /// <summary>
        /// Each row gives the inputs and a text that the single message must contain. 401 and
        /// 99999999999 are both out of range, but the test expects different messages for them.
        /// radioButton4=false and radioButton13=false leave their groups with no choice.
        /// </summary>
        [Theory]
        [InlineData("button3", "textBox6=abc", "请输入有效的数字！")]
        [InlineData("button3", "textBox6=0", "请输入一个正整数")]
        [InlineData("button22", "textBox1=x;textBox2=1", "请输入有效的数字。")]
        [InlineData("button22", "textBox1=256;textBox2=0", "N1（间距）必须在 0 到 255 之间。")]
        [InlineData("button22", "textBox1=0;textBox2=-1", "N2（黑标）必须在 0 到 255 之间。")]
        [InlineData("button24", "textBox3=abc", "请输入有效的数字。")]
        [InlineData("button24", "textBox3=401", "输入值必须在 1 到 400 之间。")]
        [InlineData("button24", "textBox3=99999999999", "输入值过大，请确保在 1 到 400 之间。")]
        [InlineData("button28", "comboBox21=;textBox4=1;textBox5=1", "N1 的值无效，请选择前进或后退。")]
        [InlineData("button28", "textBox4=x;textBox5=1", "请输入有效的数字。")]
        [InlineData("button28", "textBox4=256;textBox5=0", "偏移值 的值必须在 0 到 255 之间。")]
        [InlineData("button28", "textBox4=0;textBox5=101", "留空值 的值必须在 0 到 100 之间。")]
        [InlineData("button30", "richTextBox1=", "没有内容可打印！")]
        [InlineData("button30", "richTextBox1=a;radioButton4=false", "58MM或80MM打印机！")]
        [InlineData("button30", "richTextBox1=a;textBox10=0", "请输入有效的打印份数！")]
        [InlineData("button32", "textBox8=x", "请确保输入有效的宽度、高度和打印次数。")]
        [InlineData("button32", "radioButton13=false", "请选择有效的分辨率选项。")]
        [InlineData("button53", "comboBox36=", "请选择或输入蓝牙名称！")]
        [InlineData("button53", "comboBox36=打印机", "蓝牙名称不能输入中文！")]
        public void CheckedMistakeShowsItsMessageAndSendsNothing(string button, string inputs, string message)
        {
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                Enter(w, inputs);
                w.Click(button);
                // Assert.Single fails if the mistake opened no message box or more than one.
                Assert.Contains(message, Assert.Single(w.Messages));
                Assert.Null(printer.Received());
            }
        }

        /// <summary>
        /// Two copies at the default size each end with the same 1D 56 42 00 group that button3
        /// sends per count. After radioButton1 is chosen, one copy is sent with no trailing group.
        /// </summary>
        [Fact]
        public void TextPrintsEachCopyWithACutAt80mmAndAloneAt58mm()
        {
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                Enter(w, "richTextBox1=测试ABC;textBox10=2");
                w.Click("button30");
                Assert.Equal(Hex("B2 E2 CA D4 41 42 43 1D 56 42 00 B2 E2 CA D4 41 42 43 1D 56 42 00"), printer.Received());
                // The text box width follows the chosen size: 298 here, and 215 after radioButton1
                // is checked.
                Assert.Equal(298, w["richTextBox1"].Width);

                w.Check("radioButton1");
                Assert.Equal(215, w["richTextBox1"].Width);
                Enter(w, "textBox10=1");
                w.Click("button30");
                Assert.Equal(Hex("B2 E2 CA D4 41 42 43"), printer.Received());

                // button31 empties the text box.
                w.Click("button31");
                Assert.Equal("", w["richTextBox1"].Text);
            }
        }

        /// <summary>
        /// Width 50, height 40 and 2 copies become "SIZE 50 mm,40 mm" and "PRINT 2,1". The outer
        /// box spans 600 by 480, twelve times the millimetre sizes.
        /// </summary>
        [Fact]
        public void TsplLabelTestFollowsTheInputs()
        {
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                Enter(w, "textBox7=50;textBox8=40;textBox9=2;radioButton14=true;radioButton9=true;radioButton6=true;radioButton11=true");
                w.Pick("comboBox22", 5);
                w.Pick("comboBox23", 0);
                w.Pick("comboBox24", 1);
                w.Click("button32");
                // Splitting on either CRLF or LF and dropping blank entries makes the line
                // comparison independent of line endings.
                string[] lines = Encoding.ASCII.GetString(printer.Received()).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(new[] { "SIZE 50 mm,40 mm", "BLINE 3 mm,0 mm", "SPEED 6", "DENSITY 1", "SET RIBBON ON", "SET PEEL OFF",
                    "SET TEAR OFF", "SET CUTTER 1", "DIRECTION 1", "CLS", "BOX 0,0,600,480,3", "BOX 8,8,590,470,3" }, lines.Take(12));
                Assert.Equal("PRINT 2,1", lines.Last());
            }
        }

        /// <summary>
        /// Each button sends the bytes shown, each command ending in a byte set by the radio
        /// choices in its group; button35 also starts with 1B 40.
        /// </summary>
        [Fact]
        public void CheckBitsMakeOneByteFromEachSet()
        {
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                Enter(w, "radioButton15=true;radioButton17=true;radioButton26=true;radioButton28=true");
                w.Click("button35");
                Assert.Equal(Hex("1B 40 1F 1B 1F A1 10 11 12 13 14 15 BC 1F 1B 1F 09 09 06 06 66"), printer.Received());
                Enter(w, "radioButton33=true;radioButton39=true;radioButton45=true");
                w.Click("button36");
                Assert.Equal(Hex("1F 1B 1F A1 10 11 12 13 14 15 59"), printer.Received());
            }
        }

        [Fact]
        public void BluetoothNameIsSentWithATerminator()
        {
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                Enter(w, "comboBox36=PT1");
                w.Click("button53");
                // The typed "PT1" is sent as its ASCII bytes 50 54 31 followed by a 00 terminator.
                Assert.Equal(Hex("1F 1B 1F A4 11 12 13 88 77 66 50 54 31 00"), printer.Received());
                // Unlike the other commands, this one reports success in a message box.
                Assert.Equal(new[] { "发送成功" }, w.Messages);
            }
        }

        /// <summary>
        /// With no listener on port 9100, the click must return within 3 s and open no message box.
        /// </summary>
        [Fact]
        public void NothingListeningReturnsAtOnceAndSendsNothing()
        {
            using (var w = new Window())
            {
                w.Network();
                Stopwatch time = Stopwatch.StartNew();
                w.Click("button1");
                Assert.True(time.ElapsedMilliseconds < 3000);
                Assert.Empty(w.Messages);
            }
        }

        [Fact]
        public void IncompleteAddressShowsAnErrorAndConnectsNowhere()
        {
            using (var printer = new Printer())
            using (var w = new Window())
            {
                w.Network();
                // The address has an empty last part. The form must report it and make no
                // connection.
                w["ipAddressControl1"].Text = "127.0.0.";
                w.Click("button1");
                Assert.Equal(new[] { "IP address error, please check the IP address." }, w.Messages);
                Assert.Null(printer.Received());
            }
        }

        [Fact]
        public void PrinterThatNeverAnswersTimesOutAndGetsNothing()
        {
            // The listener has a backlog of 0, and the test's own client at 597 fills its queue,
            // so the form's connection gets no answer.
            using (var printer = new Printer(0))
            using (var w = new Window())
            {
                using (new System.Net.Sockets.TcpClient("127.0.0.1", 9100))
                {
                    w.Network();
                    Stopwatch time = Stopwatch.StartNew();
                    w.Click("button5");
                    // The click must take at least 3000 ms before it gives up with the timeout
                    // message.
                    Assert.True(time.ElapsedMilliseconds >= 3000);
                    Assert.Equal(new[] { "Socket timeout, please check the Ethernet connection." }, w.Messages);
                }
                // The first pending connection is the test's own client, which sent nothing, so
                // the array is empty. The null that follows shows the form's connection never got
                // through.
                Assert.Empty(printer.Received());
                Assert.Null(printer.Received());
            }
        }

        [Fact]
        public void StatusLabelsFollowTheRadioChoices()
        {
            using (var w = new Window())
            {
                // Before any change, these two labels show 19200 and 9600.
                Assert.Equal("19200", w["label72"].Text);
                Assert.Equal("9600", w["label79"].Text);
                // Sixteen radio buttons are checked. The fourteen labels below must show the texts
                // listed in the same order.
                Enter(w, "radioButton15=true;radioButton17=true;radioButton20=true;radioButton22=true;radioButton24=true;" +
                    "radioButton26=true;radioButton28=true;radioButton30=true;radioButton33=true;radioButton37=true;" +
                    "radioButton41=true;radioButton45=true;radioButton46=true;radioButton43=true;radioButton39=true;radioButton35=true");
                string[] labels = { "label66", "label67", "label81", "label69", "label70", "label71", "label72",
                    "label65", "label73", "label74", "label80", "label76", "label77", "label79" };
                Assert.Equal(new[] { "切刀\n（关）", "蜂鸣器\n（关）", "（加浓）", "中文\n（关）", "每行\n字符\n（42）", "撕纸\n蜂鸣\n（开）", "38400",
                    "蜂鸣器\n（关）", "切刀\n剥离\n（开）", "碳带\n检测\n（关）", "（加强）", "开机\n走纸\n（开）", "面单\n模式\n（开）", "115200" },
                    labels.Select(l => w[l].Text));
            }
        }

        [Fact]
        public void MoreButtonsShowAndHideTheirPanels()
        {
            using (var w = new Window())
            {
                // Each More button shows its panel and changes its text on the first click, then
                // hides the panel and changes the text back on the second.
                foreach (var (button, panel) in new[] { ("button45", "panel1"), ("button46", "panel2") })
                {
                    w.Click(button);
                    Assert.True(w[panel].Visible);
                    Assert.Equal(">>> 收起", w[button].Text);
                    w.Click(button);
                    Assert.False(w[panel].Visible);
                    Assert.Equal("<<< 更多", w[button].Text);
                }
            }
        }
    }
}
