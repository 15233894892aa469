/*
 * A user control with two combo boxes side by side: one for the port, filled with the serial port
 * names the system reports when the control is built, and one for the baud rate, which gets no
 * items. COM and Baud read and write the boxes' text, so a typed value counts as much as a listed
 * one.
 */
using System.IO.Ports;
using System.Windows.Forms;

namespace TALRENOR
{
    /// Serial port choice: the port (listed or typed) and the baud rate.
    public class ComManager : UserControl
    {
        ComboBox cbCOM = new ComboBox();
        ComboBox cbBaud = new ComboBox();

        public ComManager()
        {
            cbCOM.Name = "cbCOM";
            cbCOM.Location = new System.Drawing.Point(0, 6);
            cbCOM.Size = new System.Drawing.Size(240, 20);
            cbCOM.Items.AddRange(SerialPort.GetPortNames());
            cbBaud.Name = "cbBaud";
            cbBaud.Location = new System.Drawing.Point(250, 6);
            cbBaud.Size = new System.Drawing.Size(110, 20);
            Controls.Add(cbCOM);
            Controls.Add(cbBaud);
        }

        /// The port that the download opens
        public string COM
        {
            get { return cbCOM.Text; }
            set { cbCOM.Text = value; }
        }

        public string Baud
        {
            get { return cbBaud.Text; }
            set { cbBaud.Text = value; }
        }
    }
}
