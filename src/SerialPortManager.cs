/*
 * Lists serial port names and opens a Connection on one of them with parsers for two reply
 * prefixes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO.Ports;
using Wired_In.model;

namespace Wired_In
{
    class SerialPortManager
    {
        public static String[] getAvailablePorts() {
            String[] ports = SerialPort.GetPortNames();
            // A null result becomes an empty array, so callers can always enumerate.
            if (ports == null) {
                return new String[0];
            }
            return ports;
        }

        public static Connection getConnection(String port)
        {
            Dictionary<String, AbstractResponse> validators = 
                new Dictionary<String, AbstractResponse>();
            // "$c:" replies parse as Status, which the connection caches; "$WiredIn:" replies
            // parse as Info.
            validators.Add("$c:", new Status());
            validators.Add("$WiredIn:", new model.Info());
            return new Connection(port, validators);
        }
    }
}
