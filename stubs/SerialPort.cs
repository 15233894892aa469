// Stand-in: a replacement of System.IO.Ports.SerialPort for Mono, compiled into the program
// where the OS is not Windows (Mono 6.8's class can't set ReceivedBytesThreshold, 500000 baud
// or DTR on a pseudo-terminal, and raises no DataReceived). Only the members the program calls:
// real I/O on the named tty through libc, its line set by stty, a reader thread that queues
// what arrives and raises DataReceived.
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.IO.Ports
{
    public class SerialPort
    {
        public event SerialDataReceivedEventHandler DataReceived;

        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public int ReceivedBytesThreshold { get; set; }
        public string PortName { get; set; }

        public bool DtrEnable
        {
            // While the port is closed, a value set here is dropped and is not applied on Open.
            // .NET keeps such a value for the next Open, and it also has a getter, which this stub
            // lacks.
            set { SetModemLine(TIOCM_DTR, value); }
        }

        public bool RtsEnable
        {
            set { SetModemLine(TIOCM_RTS, value); }
        }

        public bool IsOpen
        {
            get { return fd >= 0; }
        }

        public int BytesToRead
        {
            get { lock (received) return received.Count; }
        }

        public static string[] GetPortNames()
        {
            List<string> names = new List<string>();
            foreach (string pattern in new string[] { "ttyS*", "ttyUSB*", "ttyACM*" })
            {
                names.AddRange(Directory.GetFiles("/dev", pattern));
            }
            return names.ToArray();
        }

        public void Open()
        {
            int handle = open(PortName, O_RDWR | O_NOCTTY);
            if (handle < 0)
            {
                throw new IOException("Can't open " + PortName + ", errno " + Marshal.GetLastWin32Error());
            }
            fd = handle;
            // Properties left unset go to stty as they are, giving 0 baud and cs0, where .NET
            // defaults to 9600 baud and 8 data bits.
            string settings = string.Format("-F {0} {1} cs{2} {3} {4} raw -echo min 0 time 1", PortName, BaudRate, DataBits,
                Parity == Parity.None ? "-parenb" : Parity == Parity.Odd ? "parenb parodd" : "parenb -parodd",
                StopBits == StopBits.Two ? "cstopb" : "-cstopb");
            Process stty = Process.Start(new ProcessStartInfo("stty", settings) { UseShellExecute = false });
            stty.WaitForExit();
            if (stty.ExitCode != 0)
            {
                Close();
                throw new IOException("Can't set " + PortName + " to " + settings);
            }
            reader = new Thread(ReadLoop) { IsBackground = true };
            reader.Start();
        }

        public void Close()
        {
            int handle = fd;
            fd = -1;
            if (reader != null)
            {
                reader.Join();
            }
            reader = null;
            close(handle);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                byte[] rest = new byte[count];
                Buffer.BlockCopy(buffer, offset, rest, 0, count);
                int written = write(fd, rest, (IntPtr)count).ToInt32();
                if (written < 0)
                {
                    throw new IOException("Can't write to " + PortName + ", errno " + Marshal.GetLastWin32Error());
                }
                offset += written;
                count -= written;
            }
        }

        /// <summary>
        /// Returns 0 at once when nothing is queued, unlike .NET, which blocks until a byte arrives
        /// or throws when the read timeout runs out.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            lock (received)
            {
                int n = Math.Min(count, received.Count);
                for (int i = 0; i < n; i++)
                {
                    buffer[offset + i] = received.Dequeue();
                }
                return n;
            }
        }

        void ReadLoop()
        {
            byte[] chunk = new byte[4096];
            int handle = fd;
            while (fd == handle)
            {
                int n = read(handle, chunk, (IntPtr)chunk.Length).ToInt32();
                if (n <= 0)
                {
                    Thread.Sleep(n < 0 ? 100 : 0);
                    continue;
                }
                lock (received)
                {
                    for (int i = 0; i < n; i++)
                    {
                        received.Enqueue(chunk[i]);
                    }
                }
                if (DataReceived != null && BytesToRead >= ReceivedBytesThreshold)
                {
                    // Raised with null event arguments, where .NET passes a
                    // SerialDataReceivedEventArgs.
                    DataReceived(this, null);
                }
            }
        }

        void SetModemLine(int line, bool on)
        {
            if (fd >= 0)
            {
                ioctl(fd, on ? TIOCMBIS : TIOCMBIC, ref line);
            }
        }

        volatile int fd = -1;
        Thread reader;
        readonly Queue<byte> received = new Queue<byte>();

        const int O_RDWR = 2, O_NOCTTY = 0x100;
        const int TIOCMBIS = 0x5416, TIOCMBIC = 0x5417, TIOCM_DTR = 0x002, TIOCM_RTS = 0x004;

        [DllImport("libc", SetLastError = true)]
        static extern int open(string path, int flags);
        [DllImport("libc")]
        static extern int close(int fd);
        [DllImport("libc", SetLastError = true)]
        static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)]
        static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")]
        static extern int ioctl(int fd, int request, ref int arg);
    }
}
