/*
 * Drives a sign over a serial port at 57600 baud, 8 data bits, no parity and one stop bit, sending
 * text commands that begin with "!" and end with ";". The port is opened in the constructor, and
 * incoming data is read and discarded.
 */
using System;
using System.IO.Ports;
using System.Windows.Media;


namespace Wired_In
{
    class WiredInSerialSign
    {
        Color _color;
        bool _on;
        public SerialPort serialPort { get; private set; }

        public WiredInSerialSign(SerialPort port)
        {
            serialPort = port;
            serialPort.BaudRate = 57600;
            serialPort.DataBits = 8;
            serialPort.StopBits = StopBits.One;
            serialPort.Parity = Parity.None;
            serialPort.Handshake = Handshake.None;
            serialPort.DataReceived +=  new SerialDataReceivedEventHandler(DataReceivedHandler);
            serialPort.Open();

        }

        /// <summary>
        /// The finalizer also closes the port when the object is collected.
        /// </summary>
        ~WiredInSerialSign()
        {
            if (serialPort != null)
            {
                serialPort.Close();
            }
        }
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                // Each channel is zero-padded to three digits, so R=255, G=0, B=16 sends
                // "!rgb255000016;".
                String command = String.Format("!rgb{0:000}{1:000}{2:000};", _color.R, _color.G, _color.B);
                serialPort.Write(command);
            }
        }

        public void close()
        {
            if (serialPort != null)
            {
                serialPort.Close();
            }
        }
        public bool On
        {
            get
            {
                return _on;
            }
            set
            {
                // The flag is stored before the write, so it holds the new value even if the write
                // throws.
                _on = value;
                if (_on)
                {
                    serialPort.Write("!on1;");
                }
                else {
                    serialPort.Write("!on0;");
                }
            }
        }

        public void requestVersion()
        {
            serialPort.Write("!info;");
        }

        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort sp = (SerialPort)sender;
            // Reading empties the receive buffer, and the text is dropped.
            sp.ReadExisting();
        }
    }
}
