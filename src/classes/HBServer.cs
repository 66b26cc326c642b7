/*
 * Listens for UDP datagrams from devices and answers some of them with fixed acknowledgement
 * bytes. Only one receive is pending at a time: OnStarted arms it, and after each datagram either
 * OnSent re-arms it once the reply goes out, or OnReceived re-arms it at once. Datagrams of
 * exactly 239 bytes are parsed into a DeviceHeartbeat, logged, acknowledged and passed to
 * OnProgressUpdate subscribers.
 */
using LT.NASetup64.ZoneController;

using LT.NASetup64.ZoneController.Classes;

using NetCoreServer;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;


using System.ComponentModel;
using System.Timers;

using log4net;



namespace ZoneController.classes
{
    public class HBServer : UdpServer
    {
        private static NASetup64 _nasetup64 = new NASetup64();
        public ObservableCollection<DeviceHeartbeat> devices = new ObservableCollection<DeviceHeartbeat>();

        private static ILog BLog = LogManager.GetLogger("Meldeza.Heatbeat");

        public delegate void ProgressUpdate(LT.NASetup64.ZoneController.Classes.DeviceHeartbeat value);
        /// <summary>
        /// Called from OnReceived itself, right after the acknowledgement send has been started.
        /// </summary>
        public event ProgressUpdate OnProgressUpdate;

        private BackgroundWorker worker;

        public HBServer(IPAddress address, int port) : base(address, port) { }

        public void AddWorker(BackgroundWorker _w)
        {
            worker = _w;
        }

        protected override void OnStarted()
        {
            ReceiveAsync();
        }

        protected override void OnReceived(EndPoint endpoint, byte[] buffer,long offset, long size)
        {

            DateTime today = DateTime.Now;
            Console.Write(today);
            // For an IPv4 endpoint the text is address:port, so p1[0] is the sender address and
            // p1[1] its port.
            string[] p1 = endpoint.ToString().Split(":");
            Console.Write(" Received broadcast from " + p1[0] + ":" + p1[1] );
            BLog.Info(" Received broadcast from " + p1[0] + ":" + p1[1] + " " + size.ToString() + " bytes");
            Console.WriteLine(" " + size.ToString() + " bytes");
            
            if ( size == 239 )
            {
                //Device initial broadcast
                Console.WriteLine("Send Initial Ack");
                BLog.Info("Send initial Ack");

                DeviceHeartbeat dhb = new DeviceHeartbeat(buffer, p1[0]);
                BLog.Info("--------------------------");
                BLog.Info("Mac = " + dhb.Mac);
                BLog.Info("IP = " + dhb.LocalIP);
                BLog.Info("Name = " + dhb.DeviceName);
                BLog.Info("Version " + dhb.FirmwareVersion);
                BLog.Info("Number " + dhb.DeviceNumber);
                BLog.Info("--------------------------");
                // Sends the first 13 bytes of hb_initial_ack back to the sender.
                SendAsync(endpoint, DeviceHeartbeat.hb_initial_ack, 0, 13);
                OnProgressUpdate(dhb);

            }
            else  if ( size == 136 )
            {
                //Device broadcast after 
                Console.WriteLine("Send additional ACK");
                BLog.Info("Send additional ACK");
                // The first 80 bytes of hb_full_ack go back with no heartbeat parsed and no event
                // raised.
                SendAsync(endpoint, DeviceHeartbeat.hb_full_ack, 0, 80);  //send acknoledge

            }
            else
            {
                // No reply is sent here, so OnSent will not run; without this call the server
                // would stop receiving.
                ReceiveAsync(); //receive next message
            }


        }

        protected override void OnSent(EndPoint endpoint, long sent)
        {
            ReceiveAsync(); // Receive next message

        }

        /// <summary>
        /// Logs only; no new receive is armed here.
        /// </summary>
        protected override void OnError(SocketError error)
        {
            Console.WriteLine($"Echo UDP server caught an error with code {error}");
            BLog.Info($"Echo UDP server caught an error with code {error}");
        }

    }
}
