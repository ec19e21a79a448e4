/*
 * Looks for a sign on the serial ports. It opens a connection on each port, asks each for its
 * version, and raises ConnectionAvailable for each reply. Until Connection.CurrentConnection is
 * set or 1000 passes have run, it retries opening and asking on the pending connections and adds
 * connections for ports that newly appear. Connections that reply are dropped from the pending
 * list. Ten seconds after the loop ends, those still pending are closed if not valid and the list
 * is emptied.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Threading;

namespace Wired_In
{
    class WiredInScanner
    {
        /// <summary>
        /// Also changed from dataReceived and from the closing thread, so every access takes its
        /// lock.
        /// </summary>
        List<Connection> availableConnections = new List<Connection>();
        public event ConnectionAvailableDelegate ConnectionAvailable;
        public void scanForConnection() {

            string[] ports = SerialPortManager.getAvailablePorts();
            if (ports.Length == 0)
            {
                return;
            }

            int length = ports.Length;
            int counter = 0;

            for (int i = 0; i < length; i++)
            {
                // Ports are skipped once a connection is current, and a failure on one port is
                // ignored so the remaining ports are still tried.
                if (Connection.CurrentConnection == null)
                {
                    string port = ports[i];
                    try
                    {
                        Connection c = SerialPortManager.getConnection(port);
                        lock (availableConnections) availableConnections.Add(c);
                        c.DataReceived += new DataReceivedDelegate(this.dataReceived);
                        c.requestVersion();
	                } catch (Exception e)
                    {
	                }
                }
            }

            int sleepTime = 500;
            // counter starts at 0 and is incremented in the test, so at most 1000 passes run.
            while (Connection.CurrentConnection == null && counter++ < 1000)
            {
                if (Connection.CurrentConnection != null)
                {
                    break;
                }

                lock (availableConnections)
                {
                    for (int i = 0; i < availableConnections.Count; i++)
                    {
                        Connection c  = availableConnections[i];
                        try
                        {
                            c.tryOpen();
                            c.requestVersion();
                        } catch(Exception e)
                        {

                        }
                    }
                }

                // increase sleeptime - slow down!
                if(counter % 10 == 0) {
                    // Every tenth pass adds 10 ms: passes 1 to 9 sleep 500 ms, pass 10 sleeps 510
                    // ms, and pass 1000 sleeps 1500 ms.
                    sleepTime += 10;
                }

                // scan for new connections
                ports = SerialPortManager.getAvailablePorts();
                foreach (string port in ports)
                {
                    bool found = false;
                    lock (availableConnections)
                    {
                        for (int j = 0; j < availableConnections.Count; j++)
                        {
                            if (availableConnections[j].Port == port)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        try
                        {
                            Connection c = SerialPortManager.getConnection(port);
                            lock (availableConnections) availableConnections.Add(c);
                            c.DataReceived += new DataReceivedDelegate(this.dataReceived);
                            c.requestVersion();
                        }
                        catch (Exception e)
                        {
                        }
                    }
                }

                Thread.Sleep(sleepTime);
            }

            // Closing runs on its own thread so the scan returns without waiting the ten seconds.
            Thread closeThread = new Thread(this.closeInvalidConnections);
            closeThread.Start();
        }


        private void closeInvalidConnections() {
            // Replies that arrive during this wait remove their connections from the list, so
            // those connections are not closed here.
            Thread.Sleep(10000);
            lock (availableConnections)
            {
                for (int i = 0; i < availableConnections.Count; i++)
                {

                    Connection connection = availableConnections[i];
                    if (!connection.isValid())
                    {
                        connection.close();
                    }
                }

                availableConnections.Clear();
            }
        }

        private void dataReceived(AbstractResponse response, Connection connection)
        {
            // A null response still detaches the handler and drops the connection, but it does not
            // raise the event.
            if (response != null && ConnectionAvailable != null)
            {
                ConnectionAvailable(connection, response);
            }
            connection.DataReceived -= new DataReceivedDelegate(this.dataReceived);
            lock (availableConnections) availableConnections.Remove(connection);
        }
    }
}
