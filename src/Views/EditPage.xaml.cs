/*
 * Reads one networked device's settings into a WPF form, lets the user edit them, and writes them
 * back to the device. The device object comes from a DeviceInfo, from a heartbeat IP lookup, or
 * later from Load. It is held in deviceEx2, and every write path reads from there. The flow is
 * Connect, then Load to fill the controls. Modify copies changed controls into deviceEx2, asks for
 * a login, then writes and logs out. The form also manages two per-device lists stored in SQLite
 * and keyed by MAC: a multicast directory and a contact directory. Users can reorder them by
 * dragging, save them, reset them to defaults stored under DEFAULTMAC, and push them to the device
 * by IP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZoneController.classes;
using LT.NASetup64.ZoneController;
using System.Text.RegularExpressions;

using MaterialDesignThemes.Wpf;
using LT.NASetup64.ZoneController.Classes;
using BespokeFusion;
using System.Collections.ObjectModel;
using ZoneController.Database.Entity;
using ZoneController.Database;
using Microsoft.EntityFrameworkCore;
using System.Reflection;
using WPF.UI.Common;
using log4net;
using DeviceHeartbeat = LT.NASetup64.ZoneController.Classes.DeviceHeartbeat;






namespace ZoneController.Views
{
    /// <summary>
    /// Interaction logic for EditPage.xaml
    /// </summary>
    public partial class EditPage : Window
    {
        /// <summary>
        /// Static, so every EditPage in the process shares one value, and the last constructor or
        /// lookup that assigns it wins. Connect's broadcast read uses it, so a window built with
        /// EditPage() relies on whatever another window left here.
        /// </summary>
        static DeviceInfo deviceInfo;
        /// <summary>
        /// The device object being edited. Load sets it, modify_button_Click changes it in place
        /// through setters, and button_load_Click replaces it. The save, file and directory
        /// handlers all read it, so it must be set before any of them run.
        /// </summary>
        DeviceEx2 deviceEx2;
        /// <summary>
        /// Set only by Connect and passed to NpLogIn, NpWriteSettingEx and NpLogOut. A window
        /// filled through Load alone keeps the default false.
        /// </summary>
        bool USE_BROADCAST;


        /// <summary>
        /// IP that UpdateMulticastList and UpdateContactList push to. It comes from the constructor
        /// argument, or from deviceEx2 when Load runs on an editor made with EditPage().
        /// </summary>
        string DEVICE_IP_ADDRESS = null;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        private List<mcastDirectoryObject> _mcastdir = new List<mcastDirectoryObject>();

        /// <summary>
        /// Bound as the multicast grid's DataContext. It is built for CURRENT_MAC_FOR_DEVICE, or
        /// for DEFAULTMAC after Load Default. Load treats a null value here as the sign that the
        /// window was made without a device.
        /// </summary>
        public ObservableCollection<mcastDirectoryObject> McastEntries;

        private List<ContactDirectoryObject> contactDirectoryObjects = new List<ContactDirectoryObject>();

        public ObservableCollection<ContactDirectoryObject> ContactEntries;

        /// <summary>
        /// MAC used to build both directory collections and tested by the two filter handlers. Load
        /// Default does not change it.
        /// </summary>
        public string CURRENT_MAC_FOR_DEVICE = "";

        public string TIME_SERVER_1 = "";
        public string TIME_SERVER_2 = "";
        /// <summary>
        /// Compared with the exact string "true", so any other text, including "True" or a missing
        /// key, does not force the defaults.
        /// </summary>
        public string TIME_FORCE_LOAD = "false";

        /// <summary>
        /// Trim() with no arguments strips whitespace but not '\0'. This set strips NUL characters
        /// and spaces together, for the board name, local IP and SIP server comparisons.
        /// </summary>
        char[] _trim = new char[] { (char)0, ' ' };

        // Just holds the index of the row the mouse button went down on.
        private int prevRowIndex = -1;

        /// <summary>
        /// MAC key under which the default multicast and contact rows are saved and read back by
        /// the Load Default buttons.
        /// </summary>
        private string DEFAULTMAC = "00:00:00:00";


        public EditPage(DeviceInfo _deviceInfo)
        {



            Log.Debug("Edit Page Constructor with deviceinfo");
         
            // The MAC is stored before the collections below are built from it.
            CURRENT_MAC_FOR_DEVICE = _deviceInfo.Mac;
            // Named controls such as port0header are created by InitializeComponent, so no control
            // may be touched before this call.
            InitializeComponent();
            deviceInfo = _deviceInfo;
            Log.Debug("Edit Page Class with deviceinfo");
            DEVICE_IP_ADDRESS = _deviceInfo.LocalIP;

            // Both port headers start disabled and hidden. Nothing else in this class shows them
            // again.
            this.port0header.IsEnabled = false;
            this.port1header.IsEnabled = false;
            this.port0header.Visibility = Visibility.Hidden;
            this.port1header.Visibility = Visibility.Hidden;
            // Building the collections here means Load later finds McastEntries non-null and keeps
            // these lists rather than rebuilding them from deviceEx2.Mac.
            McastEntries = new McastCollection(CURRENT_MAC_FOR_DEVICE);
            this.mcastlist.DataContext = McastEntries;

            ContactEntries = new DirectoryCollection(CURRENT_MAC_FOR_DEVICE);
            Log.Debug("CONTACT DIRECTORY COUNT = " + ContactEntries.Count().ToString());
            this.directorylist.DataContext = ContactEntries;

            // Each press on a row starts a drag. The matching Drop handler reorders the bound
            // collection.
            this.mcastlist.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(mcastlist_PreviewMouseLeftButtonDown);
            this.mcastlist.Drop += new DragEventHandler(mcastlist_Drop);

            this.directorylist.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(directorylist_PreviewMouseLeftButtonDown);
            this.directorylist.Drop += new DragEventHandler(directorylist_Drop);
            // Runs last, so TIME_SERVER_1, TIME_SERVER_2 and TIME_FORCE_LOAD are ready before
            // Connect calls Load.
            LoadConfigSettings();

        }

        private void LoadConfigSettings()
        {

            // Keys use the colon section syntax under AppSettings. A missing key leaves the field
            // null, and Load then shows "Default ()" and can copy null into the NTP boxes.
            TIME_SERVER_1 = App.Configuration["AppSettings:timeserver1"];
            TIME_SERVER_2 = App.Configuration["AppSettings:timeserver2"];
            TIME_FORCE_LOAD = App.Configuration["AppSettings:force"];

            Log.Debug("EDIT Time Server 1 = " + TIME_SERVER_1);
            Log.Debug("EDIT Time Server 2 = " + TIME_SERVER_2);
            Log.Debug("EDIT Force change = " + TIME_FORCE_LOAD);
        }
        /// <summary>
        /// Looks the device up by IP with NpSearchOne rather than taking a DeviceInfo.
        /// </summary>
        public EditPage(DeviceHeartbeat dInfo)
        {
            Log.Debug("Edit Page Constructor with DeviceHeartbeat for Mac " + dInfo.Mac);
            CURRENT_MAC_FOR_DEVICE = dInfo.Mac;
            InitializeComponent();
            Log.Debug("Get Dev Info for " + dInfo.LocalIP);
            // The static deviceInfo is replaced with the search result for this IP, which also
            // changes it for any other open EditPage.
            deviceInfo = NASetup64.NpSearchOne(dInfo.LocalIP);
            Log.Debug("Edit Page Class with deviceinfo");
            DEVICE_IP_ADDRESS = dInfo.LocalIP;

            this.port0header.IsEnabled = false;
            this.port1header.IsEnabled = false;
            this.port0header.Visibility = Visibility.Hidden;
            this.port1header.Visibility = Visibility.Hidden;
            McastEntries = new McastCollection(CURRENT_MAC_FOR_DEVICE);
            this.mcastlist.DataContext = McastEntries;

            ContactEntries = new DirectoryCollection(CURRENT_MAC_FOR_DEVICE);
            Log.Debug("CONTACT DIRECTORY COUNT = " + ContactEntries.Count().ToString());
            this.directorylist.DataContext = ContactEntries;

            this.mcastlist.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(mcastlist_PreviewMouseLeftButtonDown);
            this.mcastlist.Drop += new DragEventHandler(mcastlist_Drop);

            this.directorylist.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(directorylist_PreviewMouseLeftButtonDown);
            this.directorylist.Drop += new DragEventHandler(directorylist_Drop);
            LoadConfigSettings();

        }

        /// <summary>
        /// Leaves McastEntries, ContactEntries and the device IP unset until Load has the device.
        /// Connect or Load must run before any button that reads deviceEx2.
        /// </summary>
        public EditPage()
        {
            // No collections or device IP are set here. Load fills them from the first device
            // object it receives.
            Log.Debug("EditPage Constructor no variable");
            InitializeComponent();
            Log.Debug("Edit page called");

            this.port0header.IsEnabled = false;
            this.port1header.IsEnabled = false;

            this.port0header.Visibility = Visibility.Hidden;
            this.port1header.Visibility = Visibility.Hidden;

            this.mcastlist.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(mcastlist_PreviewMouseLeftButtonDown);
            this.mcastlist.Drop += new DragEventHandler(mcastlist_Drop);

            this.directorylist.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(directorylist_PreviewMouseLeftButtonDown);
            this.directorylist.Drop += new DragEventHandler(directorylist_Drop);
            LoadConfigSettings();

        }

        /// <summary>
        /// Reads the device and fills the form. Broadcast mode always reads through deviceInfo.
        /// Direct mode uses the given IP, and falls back to the broadcast read when ip is null.
        /// Returns false after a message when nothing was read, otherwise true.
        /// </summary>
        public bool Connect(bool use_broadcast, string ip = null)
        {
            // Kept for the login, write and logout calls in modify_button_Click, which must use
            // the same transport as this read.
            USE_BROADCAST = use_broadcast; // set to broadcast preference
            if (USE_BROADCAST)
            {
                Log.Debug("Connect to Device " + deviceInfo.DeviceName);
                Log.Debug("Called " + deviceInfo.Mac + " " + deviceInfo.LocalIP);

            }
            else
            {
                Log.Debug("Connect directly to " + ip);

            }
            Param param = new Param();
            param.SetUser("BADUSER");
            param.SetPassword("BADPASSWORD");
            Log.Debug("Create new (DeviceEx2)");

            if (USE_BROADCAST)
            {
                // Broadcast mode dereferences deviceInfo in the log lines above, so a null static
                // field fails there before this read.
                deviceEx2 = NASetup64.NpReadSettingEx(deviceInfo); // Broadcast version
               
            }
            else
            {
                if (ip == null)
                {
                    deviceEx2 = NASetup64.NpReadSettingEx(deviceInfo); // Broadcast version
                }
                else
                {
                    deviceEx2 = NASetup64.NpReadSettingExWithIP(ip, "V5.1.1"); // Direct connect version
                }

            }
            // A failed read shows a message and leaves deviceEx2 null. Any later handler that
            // reads deviceEx2 on this window then throws.
            if (deviceEx2 == null)
            {
                BespokeFusion.MaterialMessageBox.Show("Problem Fetching Data", false);
                return false;

            }

            // Load is reached only with a non-null object, and it stores that object in deviceEx2.
            Load(deviceEx2);

            return true;
        }

        /// <summary>
        /// Fills the form from the given object and keeps it in the deviceEx2 field, which Modify,
        /// Save and the directory saves read. An editor opened by EditPage() takes the device's MAC
        /// and IP from it and loads that device's directories. It can be called again on an open
        /// window, as button_load does.
        /// </summary>
        public void Load(DeviceEx2 deviceEx2)
        {
            Log.Debug("DeviceEx2 Load from Object");
            // The field is set before anything else, so the handlers see the new object even if
            // filling a control throws further down.
            this.deviceEx2 = deviceEx2;
            // A null McastEntries means the window came from EditPage(). The MAC and IP are then
            // taken from this object, and the two directory lists are built once. Later Loads,
            // such as from button_load_Click, keep the existing lists and IP.
            if (McastEntries == null)
            {
                CURRENT_MAC_FOR_DEVICE = deviceEx2.Mac;
                DEVICE_IP_ADDRESS = deviceEx2.getLocalIP();
                McastEntries = new McastCollection(CURRENT_MAC_FOR_DEVICE);
                this.mcastlist.DataContext = McastEntries;
                ContactEntries = new DirectoryCollection(CURRENT_MAC_FOR_DEVICE);
                this.directorylist.DataContext = ContactEntries;
            }

            // Each device value is copied into its control. modify_button_Click later compares the
            // control against the same getter to decide whether to call the setter.
            this.deviceid.Text = deviceEx2.getDeviceNumber();

            this.macaddress.Text = deviceEx2.Mac;
            this.firmwareversion.Text = deviceEx2.FirmwareVersion;
            this.devicename.Text = deviceEx2.getDeviceName();
            this.devicetype.Text = deviceEx2.getDeviceTypeName();
            this.username.Text = deviceEx2.UserName;
            this.password.Text = deviceEx2.getPassword();
            this.oemboard.Text = deviceEx2.OEMBoard;

            // Setting product images

            string audio_terminal = @"..\assets\meldeza_15W_audio_terminal.PNG";
            string call_station = @"..\assets\call_station.PNG";
            string call_station_20M = @"..\assets\call_station_20M.PNG";

            


            // BeginInit and EndInit bracket the UriSource assignment so the bitmap loads once with
            // the chosen path. The paths are relative URIs.
            BitmapImage imageSource = new BitmapImage();
            imageSource.BeginInit();

            Log.Debug("OEMBOARD = <" + oemboard.Text.Trim(_trim) + ">");
            // Two board names, compared after stripping NULs and spaces, show the directory tabs
            // and hide the talk header and button config. Any other board keeps the visibility it
            // already had and gets the audio terminal image.
            if (oemboard.Text.Trim(_trim) == "SIP803T")
            {
                this.mcastdirectory.Visibility = Visibility.Visible;
                this.directory.Visibility = Visibility.Visible;
                this.talkheader1.Visibility = Visibility.Hidden;
                this.buttonconfig.Visibility = Visibility.Hidden;

                imageSource.UriSource = new Uri(call_station_20M, UriKind.Relative);
            }
            else if (oemboard.Text.Trim(_trim) == "SIP805T")
            {
                this.mcastdirectory.Visibility = Visibility.Visible;
                this.directory.Visibility = Visibility.Visible;
                this.talkheader1.Visibility = Visibility.Hidden;
                this.buttonconfig.Visibility = Visibility.Hidden;

                imageSource.UriSource = new Uri(call_station, UriKind.Relative);
            }
            else
            {

                imageSource.UriSource = new Uri(audio_terminal, UriKind.Relative);

            }


            imageSource.EndInit();
            this.product_image.Source = imageSource;

            // SUB SYSTEM NETWORK

            if (deviceEx2.getDHCP())
            {
                // Index 0 means DHCP on and index 1 means static, the same mapping Modify uses for
                // setDHCP.
                this.dhcp.SelectedIndex = 0;
            }
            else
            {
                // Gateway and mask are filled only for static addressing. With DHCP on, those
                // boxes keep whatever text they already had, which is empty on a first Load.
                this.dhcp.SelectedIndex = 1;
                this.gatewayaddress.Text = deviceEx2.getGatewayIP();
                this.subnetmask.Text = deviceEx2.getNetMask();
            }

            // Same pattern as DHCP: index 0 is automatic DNS, and the two DNS boxes are filled
            // only when it is off.
            if (deviceEx2.getAutoDNS())
            {
                this.autodns.SelectedIndex = 0;
            }
            else
            {
                this.autodns.SelectedIndex = 1;
                this.preferreddns.Text = deviceEx2.getDNS_SERVER_0();
                this.alternatedns.Text = deviceEx2.getDNS_SERVER_1();

            }

            this.ipaddress.Text = deviceEx2.getLocalIP();
            this.serveraddress.Text = deviceEx2.getURL_SERVER_0();
            // The box named broadcast holds the server port. Modify writes it back with
            // setServerPort.
            this.broadcast.Text = deviceEx2.getServerPort().ToString();
            // dataport and targetport both show port0's peer port. Modify gives dataport priority
            // when the two disagree.
            this.dataport.Text = deviceEx2.port0.getPeerPort().ToString();

            // Slider values come straight from the getters. The log line labels it hex, but
            // ToString prints decimal.
            this.volume.Value = deviceEx2.getComVolume();
            Log.Debug("Volume Value (Hex) = " + deviceEx2.getComVolume().ToString());
            this.mvolume.Value = deviceEx2.getMulticastVolume();
            this.custombutton1.Text = deviceEx2.getBtn01CustomService1();
            this.custombutton2.Text = deviceEx2.getBtn02CustomService1();

            // LAN1
            this.localport.Text = deviceEx2.port0.getLocalPort().ToString();
            this.localport1.Text = deviceEx2.port1.getLocalPort().ToString();
            this.targetport.Text = deviceEx2.port0.getPeerPort().ToString();
            this.targetport1.Text = deviceEx2.port1.getPeerPort().ToString();
            this.aimsip.Text = deviceEx2.port0.getPeerIP();
            this.aimsip1.Text = deviceEx2.port1.getPeerIP();

            //Sub system Time

            nts1.Text = deviceEx2.getNTPServers()[0];
            // getNTPServers must return at least two entries, or indexing [0] or [1] throws.
            nts2.Text = deviceEx2.getNTPServers()[1];
            // The labels show the configured defaults. With force on, each gets " Forced"
            // appended, for example "Default (x) Forced".
            this.nslabel1.Content = "Default (" + TIME_SERVER_1+")";
            this.nslabel2.Content = "Default (" + TIME_SERVER_2+")";
            if(TIME_FORCE_LOAD=="true")
            {
                nslabel1.Content=nslabel1.Content?.ToString() + " Forced";
                nslabel2.Content=nslabel2.Content?.ToString() + " Forced";
            }
            if (WPF.UI.Common.Extend.IsEmpty(nts1.Text) || nts1.Text=="0.0.0.0" || (TIME_FORCE_LOAD == "true") )
            {
                nts1.Text = TIME_SERVER_1;
            }
            if (WPF.UI.Common.Extend.IsEmpty(nts2.Text) || nts2.Text == "0.0.0.0" || (TIME_FORCE_LOAD == "true"))
            {
                nts2.Text = TIME_SERVER_2;
            }

            Log.Debug("Baud Rate is " + deviceEx2.port0.getBaud().ToString());
            // Raw baud values 24 through 1152 map to list positions 0 to 6. Any other value leaves
            // baudrate's selection as it was. Modify uses the same table in baud_values to map
            // back.
            switch (deviceEx2.port0.getBaud())
            {
                case 24:
                    this.baudrate.SelectedIndex = 0;
                    break;
                case 48:
                    this.baudrate.SelectedIndex = 1;
                    break;
                case 96:
                    this.baudrate.SelectedIndex = 2;
                    break;
                case 192:
                    this.baudrate.SelectedIndex = 3;
                    break;
                case 384:
                    this.baudrate.SelectedIndex = 4;
                    break;
                case 576:
                    this.baudrate.SelectedIndex = 5;
                    break;
                case 1152:
                    this.baudrate.SelectedIndex = 6;
                    break;
            }

            // Same baud mapping for port1.
            switch (deviceEx2.port1.getBaud())
            {
                case 24:
                    this.baudrate1.SelectedIndex = 0;
                    break;
                case 48:
                    this.baudrate1.SelectedIndex = 1;
                    break;
                case 96:
                    this.baudrate1.SelectedIndex = 2;
                    break;
                case 192:
                    this.baudrate1.SelectedIndex = 3;
                    break;
                case 384:
                    this.baudrate1.SelectedIndex = 4;
                    break;
                case 576:
                    this.baudrate1.SelectedIndex = 5;
                    break;
                case 1152:
                    this.baudrate1.SelectedIndex = 6;
                    break;
            }

            // Protocol, parity and workstyle values are used directly as list indexes. A value
            // past the list end leaves nothing selected, which is -1.
            this.agreement.SelectedIndex = deviceEx2.port0.getProtocol();
            this.agreement1.SelectedIndex = deviceEx2.port1.getProtocol();
            this.parity.SelectedIndex = deviceEx2.port0.getParity();
            this.parity1.SelectedIndex = deviceEx2.port1.getParity();
            this.operatingmode.SelectedIndex = deviceEx2.port0.getWorkstyle();
            this.operatingmode1.SelectedIndex = deviceEx2.port1.getWorkstyle();

            // Data bits 7 and 8 map to indexes 0 and 1. Any other value leaves the previous
            // selection.
            if (deviceEx2.port0.getDataBit() == 7)
            {
                this.databits.SelectedIndex = 0;
            }
            else if (deviceEx2.port0.getDataBit() == 8)
            {
                this.databits.SelectedIndex = 1;
            }

            if (deviceEx2.port1.getDataBit() == 7)
            {
                this.databits1.SelectedIndex = 0;
            }
            else if (deviceEx2.port1.getDataBit() == 8)
            {
                this.databits1.SelectedIndex = 1;
            }

            // Stop bits 1 and 2 map to indexes 0 and 1, and Modify maps them back the same way.
            if (deviceEx2.port0.getStopBit() == 1)
            {
                this.stopbit.SelectedIndex = 0;
            }
            else if (deviceEx2.port0.getStopBit() == 2)
            {
                this.stopbit.SelectedIndex = 1;
            }

            if (deviceEx2.port1.getStopBit() == 1)
            {
                this.stopbit1.SelectedIndex = 0;
            }
            else if (deviceEx2.port1.getStopBit() == 2)
            {
                this.stopbit1.SelectedIndex = 1;
            }

            // Flow control and the URL enable flags are indexes taken as they are.
            this.flowcontrol.SelectedIndex = deviceEx2.port0.getFlowCtrl();
            this.flowcontrol1.SelectedIndex = deviceEx2.port1.getFlowCtrl();

            this.keepalive.Text = deviceEx2.port0.getKeepLive().ToString();
            this.keepalive1.Text = deviceEx2.port1.getKeepLive().ToString();

            this.longestpacket.Text = deviceEx2.port0.getMaxPackLen().ToString();
            this.longestpacket1.Text = deviceEx2.port1.getMaxPackLen().ToString();



            this.useurl.SelectedIndex = deviceEx2.port0.getURLEnable();
            this.useurl1.SelectedIndex = deviceEx2.port1.getURLEnable();
            // The maxchar boxes show each port's LeastTime value and are written back with
            // setLeastTime.
            this.maxchar.Text = deviceEx2.port0.getLeastTime().ToString();
            this.maxchar1.Text = deviceEx2.port1.getLeastTime().ToString();
            this.destinationurl.Text = deviceEx2.port0.getURL();
            this.destinationurl1.Text = deviceEx2.port1.getURL();


            // SIP port, server, password and number are shown as text, and the password appears in
            // plain view.
            this.sip_port.Text = deviceEx2.getSIPPort().ToString();
            this.sipserverip.Text = deviceEx2.getSipServer();
            this.sip_password.Text = deviceEx2.getSIPPassword();
            this.sip_user.Text = deviceEx2.getSIPNumber();
            Log.Debug("Ringer Volume = " + deviceEx2.getTalkRingVolume().ToString());
            this.ringvolume.Value = deviceEx2.getTalkRingVolume();

            // Multicast Config
            this.multicast1.Text = deviceEx2.getMcast1IpAddress();
            // Ten multicast address and port pairs and eight groupcast values follow one
            // field-per-getter pattern. Modify compares each one back.
            this.multicast1_port.Text = deviceEx2.getMcast1Port().ToString();
            this.multicast2.Text = deviceEx2.getMcast2IpAddress();
            this.multicast2_port.Text = deviceEx2.getMcast2Port().ToString();
            this.multicast3.Text = deviceEx2.getMcast3IpAddress();
            this.multicast3_port.Text = deviceEx2.getMcast3Port().ToString();
            this.multicast4.Text = deviceEx2.getMcast4IpAddress();
            this.multicast4_port.Text = deviceEx2.getMcast4Port().ToString();
            this.multicast5.Text = deviceEx2.getMcast5IpAddress();
            this.multicast5_port.Text = deviceEx2.getMcast5Port().ToString();
            this.multicast6.Text = deviceEx2.getMcast6IpAddress();
            this.multicast6_port.Text = deviceEx2.getMcast6Port().ToString();
            this.multicast7.Text = deviceEx2.getMcast7IpAddress();
            this.multicast7_port.Text = deviceEx2.getMcast7Port().ToString();
            this.multicast8.Text = deviceEx2.getMcast8IpAddress();
            this.multicast8_port.Text = deviceEx2.getMcast8Port().ToString();
            this.multicast9.Text = deviceEx2.getMcast9IpAddress();
            this.multicast9_port.Text = deviceEx2.getMcast9Port().ToString();
            this.multicast10.Text = deviceEx2.getMcast10IpAddress();
            this.multicast10_port.Text = deviceEx2.getMcast10Port().ToString();

            //Multicast groupcast
            this.groupcast1.Text = deviceEx2.getGroup1_Mcast().ToString();
            // Groupcast values are shown through ToString, and Modify parses them back with
            // short.Parse.
            this.groupcast2.Text = deviceEx2.getGroup2_Mcast().ToString();
            this.groupcast3.Text = deviceEx2.getGroup3_Mcast().ToString();
            this.groupcast4.Text = deviceEx2.getGroup4_Mcast().ToString();
            this.groupcast5.Text = deviceEx2.getGroup5_Mcast().ToString();
            this.groupcast6.Text = deviceEx2.getGroup6_Mcast().ToString();
            this.groupcast7.Text = deviceEx2.getGroup7_Mcast().ToString();
            this.groupcast8.Text = deviceEx2.getGroup8_Mcast().ToString();


            int input_channel = deviceEx2.getTB_INPUT_CHANNEL();
            Log.Debug("Input Channel = " + input_channel.ToString());
            // Only 0 and 1 select an input channel. Any other value keeps the prior selection.
            if (input_channel == 0)
            {
                this.talk_inputchannel.SelectedIndex = 0;
            }
            else if (input_channel == 1)
            {
                this.talk_inputchannel.SelectedIndex = 1;
            }

            Log.Debug("AEC Level = " + deviceEx2.getTB_AEC_LEVEL().ToString());
            // The AEC level is used directly as the list index.
            this.talk_aec.SelectedIndex = deviceEx2.getTB_AEC_LEVEL();

            int auto_answer = deviceEx2.getTB_AUTO_ANSWER_TIME();
            Log.Debug("Auto Answer time = " + auto_answer.ToString());
            // 61 marks auto-hangup. It ticks the checkbox, disables the answer-time list and
            // selects index 0. Modify writes 61 back whenever the box is checked.
            if (auto_answer == 61)
            {
                this.talk_autoanswertime.SelectedIndex = 0;
                this.talk_autoanswertime.IsEnabled = false;
                talk_autohangup.IsChecked = true;
            }
            else
            {
                // Other times are clamped to at most 10, so a device value of 15 shows as index
                // 10. That clamped index is what Modify writes back.
                if (auto_answer > 10)
                {
                    auto_answer = 10;
                }
                this.talk_autoanswertime.SelectedIndex = auto_answer;
                talk_autohangup.IsChecked = false;
            }

            //Codec 


            int position1 = deviceEx2.getTB_CODEC_POS1();
            Log.Debug("Position 1 = " + position1.ToString());

            // Codec slot values map to list positions out of order. 1 selects G.711u (item 1), 2
            // selects G.711a (item 2) and 3 selects G.722 (item 0). 0 or any other value adds
            // nothing. Items selected by an earlier Load are cleared first.
            this.talk_codec.SelectedItems.Clear();
            if (position1 == 1) { this.talk_codec.SelectedItems.Add(this.talk_codec.Items.GetItemAt(1)); }
            else if (position1 == 2) { this.talk_codec.SelectedItems.Add(this.talk_codec.Items.GetItemAt(2)); }
            else if (position1 == 3) { this.talk_codec.SelectedItems.Add(this.talk_codec.Items.GetItemAt(0)); }

            // Slots 2 and 3 use the same value-to-item mapping. They add to the selection without
            // clearing it.
            int position2 = deviceEx2.getTB_CODEC_POS2();
            Log.Debug("Position 2 = " + position2.ToString());

            if (position2 == 1) { this.talk_codec.SelectedItems.Add(this.talk_codec.Items.GetItemAt(1)); }
            else if (position2 == 2) { this.talk_codec.SelectedItems.Add(this.talk_codec.Items.GetItemAt(2)); }
            else if (position2 == 3) { this.talk_codec.SelectedItems.Add(this.talk_codec.Items.GetItemAt(0)); }

            int position3 = deviceEx2.getTB_CODEC_POS3();
            Log.Debug("Position 3 = " + position3.ToString());
            if (position3 == 1) { this.talk_codec.SelectedItems.Add(this.talk_codec.Items.GetItemAt(1)); }
            else if (position3 == 2) { this.talk_codec.SelectedItems.Add(this.talk_codec.Items.GetItemAt(2)); }
            else if (position3 == 3) { this.talk_codec.SelectedItems.Add(this.talk_codec.Items.GetItemAt(0)); }

            // The three talk flags read 1 as checked and anything else as unchecked. Modify writes
            // them back as 1 or 0.
            if (deviceEx2.getTB_CALL_KEY_TO_HANG_UP() == 1)
            {
                this.talk_callkeyhangup.IsChecked = true;
            }
            else
            {
                this.talk_callkeyhangup.IsChecked = false;
            }

            if (deviceEx2.getTB_ENABLE_RING_LINE_OUT() == 1)
            {
                this.talk_enableringlineout.IsChecked = true;
            }
            else
            {
                this.talk_enableringlineout.IsChecked = false;
            }

            if (deviceEx2.getTB_ENABLE_TALK_LINE_OUT() == 1)
            {
                this.talk_enabletalklineout.IsChecked = true;
            }
            else
            {
                this.talk_enabletalklineout.IsChecked = false;
            }

            // Gain and talk volume go straight to the slider values, and Modify passes the slider
            // doubles back.
            this.talkgain.Value = deviceEx2.getTB_INPUT_GAIN();
            this.talkvolume.Value = deviceEx2.getTB_TALK_VOLUME();

            Log.Debug("finished loading form");



        }

        private void modify_button_Click(object sender, RoutedEventArgs e)
        {
            // Copies changed controls into deviceEx2, then asks for a login, writes the whole
            // object to the device and logs out. The edits change deviceEx2 in memory before the
            // login prompt, so cancelling or failing login keeps them in the object without
            // writing them.
            Log.Debug("modify_button_click called");
            Log.Debug("Set devicename to " + devicename.Text);

            // Most fields follow a compare-then-set pattern: the setter runs only when the trimmed
            // box text differs from the trimmed device value.
            if (deviceEx2.getDeviceNumber().Trim() != deviceid.Text.Trim()) { deviceEx2.setDeviceNumber(deviceid.Text.Trim()); }
            if (deviceEx2.DeviceTypeName.Trim() != devicetype.Text.Trim()) { deviceEx2.setDeviceTypeName(devicetype.Text.Trim()); }

            if (deviceEx2.getDeviceName().Trim() != devicename.Text.Trim())
            {
                Log.Debug("Device Name has changed");
                // The device name is written with the box's text untrimmed, unlike the ID and type
                // above.
                deviceEx2.setDeviceName(devicename.Text);
            }
            else
            {
                Log.Debug("Device Name is not changed");
            }



            if (deviceEx2.getUserName().Trim() != this.username.Text.Trim()) { deviceEx2.setUserName(this.username.Text.Trim()); }
            if (deviceEx2.getPassword().Trim() != this.password.Text.Trim())
            {
                Log.Debug("Password has changed");
                deviceEx2.setPassword(this.password.Text.Trim());
            }

            /// Network UI
            /// 
            if (this.autodns.SelectedIndex == 0) { deviceEx2.setAutoDNS(true); } else { deviceEx2.setAutoDNS(false); }


            // The IP comparison strips NULs and spaces on both sides. setOldLocalIP runs in both
            // branches, and when the IP changed it runs before setLocalIP.
            if (this.ipaddress.Text.Trim(_trim) != deviceEx2.getLocalIP().Trim(_trim))
            {
                Log.Debug("Static IP Address has changed. Need to keep the old IP address");
                Log.Debug("OLD IP ADDRESS = " + deviceEx2.getLocalIP());
                Log.Debug("NEW IP ADDRESS = " + this.ipaddress.Text.Trim(_trim));
                deviceEx2.setOldLocalIP();
                deviceEx2.setLocalIP(this.ipaddress.Text.Trim(_trim)); 
            }
            else
            {
                deviceEx2.setOldLocalIP();
            }

            // Gateway and mask are compared even when DHCP is selected. An empty box against a
            // stored value then calls the setter with empty text.
            if (this.gatewayaddress.Text.Trim() != deviceEx2.getGatewayIP().Trim()) { deviceEx2.setGatewayIP(this.gatewayaddress.Text); }
            if (this.subnetmask.Text.Trim() != deviceEx2.getNetMask().Trim()) { deviceEx2.setNetMask(this.subnetmask.Text); }

            if (this.preferreddns.Text.Trim() != deviceEx2.getDNS_SERVER_0().Trim()) { deviceEx2.setDNS_SERVER_0(this.preferreddns.Text); }
            if (this.alternatedns.Text.Trim() != deviceEx2.getDNS_SERVER_1().Trim()) { deviceEx2.setDNS_SERVER_1(this.alternatedns.Text); }
            // Index 0 writes DHCP on. Any other index, including -1 for no selection, writes it
            // off.
            if (this.dhcp.SelectedIndex == 0) { deviceEx2.setDHCP(true); } else { deviceEx2.setDHCP(false); }


            if (this.preferreddns.Text.Trim() != deviceEx2.getDNS_SERVER_0().Trim()) { deviceEx2.setDNS_SERVER_0(this.preferreddns.Text); }
            if (this.alternatedns.Text.Trim() != deviceEx2.getDNS_SERVER_1().Trim()) { deviceEx2.setDNS_SERVER_1(this.alternatedns.Text); }
            if (this.serveraddress.Text.Trim() != deviceEx2.getURL_SERVER_0().Trim()) { deviceEx2.setURL_SERVER_0(this.serveraddress.Text); }

            // Ports use ushort.Parse, which accepts whole numbers from 0 to 65535. Empty or
            // non-numeric text throws FormatException, and 70000 throws OverflowException. Nothing
            // catches it here, so a bad value ends the click before the login prompt and nothing
            // is written. Setters already called have still changed deviceEx2.
            if (this.broadcast.Text.Trim() != deviceEx2.getServerPort().ToString().Trim()) { deviceEx2.setServerPort(ushort.Parse(this.broadcast.Text)); }

            // Both boxes were loaded from port0's peer port. If dataport differs from the device,
            // dataport is written and targetport is ignored. Otherwise targetport is checked. For
            // example, loaded 5000/5000 and edited to 5000/6000 writes 6000, while 6000/7000
            // writes 6000.
            if (this.dataport.Text.Trim() != deviceEx2.port0.PeerPort.ToString().Trim()) {
                Log.Debug("DataPort Changes <" +ushort.Parse(this.dataport.Text) +">");
                deviceEx2.port0.setPeerPort(ushort.Parse(this.dataport.Text)); 
            }
            else if (this.targetport.Text.Trim().TrimEnd('\0') != deviceEx2.port0.getPeerPort().ToString().Trim().TrimEnd('\0'))
            {
                Log.Debug("Peer Port Changes <" + ushort.Parse(this.targetport.Text) + ">");
                deviceEx2.port0.setPeerPort(ushort.Parse(this.targetport.Text));
            }

            // Slider doubles are compared against the int getters, and the (int) cast drops any
            // fraction, so 7.6 is written as 7.
            if (this.volume.Value != deviceEx2.getComVolume()) { deviceEx2.setComVolume((int)this.volume.Value); }
            if (this.ringvolume.Value != deviceEx2.getTalkRingVolume()) { Log.Debug("Set Ring Volume to " + ringvolume.Value.ToString()); deviceEx2.setTalkRingVolume((int)this.ringvolume.Value); }
            if (this.mvolume.Value != deviceEx2.getMulticastVolume()) { deviceEx2.setMulticastVolume((int)this.mvolume.Value); }

            /// LAN1 UI settings

            int[] baud_values = { 24, 48, 96, 192, 384, 576, 1152 };

            if (this.localport.Text.Trim() != deviceEx2.port0.getLocalPort().ToString().Trim()) { deviceEx2.port0.setLocalPort(ushort.Parse(this.localport.Text)); }
            // The range check skips the write when nothing is selected. For example, index 3
            // writes 192.
            if (this.baudrate.SelectedIndex >= 0 && this.baudrate.SelectedIndex < baud_values.Length && deviceEx2.port0.getBaud() != baud_values[this.baudrate.SelectedIndex]) { deviceEx2.port0.setBaud(baud_values[this.baudrate.SelectedIndex]); }
            // Convert.ToByte throws OverflowException for -1, so an empty selection that differs
            // from the device value ends the click here.
            if (this.agreement.SelectedIndex != deviceEx2.port0.getProtocol()) { deviceEx2.port0.setProtocol(Convert.ToByte(this.agreement.SelectedIndex)); }
            if (this.parity.SelectedIndex != deviceEx2.port0.getParity()) { deviceEx2.port0.setParity(Convert.ToByte(this.parity.SelectedIndex)); }
            if (this.operatingmode.SelectedIndex != deviceEx2.port0.getWorkstyle()) { deviceEx2.port0.setWorkstyle(Convert.ToByte(this.operatingmode.SelectedIndex)); }
            // The peer IP is compared and written without trimming.
            if (this.aimsip.Text != deviceEx2.port0.getPeerIP()) { deviceEx2.port0.setPeerIP(this.aimsip.Text); }
            // Index 0 writes data bits 7 and index 1 writes 8. Any other index leaves the device
            // value.
            if (this.databits.SelectedIndex == 0)
            {
                if (deviceEx2.port0.getDataBit() != 7) { deviceEx2.port0.setDataBit(7); }
            }
            else if (this.databits.SelectedIndex == 1)
            {
                if (deviceEx2.port0.getDataBit() != 8) { deviceEx2.port0.setDataBit(8); }
            }
            if (this.stopbit.SelectedIndex == 0)
            {
                if (deviceEx2.port0.getStopBit() != 1) { deviceEx2.port0.setStopBit(1); }
            }
            else if (this.stopbit.SelectedIndex == 1)
            {
                if (deviceEx2.port0.getStopBit() != 2) { deviceEx2.port0.setStopBit(2); }
            }
            // The flow control and URL enable indexes are written as they are, with no byte
            // conversion.
            if (this.flowcontrol.SelectedIndex != deviceEx2.port0.getFlowCtrl()) { deviceEx2.port0.setFlowCtrl(this.flowcontrol.SelectedIndex); }
            // short.Parse accepts -32768 to 32767. Empty or larger text throws and stops the
            // click, with earlier setters already applied.
            if (this.keepalive.Text.Trim() != deviceEx2.port0.getKeepLive().ToString().Trim()) { deviceEx2.port0.setKeepLive(short.Parse(this.keepalive.Text.Trim())); }
            if (this.longestpacket.Text.Trim() != deviceEx2.port0.getMaxPackLen().ToString().Trim()) { deviceEx2.port0.setMaxPackLen(short.Parse(this.longestpacket.Text.Trim())); }
            if (this.maxchar.Text.Trim() != deviceEx2.port0.getLeastTime().ToString().Trim()) { deviceEx2.port0.setLeastTime(short.Parse(this.maxchar.Text.Trim())); }
            if (this.useurl.SelectedIndex != deviceEx2.port0.getURLEnable()) { deviceEx2.port0.setURLEnable(this.useurl.SelectedIndex); }
            // The destination URL is stored trimmed.
            if (this.destinationurl.Text.Trim() != deviceEx2.port0.getURL().Trim()) { deviceEx2.port0.setURL(this.destinationurl.Text.Trim()); }

            /// save time servers
            if (WPF.UI.Common.Extend.IsEmpty(nts1.Text))
            {
                // Empty NTP boxes are refilled with the configured defaults, which the user also
                // sees in the form. setNTPServers then runs on every Modify, changed or not.
                nts1.Text = TIME_SERVER_1;
            }
            if (WPF.UI.Common.Extend.IsEmpty(nts2.Text))
            {
                nts2.Text = TIME_SERVER_2;
            }
            deviceEx2.setNTPServers(this.nts1.Text,this.nts2.Text);


            /// LAN2 UI settings


            if (this.localport1.Text.Trim() != deviceEx2.port1.getLocalPort().ToString().Trim()) { deviceEx2.port1.setLocalPort(ushort.Parse(this.localport1.Text)); }
            // Port1 repeats port0's rules, but has only the targetport1 box for its peer port.
            if (this.targetport1.Text.Trim() != deviceEx2.port1.getPeerPort().ToString().Trim()) { deviceEx2.port1.setPeerPort(ushort.Parse(this.targetport1.Text)); }
            // Same baud_values table and range check as port0.
            if (this.baudrate1.SelectedIndex >= 0 && this.baudrate1.SelectedIndex < baud_values.Length && deviceEx2.port1.getBaud() != baud_values[this.baudrate1.SelectedIndex]) { deviceEx2.port1.setBaud(baud_values[this.baudrate1.SelectedIndex]); }
            if (this.agreement1.SelectedIndex != deviceEx2.port1.getProtocol()) { deviceEx2.port1.setProtocol(Convert.ToByte(this.agreement1.SelectedIndex)); }
            if (this.parity1.SelectedIndex != deviceEx2.port1.getParity()) { deviceEx2.port1.setParity(Convert.ToByte(this.parity1.SelectedIndex)); }
            if (this.operatingmode1.SelectedIndex != deviceEx2.port1.getWorkstyle()) { deviceEx2.port1.setWorkstyle(Convert.ToByte(this.operatingmode1.SelectedIndex)); }
            if (this.aimsip1.Text != deviceEx2.port1.getPeerIP()) { deviceEx2.port1.setPeerIP(this.aimsip1.Text); }
            if (this.databits1.SelectedIndex == 0)
            {
                if (deviceEx2.port1.getDataBit() != 7) { deviceEx2.port1.setDataBit(7); }
            }
            else if (this.databits1.SelectedIndex == 1)
            {
                if (deviceEx2.port1.getDataBit() != 8) { deviceEx2.port1.setDataBit(8); }
            }
            if (this.stopbit1.SelectedIndex == 0)
            {
                if (deviceEx2.port1.getStopBit() != 1) { deviceEx2.port1.setStopBit(1); }
            }
            else if (this.stopbit1.SelectedIndex == 1)
            {
                if (deviceEx2.port1.getStopBit() != 2) { deviceEx2.port1.setStopBit(2); }
            }
            if (this.flowcontrol1.SelectedIndex != deviceEx2.port1.getFlowCtrl()) { deviceEx2.port1.setFlowCtrl(this.flowcontrol1.SelectedIndex); }
            if (this.keepalive1.Text.Trim() != deviceEx2.port1.getKeepLive().ToString().Trim()) { deviceEx2.port1.setKeepLive(short.Parse(this.keepalive1.Text.Trim())); }
            if (this.longestpacket1.Text.Trim() != deviceEx2.port1.getMaxPackLen().ToString().Trim()) { deviceEx2.port1.setMaxPackLen(short.Parse(this.longestpacket1.Text.Trim())); }
            if (this.maxchar1.Text.Trim() != deviceEx2.port1.getLeastTime().ToString().Trim()) { deviceEx2.port1.setLeastTime(short.Parse(this.maxchar1.Text.Trim())); }
            if (this.useurl1.SelectedIndex != deviceEx2.port1.getURLEnable()) { deviceEx2.port1.setURLEnable(this.useurl1.SelectedIndex); }
            if (this.destinationurl1.Text.Trim() != deviceEx2.port1.getURL().Trim()) { deviceEx2.port1.setURL(this.destinationurl1.Text.Trim()); }


            // The SIP port has the same ushort.Parse range and exceptions as the other ports.
            if (this.sip_port.Text.Trim() != deviceEx2.getSIPPort().ToString().Trim()) { deviceEx2.setSIPPort(ushort.Parse(sip_port.Text)); }
            // The SIP server compare strips NULs and spaces. The stored value is the stripped box
            // text.
            if (this.sipserverip.Text.Trim(_trim) != deviceEx2.getSipServer().Trim(_trim)) { deviceEx2.setSipServer(this.sipserverip.Text.Trim(_trim)); }

            // The SIP password and number are compared trimmed but written with the box text
            // untrimmed.
            if (this.sip_password.Text.Trim() != deviceEx2.getSIPPassword().Trim()) { deviceEx2.setSIPPassword(this.sip_password.Text); }

            if (this.sip_user.Text.Trim() != deviceEx2.getSIPNumber().Trim()) { deviceEx2.setSIPNumber(this.sip_user.Text); }

            /// Multicast Entries.

            if (this.multicast1.Text.Trim() != deviceEx2.getMcast1IpAddress()) { deviceEx2.setMcast1IpAddress(this.multicast1.Text); }
            // The multicast ports use int.Parse. Empty text still throws.
            if (this.multicast1_port.Text.Trim() != deviceEx2.getMcast1Port().ToString()) { deviceEx2.setMcast1Port(int.Parse(this.multicast1_port.Text)); }

            // Only the box side of each multicast compare is trimmed, and the address is written
            // untrimmed.
            if (this.multicast2.Text.Trim() != deviceEx2.getMcast2IpAddress()) { deviceEx2.setMcast2IpAddress(this.multicast2.Text); }
            if (this.multicast2_port.Text.Trim() != deviceEx2.getMcast2Port().ToString()) { deviceEx2.setMcast2Port(int.Parse(this.multicast2_port.Text)); }

            if (this.multicast3.Text.Trim() != deviceEx2.getMcast3IpAddress()) { deviceEx2.setMcast3IpAddress(this.multicast3.Text); }
            if (this.multicast3_port.Text.Trim() != deviceEx2.getMcast3Port().ToString()) { deviceEx2.setMcast3Port(int.Parse(this.multicast3_port.Text)); }

            if (this.multicast4.Text.Trim() != deviceEx2.getMcast4IpAddress()) { deviceEx2.setMcast4IpAddress(this.multicast4.Text); }
            if (this.multicast4_port.Text.Trim() != deviceEx2.getMcast4Port().ToString()) { deviceEx2.setMcast4Port(int.Parse(this.multicast4_port.Text)); }

            if (this.multicast5.Text.Trim() != deviceEx2.getMcast5IpAddress()) { deviceEx2.setMcast5IpAddress(this.multicast5.Text); }
            if (this.multicast5_port.Text.Trim() != deviceEx2.getMcast5Port().ToString()) { deviceEx2.setMcast5Port(int.Parse(this.multicast5_port.Text)); }

            if (this.multicast6.Text.Trim() != deviceEx2.getMcast6IpAddress()) { deviceEx2.setMcast6IpAddress(this.multicast6.Text); }
            if (this.multicast6_port.Text.Trim() != deviceEx2.getMcast6Port().ToString()) { deviceEx2.setMcast6Port(int.Parse(this.multicast6_port.Text)); }

            if (this.multicast7.Text.Trim() != deviceEx2.getMcast7IpAddress()) { deviceEx2.setMcast7IpAddress(this.multicast7.Text); }
            if (this.multicast7_port.Text.Trim() != deviceEx2.getMcast7Port().ToString()) { deviceEx2.setMcast7Port(int.Parse(this.multicast7_port.Text)); }

            if (this.multicast8.Text.Trim() != deviceEx2.getMcast8IpAddress()) { deviceEx2.setMcast8IpAddress(this.multicast8.Text); }
            if (this.multicast8_port.Text.Trim() != deviceEx2.getMcast8Port().ToString()) { deviceEx2.setMcast8Port(int.Parse(this.multicast8_port.Text)); }

            if (this.multicast9.Text.Trim() != deviceEx2.getMcast9IpAddress()) { deviceEx2.setMcast9IpAddress(this.multicast9.Text); }
            if (this.multicast9_port.Text.Trim() != deviceEx2.getMcast9Port().ToString()) { deviceEx2.setMcast9Port(int.Parse(this.multicast9_port.Text)); }

            if (this.multicast10.Text.Trim() != deviceEx2.getMcast10IpAddress()) { deviceEx2.setMcast10IpAddress(this.multicast10.Text); }
            if (this.multicast10_port.Text.Trim() != deviceEx2.getMcast10Port().ToString()) { deviceEx2.setMcast10Port(int.Parse(this.multicast10_port.Text)); }

            //// Multicast Groupcast UI

            if (this.groupcast1.Text.Trim() != deviceEx2.getGroup1_Mcast().ToString()) { deviceEx2.setGroup1_Mcast(short.Parse(this.groupcast1.Text)); }
            // Groupcast values go through short.Parse, so empty or non-numeric text throws as for
            // the ports.
            if (this.groupcast2.Text.Trim() != deviceEx2.getGroup2_Mcast().ToString()) { deviceEx2.setGroup2_Mcast(short.Parse(this.groupcast2.Text)); }
            if (this.groupcast3.Text.Trim() != deviceEx2.getGroup3_Mcast().ToString()) { deviceEx2.setGroup3_Mcast(short.Parse(this.groupcast3.Text)); }
            if (this.groupcast4.Text.Trim() != deviceEx2.getGroup4_Mcast().ToString()) { deviceEx2.setGroup4_Mcast(short.Parse(this.groupcast4.Text)); }
            if (this.groupcast5.Text.Trim() != deviceEx2.getGroup5_Mcast().ToString()) { deviceEx2.setGroup5_Mcast(short.Parse(this.groupcast5.Text)); }
            if (this.groupcast6.Text.Trim() != deviceEx2.getGroup6_Mcast().ToString()) { deviceEx2.setGroup6_Mcast(short.Parse(this.groupcast6.Text)); }
            if (this.groupcast7.Text.Trim() != deviceEx2.getGroup7_Mcast().ToString()) { deviceEx2.setGroup7_Mcast(short.Parse(this.groupcast7.Text)); }
            if (this.groupcast8.Text.Trim() != deviceEx2.getGroup8_Mcast().ToString()) { deviceEx2.setGroup8_Mcast(short.Parse(this.groupcast8.Text)); }

            /// Button Config UI
            if (this.custombutton1.Text.Trim() != deviceEx2.getBtn01CustomService1()) { deviceEx2.setBtn01CustomService1(this.custombutton1.Text.Trim()); }
            // The custom button services are stored trimmed and compared against the untrimmed
            // getter.
            if (this.custombutton2.Text.Trim() != deviceEx2.getBtn02CustomService1()) { deviceEx2.setBtn02CustomService1(this.custombutton2.Text.Trim()); }


            //// Talk Settings UI.


            deviceEx2.setTB_INPUT_CHANNEL(this.talk_inputchannel.SelectedIndex);
            // The input channel and AEC level are written on every Modify with no compare. An
            // empty selection writes -1.
            deviceEx2.setTB_AEC_LEVEL(this.talk_aec.SelectedIndex);

            if (talk_autohangup.IsChecked == true)
            {
                // A checked auto-hangup box writes 61 whatever the answer-time list shows.
                deviceEx2.setTB_AUTO_ANSWER_TIME(61);
            }
            else
            {
                
                    // Otherwise the selected index is the answer time, 0 to 10 as Load limits it.
                    deviceEx2.setTB_AUTO_ANSWER_TIME(this.talk_autoanswertime.SelectedIndex);
                
               
            }

            /// Codecs are sent in a specific order, and only active codecs are sent

            ListBoxItem item1 = (ListBoxItem)this.talk_codec.Items.GetItemAt(0);
            // The casts require the three codec list items to be ListBoxItem objects at positions
            // 0, 1 and 2.
            ListBoxItem item2 = (ListBoxItem)this.talk_codec.Items.GetItemAt(1);
            ListBoxItem item3 = (ListBoxItem)this.talk_codec.Items.GetItemAt(2);

            // All three slots are zeroed first, so slots not set below are sent as 0.
            deviceEx2.setTB_CODEC_POS1(0);
            deviceEx2.setTB_CODEC_POS2(0);
            deviceEx2.setTB_CODEC_POS3(0);

            // Item 0 is sent as 3, item 1 as 1 and item 2 as 2, in list order. All three selected
            // gives 3,1,2. Items 0 and 2 give 3,2,0. Item 2 alone gives 2,0,0.
            if (item1.IsSelected)
            {
                deviceEx2.setTB_CODEC_POS1(3);
                if (item2.IsSelected)
                {
                    deviceEx2.setTB_CODEC_POS2(1);
                    if (item3.IsSelected)
                    {
                        deviceEx2.setTB_CODEC_POS3(2);
                    }

                }
                else if (item3.IsSelected)
                {
                    deviceEx2.setTB_CODEC_POS2(2);
                    deviceEx2.setTB_CODEC_POS3(0);
                }
            }
            else if (item2.IsSelected)
            {
                deviceEx2.setTB_CODEC_POS1(1);
                if (item3.IsSelected)
                {
                    deviceEx2.setTB_CODEC_POS2(2);
                    deviceEx2.setTB_CODEC_POS3(0);
                }
                else
                {
                    deviceEx2.setTB_CODEC_POS2(0);
                    deviceEx2.setTB_CODEC_POS3(0);
                }

            }
            else if (item3.IsSelected)
            {
                deviceEx2.setTB_CODEC_POS1(2);
            }
            else
            {
                // With no codec selected, slot 1 is written as 1, the value Load shows as item 1.
                deviceEx2.setTB_CODEC_POS1(1);
                deviceEx2.setTB_CODEC_POS2(0);
                deviceEx2.setTB_CODEC_POS3(0);
            }

            // The three checkboxes write 1 only when IsChecked is true. Unchecked or indeterminate
            // writes 0.
            if (talk_callkeyhangup.IsChecked == true)
            {
                deviceEx2.setTB_CALL_KEY_TO_HANG_UP(1); 
            }
            else
            {
                deviceEx2.setTB_CALL_KEY_TO_HANG_UP(0);
            }

            if (talk_enableringlineout.IsChecked == true)
            {
                deviceEx2.setTB_ENABLE_RING_LINE_OUT(1);
            }
            else
            {
                deviceEx2.setTB_ENABLE_RING_LINE_OUT(0);
            }

            if (talk_enabletalklineout.IsChecked == true)
            { 
                deviceEx2.setTB_ENABLE_TALK_LINE_OUT(1);
            }
            else
            {
                deviceEx2.setTB_ENABLE_TALK_LINE_OUT(0);
            }

            // The talk gain and volume setters take the slider doubles directly, with no cast
            // here.
            deviceEx2.setTB_INPUT_GAIN(this.talkgain.Value);
            deviceEx2.setTB_TALK_VOLUME(this.talkvolume.Value);

            LoginWindow loginWindow = new LoginWindow();
            // ShowDialog blocks until the login window closes. Its Answer is what NpLogIn
            // receives.
            loginWindow.ShowDialog();
            // Cancelling returns without writing. The setters above have still changed deviceEx2.
            if (loginWindow.CANCEL_BUTTON)
            {
                Log.Debug("Cancel Pressed so return");
                return;

            }


            // Only a result of 1 counts as logged in. Any other value shows the password message
            // and stops.
            int login = NASetup64.NpLogIn(deviceEx2, USE_BROADCAST, loginWindow.Answer);
            if (login != 1)
            {
                Log.Debug("PASSWORD ERROR");
                BespokeFusion.MaterialMessageBox.Show("Password is Incorrect", false);
                return;
            }
            // The progress window is not modal. Its finish button stays disabled until logout has
            // been tried.
            FlushDialog flushDialog = new FlushDialog();
            flushDialog.Show();
            flushDialog.finish_button.IsEnabled = false;
            flushDialog.progress_sync.Text = "Logged in ... Started.....Write Settings";

            // A result of 1 means the device was updated. Anything else appends a failure line,
            // but logout is still attempted.
            int result = NASetup64.NpWriteSettingEx(deviceEx2, USE_BROADCAST);
            Log.Debug("NpWriteSettingEx result = " + result);

            if (result == 1) { flushDialog.progress_sync.Text = flushDialog.progress_sync.Text + "\nDevice Updated"; } else { flushDialog.progress_sync.Text = flushDialog.progress_sync.Text + "\nDevice Failed to Update"; }
            // Logout runs after every write attempt, successful or not. Its own result of 1 is
            // reported separately.
            int logout = NASetup64.NpLogOut(deviceEx2, USE_BROADCAST);
            if (logout != 1)
            {
                Log.Debug("LOGOUT ERROR");
                flushDialog.progress_sync.Text = flushDialog.progress_sync.Text + "\nLogout Error";
            }
            else
            {
                Log.Debug("LOGOUT GOOD");
                flushDialog.progress_sync.Text = flushDialog.progress_sync.Text + "\nLogout Sucessful";
            }




            flushDialog.finish_button.IsEnabled = true;

        }

        private void cancel_button_Click(object sender, RoutedEventArgs e)
        {
            // Closing discards any edits not yet written. Nothing here saves them.
            this.Close();
        }

        private void dhcp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0, DHCP on, locks the IP, gateway and mask boxes. Any other index unlocks
            // them.
            if (this.dhcp.SelectedIndex == 0)
            {
                this.ipaddress.IsEnabled = false;
                this.gatewayaddress.IsEnabled = false;
                this.subnetmask.IsEnabled = false;
            }
            else
            {
                this.ipaddress.IsEnabled = true;
                this.gatewayaddress.IsEnabled = true;
                this.subnetmask.IsEnabled = true;
            }
        }
        private void autodns_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Automatic DNS at index 0 locks both DNS boxes.
            if (this.autodns.SelectedIndex == 0)
            {
                this.preferreddns.IsEnabled = false;
                this.alternatedns.IsEnabled = false;
            }
            else
            {
                this.preferreddns.IsEnabled = true;
                this.alternatedns.IsEnabled = true;
            }

        }
        private void useurl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For the URL lists, index 0 enables the destination box and any other index disables
            // it.
            if (this.useurl1.SelectedIndex == 0)
            {
                this.destinationurl1.IsEnabled = true;
            }
            else
            {
                this.destinationurl1.IsEnabled = false;
            }

        }

        private void useurl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.useurl.SelectedIndex == 0)
            {
                this.destinationurl.IsEnabled = true;
            }
            else
            {
                this.destinationurl.IsEnabled = false;
            }
        }

        private void softvolume_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void volume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Input is blocked when the typed text contains any non-digit. Handled true stops the
            // character reaching the box.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void button_save_Click(object sender, RoutedEventArgs e)
        {
            // Any result other than OK cancels the save.
            var res = BespokeFusion.MaterialMessageBox.ShowWithCancel("Are you sure you want to save current configuration", false);
            if (res != MessageBoxResult.OK) { return; }
            // Writes whatever bytes getOriginalPayload returns. Edits not yet passed through
            // Modify are not taken from the form.
            byte[] source = deviceEx2.getOriginalPayload();
            string file_name = deviceEx2.Mac + ".dat";
            file_name = file_name.Replace(":", "_");
            // Each colon in the MAC becomes an underscore, with .dat appended. The relative name
            // resolves against the process working directory, and any existing file is
            // overwritten.
            File.WriteAllBytes(file_name, source);
            BespokeFusion.MaterialMessageBox.Show("File " + file_name + " saved with " + source.Length.ToString() + " bytes ", false);
        }

        private void button_load_Click(object sender, RoutedEventArgs e)
        {

            // Only OK continues. Form edits not yet written are replaced by the file contents.
            var res = BespokeFusion.MaterialMessageBox.ShowWithCancel("Are you sure you want to load config.  You will lose existing changes", false);
            if (res != MessageBoxResult.OK) { return; }

            //// Load the config based on mac address
            string file_name = deviceEx2.Mac + ".dat";
            string ip = this.ipaddress.Text;
            string version = deviceEx2.FirmwareVersion;
            file_name = file_name.Replace(":", "_");
            // With no file saved for this MAC, a message says so and the form is left as it is. The
            // IP from the form is reapplied after rebuilding, so the object carries the address
            // shown on screen rather than the one in the file. The firmware version comes from the
            // object being replaced.
            if (!File.Exists(file_name)) { BespokeFusion.MaterialMessageBox.Show("File Not Found " + file_name, false); return; }
            byte[] source = File.ReadAllBytes(file_name);
            // The file bytes build a new device object that replaces deviceEx2. The old object's
            // firmware version is passed along.
            deviceEx2 = new DeviceEx2(source, version);
            deviceEx2.setLocalIP(ip);

            // McastEntries is already set, so Load refills the controls but keeps the current
            // directory lists and DEVICE_IP_ADDRESS.
            Load(deviceEx2);

            BespokeFusion.MaterialMessageBox.Show("File " + file_name + " Loaded with " + source.Length.ToString() + " bytes ", false);
        }

        private void talk_autohangup_Click(object sender, RoutedEventArgs e)
        {
            // The sender is cast to ToggleButton. An indeterminate state would make the bool cast
            // throw.
            if ((bool)(sender as ToggleButton).IsChecked)
            { this.talk_autoanswertime.IsEnabled = false; }
            else
            { this.talk_autoanswertime.IsEnabled = true; }
        }

        private void talkgain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void talkvolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void applytemplate_Click(object sender, RoutedEventArgs e)
        {
            var res = BespokeFusion.MaterialMessageBox.ShowWithCancel("Are you Sure you want to apply?", false);
            if (res != MessageBoxResult.OK) { return; }

            // The context is disposed when the block ends, whether it returns early or catches an
            // error.
            using (SQLiteDBContext db = new SQLiteDBContext())
            {
                try
                {
                    // With no template rows, one blank Template is stored and the method returns.
                    // The form is left unchanged and no "Template Applied" message appears.
                    if (db.templates.Count()==0)
                    {
                        Template new_template = new Template();
                        db.templates.Add(new_template);
                        Log.Debug("Added blank record");
                        db.SaveChanges();
                        return;
                    }
                    else
                    {
                        Log.Debug("Single Record Exists");
                        // Only the first template row is used.
                        var current_template = db.templates.FirstOrDefault<Template>();


                        // Template values go only into the form. They reach the device once Modify
                        // runs and finds them different.
                        multicast1.Text = current_template.mcast1_add;
                        multicast1_port.Text = current_template.mcast1_port.ToString();
                        multicast2.Text = current_template.mcast2_add;
                        multicast2_port.Text = current_template.mcast2_port.ToString();
                        multicast3.Text = current_template.mcast3_add;
                        multicast3_port.Text = current_template.mcast3_port.ToString();
                        multicast4.Text = current_template.mcast4_add;
                        multicast4_port.Text = current_template.mcast4_port.ToString();
                        multicast5.Text = current_template.mcast5_add;
                        multicast5_port.Text = current_template.mcast5_port.ToString();
                        multicast6.Text = current_template.mcast6_add;
                        multicast6_port.Text = current_template.mcast6_port.ToString();
                        multicast7.Text = current_template.mcast7_add;
                        multicast7_port.Text = current_template.mcast7_port.ToString();
                        multicast8.Text = current_template.mcast8_add;
                        multicast8_port.Text = current_template.mcast8_port.ToString();
                        multicast9.Text = current_template.mcast9_add;
                        multicast9_port.Text = current_template.mcast9_port.ToString();
                        multicast10.Text = current_template.mcast10_add;
                        multicast10_port.Text = current_template.mcast10_port.ToString();

                        // Groupcast template values are strings placed as they are. Modify later
                        // parses them with short.Parse.
                        groupcast1.Text = current_template.gcast1_add;
                        groupcast2.Text = current_template.gcast2_add;
                        groupcast3.Text = current_template.gcast3_add;
                        groupcast4.Text = current_template.gcast4_add;
                        groupcast5.Text = current_template.gcast5_add;
                        groupcast6.Text = current_template.gcast6_add;
                        groupcast7.Text = current_template.gcast7_add;
                        groupcast8.Text = current_template.gcast8_add;

                        // The template volume is applied to the multicast volume slider.
                        this.mvolume.Value = current_template.volume;

                    }


                }
                catch (Exception ea)
                {
                    // Errors are only logged, so execution continues to the success message below.
                    Log.Debug(ea.Message);
                }
            }


            // Shown after a caught exception too, but not after the blank-record path, which has
            // already returned.
            BespokeFusion.MaterialMessageBox.Show("Template Applied", false);

        }

        private void mcastlist_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show zero-based indexes, assigned as each row container loads.
            e.Row.Header = (e.Row.GetIndex()).ToString();
        }

        private void mcastlist_Drop(object sender, DragEventArgs e)
        {
            // If the previous index was out of range then just return.
            if (prevRowIndex < 0) { return; }


            // Get the index of the current object under the current mouse position.
            int currDragDropRowIndex = GetDataGridItemCurrentRowIndex(e.GetPosition);

            // If the row index was out of range then return.
            if (currDragDropRowIndex < 0) { return; }
            // If the item has been moved to it's original place then just return.
            if (currDragDropRowIndex == prevRowIndex) { return; }

            // A drop onto the last row is refused with a message. With five items that is index 4.
            if (currDragDropRowIndex == mcastlist.Items.Count - 1)
            {
                BespokeFusion.MaterialMessageBox.Show("This row-index cannot be used for Drop Operations", false);
                return;
            }

            // The entry is removed and then inserted at the target index. Moving from 1 to 3 in
            // A,B,C,D,E gives A,C,D,B,E, and moving from 3 to 1 gives A,D,B,C,E. The saves later
            // number rows in this new order.
            mcastDirectoryObject movedEntry = McastEntries[prevRowIndex];

            McastEntries.RemoveAt(prevRowIndex);
            McastEntries.Insert(currDragDropRowIndex, movedEntry);


        }


        /// <summary>
        /// Returns the first multicast row whose bounds contain the pointer, or -1 when no
        /// generated row does.
        /// </summary>
        private int GetDataGridItemCurrentRowIndex(GetDragDropPosition pos)
        {
            int curIndex = -1;
            for (int i = 0; i < mcastlist.Items.Count; i++)
            {
                DataGridRow itm = GetDataGridRowItem(i);
                if (itm != null && IsTheMouseOnTargetRow(itm, pos))
                {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        private DataGridRow GetDataGridRowItem(int index)
        {
            // A null result is returned until the grid has generated its row containers. Rows with
            // no container, for example virtualised ones, are skipped by the caller.
            if (mcastlist.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated) { return null; }
            return mcastlist.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;


        }
        private bool IsTheMouseOnTargetRow(Visual theTarget, GetDragDropPosition pos)
        {
            // The bounds and the pointer position are both measured in the row's own coordinates,
            // so Contains compares like with like.
            Rect posBounds = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point theMousePos = pos((IInputElement)theTarget);
            return posBounds.Contains(theMousePos);
        }

        private void mcastlist_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // prevRowIndex is shared with the contact grid and is overwritten on each press in
            // either grid.
            prevRowIndex = GetDataGridItemCurrentRowIndex(e.GetPosition);

            if (prevRowIndex < 0) { return; }

            mcastlist.SelectedIndex = prevRowIndex;

            mcastDirectoryObject selectedEntry = mcastlist.Items[prevRowIndex] as mcastDirectoryObject;

            if (selectedEntry == null) { return; }
            // DoDragDrop blocks until the drag ends, so mcastlist_Drop runs inside this call. The
            // entry is reselected afterwards unless the drop reported no effect.
            if (DragDrop.DoDragDrop(mcastlist, selectedEntry, DragDropEffects.Move) != DragDropEffects.None)
            {
                mcastlist.SelectedItem = selectedEntry;
            }

        }

        private void directorylist_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Same zero-based row header as the multicast grid.
            e.Row.Header = e.Row.GetIndex().ToString();
        }

        private void directorylist_Drop(object sender, DragEventArgs e)
        {
            // Mirrors mcastlist_Drop for the contact grid, with log lines for each early exit.
            Log.Debug("directorylist_Drop called");
            /// If the previous index was out of range then just return.
            if (prevRowIndex < 0) { Log.Debug("Exit 1");  return; }

            /// Get the index of the current object under the current mouse position.
            int currDragDropRowIndex = d_GetDataGridItemCurrentRowIndex(e.GetPosition);
            Log.Debug("index is " + currDragDropRowIndex.ToString());

            /// If the row index was out of range then return.
            if (currDragDropRowIndex < 0) { Log.Debug("Exit 2"); return; }
            /// If the item has been moved to it's original place then just return.
            if (currDragDropRowIndex == prevRowIndex) { Log.Debug("Exit 3"); return; }

            // As with multicast, the last row cannot be a drop target.
            if (currDragDropRowIndex == directorylist.Items.Count - 1)
            {
                BespokeFusion.MaterialMessageBox.Show("This row-index cannot be used for Drop Operations", false);
                return;
            }

            // Same remove-then-insert reorder, on ContactEntries.
            ContactDirectoryObject movedEntry = ContactEntries[prevRowIndex];

            ContactEntries.RemoveAt(prevRowIndex);
            ContactEntries.Insert(currDragDropRowIndex, movedEntry);

        }

        /// <summary>
        /// Contact-grid version of the row hit test, logging the row found.
        /// </summary>
        private int d_GetDataGridItemCurrentRowIndex(GetDragDropPosition pos)
        {
            int curIndex = -1;
            for (int i = 0; i < directorylist.Items.Count; i++)
            {
                DataGridRow itm = d_GetDataGridRowItem(i);
                if (itm != null && d_IsTheMouseOnTargetRow(itm, pos))
                {
                    Log.Debug("Mouse is on target " + i.ToString());
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        private DataGridRow d_GetDataGridRowItem(int index)
        {
            // Null until the contact grid's containers are generated.
            if (directorylist.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated) { return null; }
            return directorylist.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;


        }
        private bool d_IsTheMouseOnTargetRow(Visual theTarget, GetDragDropPosition pos)
        {
            Rect posBounds = VisualTreeHelper.GetDescendantBounds(theTarget);
            // The pointer position is taken relative to the row, matching its descendant bounds.
            Point theMousePos = pos((IInputElement)theTarget);
            return posBounds.Contains(theMousePos);
        }

        private void directorylist_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sets the shared prevRowIndex that directorylist_Drop reads during the drag started
            // below.
            prevRowIndex = d_GetDataGridItemCurrentRowIndex(e.GetPosition);

            if (prevRowIndex < 0) { return; }

            directorylist.SelectedIndex = prevRowIndex;

            ContactDirectoryObject selectedEntry = directorylist.Items[prevRowIndex] as ContactDirectoryObject;

            if (selectedEntry == null) { return; }
            // Blocks while the drag runs, and the drop handler reorders ContactEntries meanwhile.
            if (DragDrop.DoDragDrop(directorylist, selectedEntry, DragDropEffects.Move) != DragDropEffects.None)
            {
                directorylist.SelectedItem = selectedEntry;
            }


        }

        private void mcast_update_Click(object sender, RoutedEventArgs e)
        {
            // Saves first and pushes only if the save was confirmed. The push sends every grid
            // row, including rows with blank descriptions that the save skipped.
            Log.Debug("mcast_update_Click called");
            ///Call Save Push then Push to DLL; a cancelled save pushes nothing
            if (!mcast_save_Click(sender, e, "Push To Device")) { return; }

            mcastlist.Items.Refresh();

            Log.Debug("Now Convert into Dictionary to pass to DLL");
            // Keys run from 1 in grid order, so the device receives entries in the order they were
            // dragged into.
            List<mcastDirectoryObject> row = mcastlist.Items.OfType<mcastDirectoryObject>().ToList();
            Dictionary<int, string> _dict = new Dictionary<int, string>();
            int number = 1;
            foreach (ZoneController.Database.Entity.mcastDirectoryObject r in row)
            {
                // '|' separates the address from the description in each value, so any '|' in a
                // description becomes '_'. This also changes the row object shown in the grid.
                r.Description = r.Description?.Replace("|", "_");
                _dict.Add(number, r.mcastaddress + "|" + r.Description);
                number++;
            }

            Log.Debug("Now Push List");
            // The push goes to DEVICE_IP_ADDRESS, not through the broadcast or login path used by
            // Modify.
            NASetup64.UpdateMulticastList(DEVICE_IP_ADDRESS, _dict);
            Log.Debug("Finished Pushing list");



        }

        private void mcast_save_Click(object sender, RoutedEventArgs e)
        {
            // The button handler drops the bool result. Only mcast_update_Click uses it.
            mcast_save_Click(sender, e,null);
        }

        private bool mcast_save_Click(object sender, RoutedEventArgs e,string doPush=null)
        {
            // Rows are stored under deviceEx2.Mac, so deviceEx2 must be set before this runs.
            string current_mac = deviceEx2.Mac;
            Log.Debug("mcast save list called for " + current_mac);

            MessageBoxResult res;
            if (doPush == null)
            { res = BespokeFusion.MaterialMessageBox.ShowWithCancel("Are you sure you want to save?", false); }
            else
            { res = BespokeFusion.MaterialMessageBox.ShowWithCancel("Are you sure you want to save then push?", false); }
            
            // Only Cancel stops the save, so any other result from the dialog counts as
            // confirmation and the method returns true.
            if (res == MessageBoxResult.Cancel) { return false; }

            using (SQLiteDBContext db = new SQLiteDBContext())
            {
                Log.Debug("remove existing mac details");
                // All stored rows for this MAC are deleted and committed before the new rows are
                // added. The list is then rewritten from the grid rather than merged.
                db.mcastdir.RemoveRange(db.mcastdir.Where(a => a.macaddress == current_mac));
                db.SaveChanges();

                int number = 1;
                this.mcastlist.Items.Refresh();
                List<mcastDirectoryObject> row = mcastlist.Items.OfType<mcastDirectoryObject>().ToList();
                foreach (ZoneController.Database.Entity.mcastDirectoryObject r in row)
                {

                    // Rows with a null or blank description are skipped, and fastkey counts only
                    // the rows kept. For example, grid rows A, blank, C are stored with fastkeys 1
                    // and 2.
                    if (!String.IsNullOrEmpty(r.Description?.Trim()))
                    {
                        Log.Debug(number.ToString() + " Update " + r.Description + " " + r.mcastaddress);

                        mcastDirectoryObject mco = new mcastDirectoryObject();

                        // Each saved row gets a new Guid, so repeated saves never reuse the
                        // deleted rows' ids.
                        mco.id = Guid.NewGuid();

                        mco.macaddress = current_mac;
                        mco.Description = r.Description;
                        mco.mcastaddress = r.mcastaddress;
                        mco.fastkey = number;
                        number++;

                        db.mcastdir.Add(mco);


                    }

                }

                // All added rows are committed in one SaveChanges, after the delete's own commit.
                db.SaveChanges();

                SnackBar7("Mcast Saved");


            }
            return true;
        }

        private void mcast_save_default_Click(object sender, RoutedEventArgs e)
        {
            // Same rebuild as mcast_save_Click, but stored under DEFAULTMAC and not returning a
            // result.
            string current_mac = DEFAULTMAC;
            Log.Debug("mcast save list called for " + current_mac);


            var res = BespokeFusion.MaterialMessageBox.ShowWithCancel("Are you sure you want to save default?", false);

            if (res == MessageBoxResult.Cancel) { return; }

            using (SQLiteDBContext db = new SQLiteDBContext())
            {
                Log.Debug("remove existing mac details");
                // The previous defaults are deleted and committed before the current grid rows are
                // stored as the new defaults.
                db.mcastdir.RemoveRange(db.mcastdir.Where(a => a.macaddress == current_mac));
                db.SaveChanges();

                int number = 1;
                mcastlist.Items.Refresh();
                List<mcastDirectoryObject> row = mcastlist.Items.OfType<mcastDirectoryObject>().ToList();
             
                foreach (ZoneController.Database.Entity.mcastDirectoryObject r in row)
                {
                    /// check that the description isn't blank
                    ///


                    if (!String.IsNullOrEmpty(r.Description?.Trim()))
                    {
                        Log.Debug("Default Update " + r.Description + " " + r.mcastaddress);

                        mcastDirectoryObject mco = new mcastDirectoryObject();

                        
                        mco.id = Guid.NewGuid();
                        mco.macaddress = current_mac;
                        mco.Description = r.Description;
                        mco.mcastaddress = r.mcastaddress;
                        mco.fastkey = number;
                        number++;
                        db.mcastdir.Add(mco);

                    }

                }

                db.SaveChanges();
                SnackBar7("Mcast Default Saved");


            }
        }

        private void mcast_load_default_Click(object sender, RoutedEventArgs e)
        {
            var res = BespokeFusion.MaterialMessageBox.ShowWithCancel("Are you sure you want to remove existing?", false);

            if(res == MessageBoxResult.Cancel) { return; }

            // Load Default only rebinds the grid to the default rows. They are stored under this
            // device's MAC only when Save is pressed.
            McastEntries = new McastCollection(DEFAULTMAC);
            // The grid is rebound to a new collection. Rows dragged or edited in the old
            // collection are dropped from the view.
            this.mcastlist.DataContext = McastEntries;
            mcastlist.Items.Refresh();


            SnackBar7("Default Loaded");
        }

        private void directory_update_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("directory_update_Click called");
            ///Call Save Push then Push to DLL; a cancelled save pushes nothing
            if (!directory_save_Click(sender, e, "Push To Device")) { return; }

            directorylist.Items.Refresh();

            Log.Debug("Now Convert into Dictionary to pass to DLL");
            List<ContactDirectoryObject> row = directorylist.Items.OfType<ContactDirectoryObject>().ToList();
            Dictionary<int, string> _dict = new Dictionary<int, string>();
            int number = 1;
            foreach (ZoneController.Database.Entity.ContactDirectoryObject r in row)
            {
                r.Description = r.Description?.Replace("|", "_");
                // Each contact is sent as number, description and group name joined by '|', keyed
                // from 1 in grid order. For example, the first row becomes key 1 with three
                // '|'-separated fields.
                _dict.Add(number, r.sipnumber+"|"+r.Description+"|"+r.groupname);
                number++;
            }

            Log.Debug("Now Push List");
            // Pushed by IP to DEVICE_IP_ADDRESS, after the save above has been confirmed.
            NASetup64.UpdateContactList(DEVICE_IP_ADDRESS, _dict);
            Log.Debug("Finished Pushing list");


        }

        private void directory_save_Click(object sender, RoutedEventArgs e)
        {
            directory_save_Click(sender, e, null);
        }

        private bool directory_save_Click(object sender, RoutedEventArgs e, string doPush = null, string mac = null)
        {
            // A given mac overrides deviceEx2.Mac. directory_save_default_Click uses this to store
            // the grid under DEFAULTMAC with the same code.
            string current_mac = mac ?? deviceEx2.Mac;
            Log.Debug("contact save list called for "+current_mac);

            MessageBoxResult res;
            if (doPush == null)
            { res = MaterialMessageBox.ShowWithCancel("Are you sure you want to save?", false); }
            else
            { res = MaterialMessageBox.ShowWithCancel("Are you sure you want to save then push?", false); }
            if (res == MessageBoxResult.Cancel) { return false; }

            using (SQLiteDBContext db = new SQLiteDBContext())
            {
                Log.Debug("remove existing mac details");
                // Existing contacts for the chosen MAC are deleted and committed before the new
                // rows are added.
                db.contactdir.RemoveRange(db.contactdir.Where(a => a.macaddress == current_mac));
                db.SaveChanges();

                int number = 1;
                this.directorylist.Items.Refresh();
                List<ContactDirectoryObject> row = directorylist.Items.OfType<ContactDirectoryObject>().ToList();
                                                  

                foreach (ZoneController.Database.Entity.ContactDirectoryObject r in row)
                {
                    /// check that the description isn't blank
                    ///





                    if (!String.IsNullOrEmpty(r.Description?.Trim()))
                    {
                        // Blank-description rows are skipped and fastkeys count only the kept
                        // rows, as in the multicast save.
                        Log.Debug(number.ToString() + " Update " + r.Description + " " + r.macaddress);

                        ContactDirectoryObject mco = new ContactDirectoryObject();

                        mco.id = Guid.NewGuid();
                        mco.macaddress = current_mac;
                        mco.Description = r.Description;
                        mco.sipnumber = r.sipnumber;
                        mco.fastkey = number;
                        mco.groupname = r.groupname;
                        number++;
                        db.contactdir.Add(mco);


                    }

                }

                db.SaveChanges();
                SnackBar8("Contacts Saved");


            }
            return true;
        }

        private void directory_save_default_Click(object sender, RoutedEventArgs e)
        {

            // The default save passes no push text, so it uses the plain save prompt and then
            // stores under DEFAULTMAC.
            directory_save_Click(sender, e, null, DEFAULTMAC);

        }

        private void directory_load_default_Click(object sender, RoutedEventArgs e)
        {
            var res = BespokeFusion.MaterialMessageBox.ShowWithCancel("Are you sure you want to remove existing?", false);

            if (res == MessageBoxResult.Cancel) { return; }
            // The default contacts are shown only. They become this device's list once Save is
            // pressed.
            ContactEntries = new DirectoryCollection(DEFAULTMAC);
            // The contact grid is rebound to the default rows. CURRENT_MAC_FOR_DEVICE is left
            // unchanged.
            this.directorylist.DataContext = ContactEntries;
            directorylist.Items.Refresh();


            SnackBar8("Default Loaded");
        }

        private void SnackBar7(string mess)
        {
            double seconds = 2.5;
            // Queues a snackbar message that stays for 2.5 seconds. SnackBar8 does the same for
            // the contact tab's snackbar.
            this.SnackBarSeven.MessageQueue.Enqueue(mess, null, null, null, false, true, TimeSpan.FromSeconds(seconds));
        }
        private void SnackBar8(string mess)
        {
            double seconds = 2.5;
            this.SnackBarEight.MessageQueue.Enqueue(mess, null, null, null, false, true, TimeSpan.FromSeconds(seconds));
        }


        private void McastEntriesFiltered_OnFilter(object sender, FilterEventArgs e)
        {
            Log.Debug("McastEntriesFiltered_OnFilter called with mac "+CURRENT_MAC_FOR_DEVICE);
            // Accepts only rows whose macaddress matches CURRENT_MAC_FOR_DEVICE.
            if ((e.Item as mcastDirectoryObject).macaddress == CURRENT_MAC_FOR_DEVICE)
                e.Accepted = true;
            else
                e.Accepted = false;
        }

        private void ContactEntriesFiltered_OnFilter(object sender, FilterEventArgs e)
        {
            Log.Debug("ContactEntriesFiltered_OnFilter called with mac "+CURRENT_MAC_FOR_DEVICE);
            // Same MAC test for contact rows.
            if ((e.Item as ContactDirectoryObject).macaddress == CURRENT_MAC_FOR_DEVICE)
                e.Accepted = true;
            else
                e.Accepted = false;


        }

        private void IpTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The candidate text is built by inserting the typed text at the caret, then tested
            // before the box accepts it.
            TextBox textBox = (TextBox)sender;

            // Get the current text in the TextBox
            string currentText = textBox.Text;

            // Create a new string with the new character inserted at the caret
            string newText = currentText.Insert(textBox.CaretIndex, e.Text);


            // Check if the combined text is a valid IP address
            string pattern = @"^(\d{0,3}(\.\d{0,3}){0,3})?$";
            // The pattern allows up to four dot-separated groups of up to three digits, and
            // partial entry is allowed. So "1.2." passes, "1234" and a fifth group fail, and group
            // values above 255 are not checked.
            e.Handled = !Regex.IsMatch(newText, pattern);
        }

        private void SafeTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any character that char.IsDigit rejects blocks the whole input. Only fully numeric
            // text gets through.
            string newText = e.Text;

            // Check that every character of the input is numeric
            foreach (char c in newText)
            {
                if (!char.IsDigit(c))
                {
                    // Not a number, so don't allow the input
                    e.Handled = true;
                    return;
                }
            }

            // Allow the input if it's numeric
            e.Handled = false;
        }


    }

        
    }
