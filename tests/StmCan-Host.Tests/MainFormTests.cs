/*
 * xUnit tests that drive the main form as Program builds it and check what it shows. Test
 * parallelism is off for the whole assembly, and the form tests all share one registry value. Each
 * form test writes a firmware file with WriteWfm and stores its path through Open, so the new form
 * loads that file. It then finds controls by name to click, type into and read. The flashing test
 * runs iap_board.py under python3 on a temporary port path and compares the image file with the
 * padded payload, while PacketTests feeds Packet one byte at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TALRENOR;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StmCanHost.Tests
{
    /// The jobs, through the form as Program builds it.
    public class MainFormTests
    {
        /// <summary>
        /// Lays out a 60-byte zeroed head before the payload. The signature sits at offset 0, the
        /// length field at 6 as four bytes in machine order, the MCU name at 10 and the version at
        /// 30.
        /// </summary>
        static string WriteWfm(string signature, int lengthField, byte[] payload)
        {
            byte[] head = new byte[60];
            Encoding.ASCII.GetBytes(signature).CopyTo(head, 0);
            BitConverter.GetBytes(lengthField).CopyTo(head, 6);
            Encoding.ASCII.GetBytes("STM32F103").CopyTo(head, 10);
            Encoding.ASCII.GetBytes("V2.3").CopyTo(head, 30);
            // GetTempFileName creates an empty file; the name with .wfm added is a new path, which
            // WriteAllBytes then creates.
            string path = Path.GetTempFileName() + ".wfm";
            File.WriteAllBytes(path, head.Concat(payload).ToArray());
            return path;
        }

        static main Open(string wfmPath)
        {
            // The path is stored before the form is built, since the tests expect the new form to
            // show that file at once. An empty string leaves no firmware loaded.
            Custom.BaseKey.SetValue("path", wfmPath);
            main form = new main();
            form.Show();
            Application.DoEvents();
            return form;
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void StartShowsVersionAndMcuOfTheLastFirmware()
        {
            using (main form = Open(WriteWfm("WFM2.0", 100, new byte[100])))
            {
                // The head's fields are zero-padded, so trailing NULs are trimmed before
                // comparing.
                Assert.Equal("V2.3", Find<TextBox>(form, "tbVersion").Text.TrimEnd('\0'));
                Assert.Equal("STM32F103", Find<TextBox>(form, "tbMachine").Text.TrimEnd('\0'));
                Assert.Equal("更新", Find<Button>(form, "btDownload").Text);
            }
        }

        /// <summary>
        /// The cases are an unaccepted signature, a length field one short of the 100-byte payload,
        /// and a file of 60 + 8388549 = 8388609 bytes, one over 8 MiB.
        /// </summary>
        [Theory]
        [InlineData("WFM3.0", 100, 100)]
        [InlineData("WFM1.0", 99, 100)]
        [InlineData("WFM1.0", 8 * 1024 * 1024 - 59, 8 * 1024 * 1024 - 59)]
        public void InvalidFirmwareIsRefusedAndUpdateAsksForAFile(string signature, int lengthField, int size)
        {
            using (main form = Open(WriteWfm(signature, lengthField, new byte[size])))
            {
                Assert.Equal("", Find<TextBox>(form, "tbVersion").Text);
                Assert.Equal("", Find<TextBox>(form, "tbMachine").Text);
                Find<Button>(form, "btDownload").PerformClick();
                Assert.Equal(Program.LangRM().GetString("MSG7"), Find<Label>(form, "lMessage").Text);
            }
        }

        [Theory]
        [InlineData("0")]
        [InlineData("0.2")]
        public void UpdateFlashesTheBoardOnTheChosenPort(string pageTime)
        {
            // Makes 1124 bytes, which is two 512-byte pages plus 100; each byte is the low eight
            // bits of i * 7.
            byte[] payload = Enumerable.Range(0, 2 * 512 + 100).Select(i => (byte)(i * 7)).ToArray();
            string port = Path.GetTempFileName() + ".tty", image = Path.GetTempFileName();
            ProcessStartInfo start = new ProcessStartInfo("python3", "iap_board.py " + port + " " + image + " " + pageTime)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process board = Process.Start(start))
            using (main form = Open(WriteWfm("WFM1.0", payload.Length, payload)))
            {
                try
                {
                    // Blocks until the script prints its first line, which must contain ready,
                    // before the port is chosen.
                    Assert.Contains("ready", board.StandardOutput.ReadLine());
                    Find<ComboBox>(form, "cbCOM").Text = port;
                    // The assertions that follow expect the download to be over when the click
                    // returns.
                    Find<Button>(form, "btDownload").PerformClick();
                    Assert.Equal(Program.LangRM().GetString("MSG1"), Find<Label>(form, "lMessage").Text);
                    Assert.Equal(2, Find<ProgressBar>(form, "pBar").Value);
                    // Expects three whole pages: the 1124 payload bytes plus 412 bytes of 0xFF
                    // make 1536.
                    byte[] expected = payload.Concat(Enumerable.Repeat((byte)0xFF, 3 * 512 - payload.Length)).ToArray();
                    Assert.Equal(expected, File.ReadAllBytes(image));
                }
                finally
                {
                    board.Kill();
                }
            }
        }

        [Fact]
        public void UpdateOnAMissingPortSaysSo()
        {
            using (main form = Open(WriteWfm("WFM1.0", 600, new byte[600])))
            {
                Find<ComboBox>(form, "cbCOM").Text = "/tmp/no-such-port";
                Find<Button>(form, "btDownload").PerformClick();
                Assert.Equal("Can't open com port /tmp/no-such-port", Find<Label>(form, "lMessage").Text);
            }
        }

        [Fact]
        public void ChoosingAFileStoresAndParsesIt()
        {
            string path = WriteWfm("WFM1.0", 10, new byte[10]);
            using (main form = Open(""))
            {
                // A Windows Forms timer ticks on the UI thread, so it still fires while the modal
                // open dialog that the click starts holds that thread.
                Timer typist = new Timer { Interval = 1000, Enabled = true };
                typist.Tick += (sender, e) =>
                {
                    // Mono's open dialog: type the path into the file name box, press Open
                    typist.Stop();
                    Control[] dialog = Application.OpenForms[Application.OpenForms.Count - 1].Controls.Cast<Control>().ToArray();
                    dialog.First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = path;
                    ((Button)dialog.First(c => c is Button && c.Text == "Open")).PerformClick();
                };
                // Returns only after the timer has filled in the dialog and pressed Open.
                Find<Button>(form, "btChoice").PerformClick();
                Assert.Equal(path, Find<TextBox>(form, "tbFilename").Text);
                Assert.Equal(path, Custom.BaseKey.GetValue("path"));
                Assert.Equal("V2.3", Find<TextBox>(form, "tbVersion").Text.TrimEnd('\0'));
            }
        }

        [Fact]
        public void DraggingTheTitlePanelMovesTheWindow()
        {
            using (main form = Open(""))
            {
                Panel title = Find<Panel>(form, "panel1");
                Raise(title, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 6, 0));
                Raise(title, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 5, 6, 0));
                // A press and then a move at (5, 6) in the panel should place the form so the
                // cursor keeps that offset from the form's corner.
                Assert.Equal(new System.Drawing.Point(Control.MousePosition.X - 5, Control.MousePosition.Y - 6), form.Location);
                Raise(title, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 6, 0));
                form.Location = new System.Drawing.Point(40, 50);
                // Once the button is up, a move with no button held must leave the window where it
                // was put.
                Raise(title, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, 6, 0));
                Assert.Equal(new System.Drawing.Point(40, 50), form.Location);
            }
        }

        static void Raise(Control control, string method, MouseEventArgs e)
        {
            // The On... handlers are protected, so they are reached by reflection on Control.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        [Fact]
        public void CloseEndsTheProgram()
        {
            main form = Open("");
            Find<Button>(form, "btClose").PerformClick();
            // There is no using block here, because the click is expected to have disposed the
            // form.
            Assert.True(form.IsDisposed);
        }
    }

    public class PacketTests
    {
        [Fact]
        public void ReplyFrameIsUnwrappedAfterNoise()
        {
            Packet packet = new Packet();
            byte[] received = null;
            packet.DataReceived += (sender, e) => received = packet.Payload();
            // A leading 0x00 and a 0xEB followed by 0x11 must be skipped, and the payload after
            // 0xEB 0xA5 must come out as 0x04 0xFF.
            foreach (byte b in new byte[] { 0x00, 0xEB, 0x11, 0xEB, 0xA5, 0x04, 0xFF })
            {
                packet.Receiver(b);
            }
            Assert.Equal(new byte[] { 0x04, 0xFF }, received);
        }
    }
}
