/*
 * Flashes a firmware image to an STM32 bootloader over a serial port at 500000 baud in a fixed
 * sequence: wait for the device's 0x55 0xAA announcement, handshake, erase, announce the page
 * count, send 512-byte pages one at a time, then send the run command twice. Download drives the
 * sequence on the calling thread. Before each step it sets mState, then busy-waits with
 * Application.DoEvents until mState changes. Replies arrive on the serial event thread and pass
 * byte by byte through the Packet framer, and InPacket_DataReceived turns each two-byte reply into
 * the next mState. When no reply comes, the 25-second timer's Tick is what ends a wait.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Text;
using ZensaBex;

namespace TALRENOR
{
    class STM32Downloader
    {

        /// Serial port handle
        SerialPort mSerial = null;
        /// <summary>
        /// Byte count and scratch buffer of the latest serial read; each DataReceived call rewrites
        /// both.
        /// </summary>
        int mBytesToRead;
        byte[] mBuffer = null;
        /// <summary>
        /// Polled by Download's wait loops and written by the reply handler on the serial thread,
        /// and by the timer Tick on timeout.
        /// </summary>
        STM32Status mState;
        /// <summary>
        /// A Forms timer ticks on the UI thread, so a timeout can only fire while a wait loop is
        /// pumping messages with DoEvents.
        /// </summary>
        System.Windows.Forms.Timer mTimer;//超时处理
        Packet inPacket;

        /// <summary>
        /// Images are always sent in whole pages of this size, padded at the end.
        /// </summary>
        const int PAGE_SIZE = 512;

        /// <summary>
        /// Raised with null EventArgs after each page the device acknowledges.
        /// </summary>
        public event EventHandler SendOnePageSucces;
        /// <summary>
        /// Receives short progress texts such as "bootloader found" and "Erasing flash".
        /// </summary>
        public event OnDownloadMessage EventDownloadMesage;

        /// <summary>
        /// Serializes serial reads so two DataReceived calls never feed the Packet framer at the
        /// same time.
        /// </summary>
        System.Threading.Mutex mut = new System.Threading.Mutex();


        string errorMessage = "";
        /// <summary>
        /// Wires the reply framer to the state handler and prepares a stopped timer, which Download
        /// starts and stops around each wait.
        /// </summary>
        public STM32Downloader()
        {
            inPacket = new Packet();
            inPacket.DataReceived += new EventHandler(InPacket_DataReceived);
            this.mTimer = new System.Windows.Forms.Timer();
            this.mTimer.Enabled = false;
            this.mTimer.Interval = 25000;
            this.mTimer.Tick += new EventHandler(this.mTimer_Tick);
        }

        /// <summary>
        /// Picks the next state from the current one: in Lost, 0x55 0xAA gives Connecting; in
        /// Connecting, 0x01 0xFF gives Idel; any other reply in those two states gives Error.
        /// </summary>
        void InPacket_DataReceived(object sender, EventArgs e)
        {
            byte[] data = inPacket.Payload();
            if (data.Length >= 2)
            {
                if (mState == STM32Status.Lost)
                {
                    if (data[0] == 0x55 && data[1] == 0xAA)
                    {
                        mState = STM32Status.Connecting;
                    }
                    else
                    {
                        mState = STM32Status.Error;
                    }
                }
                else if (mState == STM32Status.Connecting)
                {
                    if (data[0] == 0x01 && data[1] == 0xFF)
                    {
                        mState = STM32Status.Idel;
                    }
                    else
                    {
                        mState = STM32Status.Error;
                    }
                }
                else
                {
                    // In the erase and page states, 0x02 0xFF acknowledges an erase and 0x04 0xFF
                    // a page or the page-count announcement.
                    if (data[0] == 0x02 && data[1] == 0xFF)
                    {
                        mState = STM32Status.Idel;
                    }
                    else if (data[0] == 0x04 && data[1] == 0xFF)
                    {
                        mState = STM32Status.Idel;
                    }
                    else if (data[0] == 0x02 || data[0] == 0x04)
                    {
                        mState = STM32Status.Error;
                    }
                }
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
        }



        bool OpenSerialPort(string PortName, int BaudRate, int DataBits, System.IO.Ports.StopBits StopBit, System.IO.Ports.Parity parity)
        {
            try
            {
                mSerial = new SerialPort();
                mSerial.DataReceived += mSerial_DataReceived;
                mSerial.BaudRate = BaudRate;
                mSerial.DataBits = DataBits;
                mSerial.Parity = parity;
                mSerial.StopBits = StopBit;
                // A threshold of 1 raises DataReceived as soon as one byte arrives, so two-byte
                // replies are not held back.
                mSerial.ReceivedBytesThreshold = 1;
                mSerial.PortName = PortName;

                mSerial.Open();

                // After opening, DTR and RTS are raised for about 100 ms and then dropped;
                // Download waits for 0x55 0xAA only after this.
                System.Threading.Thread.Sleep(100);
                mSerial.DtrEnable = true;
                mSerial.RtsEnable = true;
                System.Threading.Thread.Sleep(100);
                mSerial.DtrEnable = false;
                mSerial.RtsEnable = false;

                return true;
            }
            catch (Exception e)
            {
                ShowError("无法打开" + PortName, e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Detaches the handler and drops the port so the next Download opens a fresh SerialPort;
        /// returns true also when no port is held.
        /// </summary>
        bool CloseSerialPort()
        {
            try
            {
                if (mSerial != null)
                {
                    if (mSerial.IsOpen)
                    {
                        mSerial.Close();
                    }
                    mSerial.DataReceived -= mSerial_DataReceived;
                    mSerial = null;
                }
                return true;
            }
            catch (Exception e)
            {
                ShowError("无法关闭串口", e.ToString());
            }
            return false;
        }

        public bool Download(string port, byte[] buffer, long length)
        {
            // Lost must be set before the port opens, because the announcement may arrive during
            // the pauses inside OpenSerialPort.
            mState = STM32Status.Lost;
            if (OpenSerialPort(port, 500000, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None) == false)
            {
                this.errorMessage = "Can't open com port " + port;
                return false;
            }
            this.mTimer.Start();
            while (mState == STM32Status.Lost) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(10); }
            this.mTimer.Stop();

            if (mState == STM32Status.Error)
            {
                this.errorMessage = "Can't connect to bootloader";
                CloseSerialPort();
                return false;
            }
            if (EventDownloadMesage != null) EventDownloadMesage("bootloader found");
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(100);
            // Set before the handshake is written so its reply is judged in the Connecting state.
            mState = STM32Status.Connecting;
            SendShakeHand();
            this.mTimer.Start();
            while (mState == STM32Status.Connecting) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            this.mTimer.Stop();
            if (mState == STM32Status.Error)
            {
                this.errorMessage = "Can't connect to bootloader";
                CloseSerialPort();
                return false;
            }
            if (EventDownloadMesage != null) EventDownloadMesage("bootloader connected");

            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(100);




            mState = STM32Status.Erase;
            SendEraseFlash();
            if (EventDownloadMesage != null) EventDownloadMesage("Erasing flash");
            this.mTimer.Start();
            while (mState == STM32Status.Erase) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            this.mTimer.Stop();
            // Compared with Idel because only 0x02 0xFF ends the erase well; Error comes from a
            // bad reply or the timeout.
            if (mState != STM32Status.Idel)
            {
                this.errorMessage = "Erase flash fail";
                CloseSerialPort();
                return false;
            }

            if (EventDownloadMesage != null) EventDownloadMesage("Downloading");
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(100);





            // Rounds up: a length of 1300 gives 1300 / 512 = 2 full pages plus 276 bytes left
            // over, so 3 pages.
            int pagecount = (int)(length / PAGE_SIZE) + ((length % PAGE_SIZE) > 0 ? 1 : 0);
            int page = 0;

            // No reply is awaited for the announcement; the first page follows after a 100 ms
            // pause.
            SendBeginFlash(pagecount);
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(100);

            for (page = 0; page < pagecount && mState != STM32Status.Error; page++)
            {
                byte[] sendData = new byte[PAGE_SIZE];
                // For 1300 bytes, page 2 takes 1300 - 1024 = 276 image bytes, and the loop below
                // fills bytes 276 to 511 with 0xFF.
                long dataleft = (length - (page * PAGE_SIZE)) < PAGE_SIZE ? (length - (page * PAGE_SIZE)) : PAGE_SIZE;
                Buffer.BlockCopy(buffer, page * PAGE_SIZE, sendData, 0, (int)dataleft);
                for (long i = dataleft; i < PAGE_SIZE; i++)
                {
                    sendData[i] = 0xFF;
                }
                // Flash is set before the write so this page's 0x04 0xFF reply can move the state
                // back to Idel.
                mState = STM32Status.Flash;
                mSerial.Write(sendData, 0, PAGE_SIZE);
                this.mTimer.Start();
                while (mState == STM32Status.Flash) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                this.mTimer.Stop();
                if (mState != STM32Status.Idel)
                {
                    this.errorMessage = "Flashing fail";
                    CloseSerialPort();
                    return false;
                }
                //发送一页成功
                if (SendOnePageSucces != null)
                {
                    SendOnePageSucces(this, null);
                }
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            // Catches an Error set outside a page wait, such as a bad reply to the page-count
            // announcement that stops the loop before any page is sent.
            if (mState != STM32Status.Idel)
            {
                this.errorMessage = "Flashing fail";
                CloseSerialPort();
                return false;
            }
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(100);
            // The run command is sent twice with pauses. No reply is awaited, and each call sets
            // mState to Lost.
            RunFirmware();
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(100);
            RunFirmware();
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(100);
            // On success the port is still closed, and a close failure alone turns the result into
            // false.
            if (!CloseSerialPort())
            {
                this.errorMessage = "Can't close com port " + port;
                return false;
            }
            return true;
        }

        void Reset()
        {
            PayloadStruct reset = new PayloadStruct(0xF2);
            byte[] buffer = reset.Buffer();
            mSerial.Write(buffer, 0, buffer.Length);
            mState = STM32Status.Lost;
        }

        void RunFirmware()
        {
            PayloadStruct run = new PayloadStruct(0xF3);
            byte[] buffer = run.Buffer();
            mSerial.Write(buffer, 0, buffer.Length);
            mState = STM32Status.Lost;
        }

        void SendShakeHand()
        {
            PayloadStruct shake = new PayloadStruct(0x01);
            byte[] buffer = shake.Buffer();
            mSerial.Write(buffer, 0, buffer.Length);
        }

        void SendEraseFlash()
        {
            PayloadStruct erase = new PayloadStruct(0x02);
            byte[] buffer = erase.Buffer();
            mSerial.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Payload is 0x04 followed by the page count as four bytes in BitConverter's machine byte
        /// order; 3 pages on a little-endian host gives 04 03 00 00 00.
        /// </summary>
        void SendBeginFlash(long pagecount)
        {
            byte[] a = BitConverter.GetBytes((UInt32)pagecount);
            byte[] flashlength = new byte[5];
            flashlength[0] = 0x04;
            Buffer.BlockCopy(a, 0, flashlength, 1, a.Length < 4 ? a.Length : 4);
            PayloadStruct begin = new PayloadStruct(flashlength);
            byte[] buffer = begin.Buffer();
            mSerial.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Drains every byte available now and feeds each to the framer, which may run
        /// InPacket_DataReceived before this returns.
        /// </summary>
        void mSerial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            mut.WaitOne();
            this.mBytesToRead = mSerial.BytesToRead;
            this.mBuffer = new byte[mBytesToRead];
            mSerial.Read(this.mBuffer, 0, this.mBytesToRead);
            for (int i = 0; i < mBytesToRead; i++)
            {
                inPacket.Receiver(this.mBuffer[i]);
            }
            mut.ReleaseMutex();
        }
        /// <summary>
        /// Forces Error so whichever wait loop is running exits and Download reports failure.
        /// </summary>
        private void mTimer_Tick(object sender, EventArgs e)
        {
            mState = STM32Status.Error;
        }


        static void ShowError(string message, string details)
        {
        }
    }

}
