/*
 * Wraps one serial port to a sign device: it sends short "!...;" commands and turns incoming
 * "$...;" replies into AbstractResponse objects. Incoming chunks are joined in lastResponse until
 * complete replies exist. Each reply is matched against the validator prefixes and the parsed
 * object goes to DataReceived. A Status reply is also kept, so On, Color and Brightness can be
 * read without asking the device. The first connection to receive any data becomes the static
 * CurrentConnection.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Media;
using Wired_In.Properties;
using Wired_In.model;

namespace Wired_In
{
    public abstract class AbstractResponse
    {
        /// <summary>
        /// The handler treats a null result as no match and tries the next validator.
        /// </summary>
        public abstract AbstractResponse parse(String data);
    }

    public class Connection
    {
        private static Connection currentConnection = null;
        private String lastResponse = "";
        private SerialPort serialPort = null;
        /// <summary>
        /// Maps reply prefixes to the objects whose parse handles them.
        /// </summary>
        private Dictionary<String, AbstractResponse> validators = null;
        /// <summary>
        /// Last parsed Status. It is null until one arrives and again after close, and On, Color,
        /// Brightness and isValid read it.
        /// </summary>
        private Status status = null;
        public event DataReceivedDelegate DataReceived;
        
        public String Port
        {
            get;
            private set;
        }
 
        public Connection(string port, Dictionary<String, AbstractResponse> validators)
        {
            this.validators = validators;
            this.Port = port;
            tryOpen();
        }

        public void tryOpen()
        {
            // Opens only once. A failed open leaves serialPort null, so a later call retries.
            if (serialPort == null)
            {
                try
                {
                    serialPort = new SerialPort(Port);
                    // 57600 baud, 8 data bits, no parity, one stop bit and no flow control; writes
                    // give up after 1000 ms.
                    serialPort.WriteTimeout = 1000;
                    serialPort.BaudRate = 57600;
                    serialPort.DataBits = 8;
                    serialPort.StopBits = StopBits.One;
                    serialPort.Parity = Parity.None;
                    serialPort.Handshake = Handshake.None;
                    serialPort.DataReceived +=
                        new SerialDataReceivedEventHandler(DataReceivedHandler);
                    serialPort.Open();
                }
                catch (Exception)
                {
                    serialPort = null;
                }
            }
        }

        public static Connection CurrentConnection
        {
            get { return currentConnection; }
        }

        /// <summary>
        /// SerialPort raises this on a secondary thread rather than the UI thread, so DataReceived
        /// subscribers run there too.
        /// </summary>
        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            if (currentConnection == null)
            {
                currentConnection = this;
            }
            string buffer;
            String rest = "";

            SerialPort sp = (SerialPort)sender;
            buffer = sp.ReadExisting();

            // Text after the last ';' in a chunk waits for the next chunk. Example: "$c:1;$c:" is
            // handled as "$c:1;" and "$c:" waits.
            // The loop never checks index 0.
            if (!buffer.EndsWith(";"))
            {
                for (int i = buffer.Length - 1; i > 0; i--)
                {
                    if (buffer[i] == ';')
                    {
                        rest = buffer.Substring(i + 1);
                        buffer = buffer.Substring(0, i + 1);
                        break;
                    }
                }
            }

            // A chunk starting with '$' begins a new reply, and any earlier partial text is
            // dropped.
            if (buffer.StartsWith("$"))
            {
                if (!buffer.EndsWith(";"))
                {
                    lastResponse = buffer;
                    return;
                }
                else
                {
                    // we ensure lastResponse holds only what followed the last
                    // terminator ';'
                    lastResponse = rest;
                }
            }
            else {
                // A continuation chunk completes the pending reply. Example: pending "$c:" plus
                // the chunk "1;" gives "$c:1;", which is dispatched, and the text after the
                // chunk's last ';' becomes the new pending text.
                lastResponse += buffer;
                if (!lastResponse.StartsWith("$") || !lastResponse.EndsWith(";"))
                {
                    return;
                }
                buffer = lastResponse;
                lastResponse = rest;
            }

            try
            {
                // Each reply goes to the first prefix match that parses to non-null. With no
                // subscriber nothing is dispatched and status is not updated. Parse and handler
                // exceptions are swallowed, with the replies after them.
                foreach (String reply in buffer.Split(';'))
                foreach (KeyValuePair<String, AbstractResponse> p in validators)
                {
                    if (reply.StartsWith(p.Key))
                    {
                        // Split drops the ';' terminators, so one is put back before parsing.
                        AbstractResponse resp = p.Value.parse(reply + ";");
                        if (resp != null && DataReceived != null)
                        {
                            if (resp is model.Status)
                            {
                                status = resp as model.Status;
                            }
                            DataReceived(resp, this);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // swallow the exception
            }
        }

        public void requestVersion()
        {
            serialPort.Write("!info;");
        }

        public void requestStatus()
        {
            serialPort.Write("!stat;");
        }

        /// <summary>
        /// Reading uses the last Status and returns false before one arrives. Writing sends a
        /// command at once and leaves the cached value unchanged until the device reports again.
        /// </summary>
        public bool On
        {
            get
            {
                if (status == null)
                {
                    return false;
                }
                return status.On;
            }
            set
            {
                if (value)
                {
                    serialPort.Write("!on1;");
                }
                else
                {
                    serialPort.Write("!on0;");
                }
            }
        }


        /// <summary>
        /// Reads Black until a Status arrives.
        /// </summary>
        public Color Color
        {
            get
            {
                if (status == null)
                {
                    return Colors.Black;
                }
                return status.Color;
            }
            // Each channel is zero-padded to three digits, so (255, 8, 0) is sent as
            // "!rgb255008000;". Write errors are swallowed here and in no other setter.
            set
            {
                // '!rgbRRRGGGBBB;'
                String cmd = String.Format("!rgb{0:000}{1:000}{2:000};", value.R, value.G, value.B);
                try
                {
                    serialPort.Write(cmd);
                }
                catch (Exception e)
                {

                }
            }
        }



        /// <summary>
        /// Reads -1 until a Status arrives.
        /// </summary>
        public short Brightness
        {
            get
            {
                if (status == null)
                {
                    return -1;
                }
                return status.Brightness;
            }
            // Example: 50 is sent as "!brt050;".
            set
            {
                // '!brtXXX;'
                String cmd = String.Format("!brt{0:000};", value);
                serialPort.Write(cmd);
            }
        }

        public void close() 
        {
            if (serialPort != null) {
                serialPort.Close();
            }
            // Clearing status makes isValid false and sends the getters back to their defaults.
            status = null;
        }

        /// <summary>
        /// True only once a Status reply has been parsed and close has not been called since.
        /// </summary>
        public Boolean isValid()
        {
            return status != null;
        }

    }
}
