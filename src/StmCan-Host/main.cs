/*
 * Checks a .wfm firmware file's 60-byte header, shows the machine and version it names, and on
 * Update sends everything after the header to STM32Downloader on the port chosen in comManager1.
 * The chosen path is kept in the registry value "path" and checked again silently at start-up, and
 * the start-up folder is written as "installPath". Downloader events reach the message label and
 * progress bar through BeginInvoke. Packet turns incoming serial bytes into two-byte replies
 * framed by 0xEB 0xA5. Dragging the title panel moves the window.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Management;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.ComponentModel;

namespace TALRENOR
{
    /// Description of main.
    public partial class main : Form
    {
        MostRecentFiles mostRecentFiles;
        String mLastFile = null;
        bool downloadError = false;
        Process p;
        String tempPath;
        /// <summary>
        /// Negated click position inside the title panel; added to the screen mouse position it
        /// gives the new form location.
        /// </summary>
        private Point mouseOff;//鼠标移动位置变量
        private bool leftFlag;//标签是否为左键
        ResourceManager rm = null;
        /// <summary>
        /// Result of the latest ParseWFM; btDownload_Click refuses to download while it is false.
        /// </summary>
        bool wfmFileOK;
        STM32Downloader downloader;
        public RegistryKey baseKey;
        public main()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
            baseKey = TALRENOR.Custom.BaseKey;
            baseKey.SetValue("installPath", Application.StartupPath);
            ////////////////////////////
            /// 根据选择的语言初始化界面
            /////////////////////////////
            rm = Program.LangRM();
            downloader = new STM32Downloader();
            downloader.SendOnePageSucces += new EventHandler(Downloader_SendOnePageSucces);
            downloader.EventDownloadMesage += Downloader_EventDownloadMesage;

            // Every label text and status message is looked up by key in the language resources.
            btChoice.Text = rm.GetString("Path");
            lPath.Text = rm.GetString("PathMsg");
            lMB.Text = rm.GetString("MBType");
            lTitle.Text = rm.GetString("Title");
            btDownload.Text = rm.GetString("Update");
            btClose.Text = rm.GetString("Close");
            lMessage.Text = "";
            //////////////////////////////
            tbFilename.Text = (string)baseKey.GetValue("path");
            // Checks the remembered file without message boxes, so a missing or stale path at
            // start-up only makes Update show MSG7.
            wfmFileOK = ParseWFM(tbFilename.Text, false);
        }


        private void Downloader_EventDownloadMesage(string action)
        {
            // BeginInvoke queues the label update on the form's thread without blocking the
            // caller.
            this.BeginInvoke((MethodInvoker)delegate()
            {
                lMessage.Text = action;
            });
        }

        private void Downloader_SendOnePageSucces(object sender, EventArgs e)
        {
            this.BeginInvoke((MethodInvoker)delegate()
            {
                lMessage.Text = rm.GetString("MSG9");
                // Maximum is length / 512 rounded down while pages round up: 1300 bytes gives
                // Maximum 2 but 3 page events, so the third increment is skipped.
                if (pBar.Value < pBar.Maximum)
                {
                    pBar.Value++;
                }
            });
        }

        private void btDownload_Click(object sender, EventArgs e)
        {
            if (tbFilename.Text != "" && wfmFileOK == true)
            {
                // Download pumps messages with DoEvents while it waits, so the button is disabled
                // to keep a second click from starting a nested download.
                btDownload.Enabled = false;
                pBar.Value = 0;
                lMessage.Text = rm.GetString("MSG8");
                downloadError = false;
                DownloadSTM32(comManager1.COM);
                btDownload.Enabled = true;
            }
            else
            {
                lMessage.Text = rm.GetString("MSG7");
            }

        }

        void DownloadSTM32(String port)
        {
            System.IO.FileInfo FI = new System.IO.FileInfo(tbFilename.Text);
            // The payload is the file minus its 60-byte header; ParseWFM checked that the header's
            // length field equals this value.
            uint dataLength = Convert.ToUInt32(FI.Length - 60);

            pBar.Maximum = (int)(dataLength / 512);
            pBar.Value = 0;

            //STM32
            FileStream fs = new System.IO.FileStream(tbFilename.Text, FileMode.Open);
            BinaryReader br = new System.IO.BinaryReader(fs);
            Byte[] data = new Byte[dataLength];
            // The first read consumes the header into the start of the array, and the second
            // overwrites it with the bytes that follow the header.
            br.Read(data, 0, 60);
            br.Read(data, 0, data.Length);
            br.Close();
            fs.Close();
            // A failed download is tried once more with the same data. When both fail, the second
            // attempt's ErrorMessage is shown.
            if (downloader.Download(comManager1.COM, data, dataLength) == true)
            {
                lMessage.Text = rm.GetString("MSG1");
            }
            else if(downloader.Download(comManager1.COM, data, dataLength) == true)
            {
                lMessage.Text = rm.GetString("MSG1");
            }
            else
            {
                lMessage.Text = downloader.ErrorMessage;
            }
        }


        private void btClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

       

        /// 鼠标按下
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Example: pressing at (50, 10) in the panel and then moving the mouse to screen
                // (400, 300) puts the form at (350, 290).
                mouseOff = new Point(-e.X, -e.Y); //得到变量的值
                leftFlag = true;
            }
        }

        /// 鼠标移动
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (leftFlag)
            {
                Point mouseSet = Control.MousePosition;
                mouseSet.Offset(mouseOff.X, mouseOff.Y);  //设置移动后的位置
                Location = mouseSet;
            }
        }

        /// 鼠标放开
        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            if (leftFlag)
            {
                leftFlag = false;//标签值置否
            }
        }
        void btChoice_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgOpen = new OpenFileDialog();
            dlgOpen.DefaultExt = ".wfm";
            dlgOpen.Filter = "WFM files (*.wfm)|*.wfm|All files (*.*)|*.*";
            if (dlgOpen.ShowDialog() == DialogResult.OK)
            {
                tbFilename.Text = dlgOpen.FileName;
                // The path is saved before it is checked, so an invalid choice is still reloaded
                // at the next start-up.
                baseKey.SetValue("path", tbFilename.Text);

                // Unlike at start-up, problems with the file are reported in message boxes here.
                wfmFileOK = ParseWFM(dlgOpen.FileName, true);
            }
        }

        /// 检查wfm文件,存在MCU类型+版本号+大小
        bool ParseWFM(String filename, bool ShowError)
        {
            // Returns false for an empty name, a missing file, a file over 8 MiB (8,388,608
            // bytes), an unknown format tag, a length mismatch or any exception. Message boxes
            // appear only when ShowError is true.
            if (String.IsNullOrEmpty(filename))
            {
                return false;
            }
            if (File.Exists(filename) == false)
            {
                if (ShowError == true)
                {
                    MessageBox.Show("无法读取" + Path.GetFileName(openFileDialog1.FileName));
                }
                return false;
            }
            try
            {
                System.IO.FileInfo FI = new System.IO.FileInfo(filename);
                if (FI.Length > 8 * 1024 * 1024)
                {
                    if (ShowError == true)
                    {
                        MessageBox.Show("文件过大");
                    }
                    return false;
                }
                uint dataLength = Convert.ToUInt32(FI.Length);

                //STM32
                FileStream fs = new System.IO.FileStream(filename, FileMode.Open);
                BinaryReader br = new System.IO.BinaryReader(fs);
                // Header layout: bytes 0-5 format tag, 6-9 payload length, 10-29 machine name,
                // 30-39 version; bytes 40-59 are read but not used here.
                byte[] data = new Byte[60];
                br.Read(data, 0, data.Length);
                br.Close();
                fs.Close();
                //文件头标识
                byte[] sbyteFormat = new Byte[6];
                byte[] sbytelen = new Byte[4];
                byte[] sbyteMcu = new Byte[20];
                byte[] sbyteVersion = new Byte[10];
                Buffer.BlockCopy(data, 0, sbyteFormat, 0, 6);
                Buffer.BlockCopy(data, 6, sbytelen, 0, 4);
                Buffer.BlockCopy(data, 10, sbyteMcu, 0, 20);
                Buffer.BlockCopy(data, 30, sbyteVersion, 0, 10);

                System.Text.Encoding byteConverter = System.Text.Encoding.ASCII;
                string format = byteConverter.GetString(sbyteFormat);
                // Read in BitConverter's machine byte order.
                uint package = BitConverter.ToUInt32(sbytelen, 0);
                // ASCII decoding keeps any padding bytes of the fixed-width field, so they end up
                // in the text boxes as they are.
                string machine = byteConverter.GetString(sbyteMcu);
                string version = byteConverter.GetString(sbyteVersion);

                if ((format != "WFM1.0") && (format != "WFM2.0"))
                {
                    if (ShowError == true)
                    {
                        MessageBox.Show("不支持的文件格式");
                    }
                    return false;
                }

                // The length field must equal the file size minus the header: a 1060-byte file
                // must declare 1000.
                if (package != (dataLength - 60))
                {
                    if (ShowError == true)
                    {
                        MessageBox.Show("文件大小错误");
                    }
                    return false;
                }
                // The text boxes change only after both checks pass.
                tbMachine.Text = machine;
                tbVersion.Text = version;
            }
            catch (Exception e)
            {
                if (ShowError == true)
                {
                    MessageBox.Show(e.Message);
                }
                return false;
            }

            return true;
        }
    }


    /// Check the start transmission bytes, and unwrap the data bytes from
    /// packet.
    public class Packet
    {
        /// Packet received event
        public event EventHandler DataReceived;

        /// Start byte 1
        public const byte START_BYTE1 = 0xEB;

        /// Start byte 2
        public const byte START_BYTE2 = 0xA5;

        /// Max payload length
        private const byte MAX_PACKET_PAYLOAD = 0xFF;

        /// Class constructor
        public Packet()
        {
            // Sized for 255 bytes, though Receiver emits a packet after two.
            payload = new byte[MAX_PACKET_PAYLOAD];
            this.Reset();
        }

        /// <summary>
        /// Returns a copy of the bytes collected so far; DataReceived handlers call it before Reset
        /// clears the length.
        /// </summary>
        public byte[] Payload()
        {
            byte[] data = new byte[this.length];
            for (int i = 0; i < this.length; i++)
            {
                data[i] = this.payload[i];
            }
            return data;
        }

        public PS State
        {
            get
            {
                return this.state;
            }
        }
        /// Reset packet
        public void Reset()
        {
            this.length = 0;
            this.state = PS.PS_START;
        }

        /// Get one char from the packet
        /// Data char
        public void Receiver(byte data)
        {
            // Expects 0xEB, then 0xA5, then two payload bytes. A byte that breaks the start
            // sequence is dropped and is not re-checked as a new 0xEB, so in EB EB A5 the second
            // EB resets the framer.
            if (this.state == PS.PS_START)
            {
                if (data == START_BYTE1)
                {
                    this.state = PS.PS_HEAD;
                    return;
                }
                this.Reset();
            }
            else if (this.state == PS.PS_HEAD)
            {
                if (data == START_BYTE2)
                {
                    this.state = PS.PS_PAYLOAD;
                    return;
                }
                this.Reset();
            }
            else if (state == PS.PS_PAYLOAD)
            {
                this.payload[this.length] = data;
                this.length += 1;
                // Payloads are a fixed two bytes, so length never passes 2 and stays within the
                // buffer.
                if (this.length >= 2)
                {
                    if (this.DataReceived != null)
                    {
                        this.DataReceived(this, null);
                    }
                    // Reset comes after the event so handlers still see the full payload.
                    this.Reset();
                }
            }
        }

        /// Data length
        private byte length;

        /// Data buffer
        private byte[] payload;
        /// Current state
        private PS state;
    }
}
