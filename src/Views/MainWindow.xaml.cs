/*
 * Runs the main window of a WPF tool that finds zone devices on the network, keeps a SQLite cache
 * of the devices it has seen, and opens an EditPage for a chosen device. The constructor sets up
 * log4net and applies any pending database migrations. It then loads the cached devices, reads the
 * settings and starts a BackgroundWorker that launches two heartbeat listeners. Searching runs
 * NpSearchAll off the UI thread and merges the results into the cache by Mac. Heartbeat events are
 * marshalled to the dispatcher and keep one entry per Mac in the heartbeat grid. The grid
 * double-clicks and the IP lookup open an EditPage and show it only if Connect returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BespokeFusion;
using LT.NASetup64.ZoneController;
using LT.NASetup64.ZoneController.Classes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System.IO;
using Microsoft.Win32;
using log4net;
using log4net.Repository.Hierarchy;
using System.ComponentModel;
using ZoneController.Database;
using ZoneController.Database.Entity;
using log4net.Config;
using log4net.Appender;
using System.Security.Principal;
using ZoneController.classes;
using System.Collections;
using ZoneController.Views.Utils;
using System.Runtime.CompilerServices;
using ZoneController.Views.Dialogs;
using DeviceHeartbeat = LT.NASetup64.ZoneController.Classes.DeviceHeartbeat;

namespace ZoneController.Views
{


    public partial class MainWindow : Window
    {

        /// <summary>
        /// General logger, static and assigned in the constructor, so every other method relies on
        /// the constructor having run first.
        /// </summary>
        private static ILog Log = null;

        /// <summary>
        /// Separate logger used only for heartbeat server activity.
        /// </summary>
        private static ILog BLog = null;
        /// <summary>
        /// Device search helper created in the constructor; Search_Click and fingerip_Click create
        /// it again if it is null.
        /// </summary>
        private static NASetup64? _nasetup64 = null;



        /// <summary>
        /// Static heartbeat list holding one entry per Mac, kept that way by HB_OnProgressUpdate.
        /// worker_RunWorkerCompleted replaces it with the first server's device collection.
        /// </summary>
        private static ObservableCollection<DeviceHeartbeat> _heartbeat = new AsyncObservableCollection<DeviceHeartbeat>();


        /// <summary>
        /// Runs worker_DoWork once, started from the constructor, so the heartbeat servers start
        /// off the UI thread.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker();


        /// <summary>
        /// Result of the last search; it stays null until Search_Click has run, and the edit
        /// handlers rebind dataGrid to it after editing.
        /// </summary>
        List<DeviceInfo> deviceInfos;

        /// <summary>
        /// Heartbeat servers on ports 8877 and 8893, created in worker_DoWork; both report to the
        /// same HB_OnProgressUpdate handler.
        /// </summary>
        private classes.HBServer server;
        private classes.HBServer server1;

        /// <summary>
        /// Filled by LoadConfigSettings and passed to the timeserver dialog; a missing
        /// configuration key leaves the field null.
        /// </summary>
        public string TIME_SERVER_1 = "";

        public string TIME_SERVER_2 = "";

        /// <summary>
        /// Holds the text "false" until LoadConfigSettings overwrites it with the configured value.
        /// </summary>
        public string TIME_FORCE_LOAD = "false";




        public MainWindow()
        {
            InitializeComponent();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;

            FileInfo fh = new FileInfo("logs");
            fh.Directory.Create();

            // log4net must be configured before the loggers are fetched below, or they would have
            // no appenders; the config path is relative to the working directory.
            XmlConfigurator.Configure(LogManager.GetRepository(System.Reflection.Assembly.GetEntryAssembly()), new FileInfo(@"log4net.config"));
            Log = LogManager.GetLogger("Meldeza.All");

            BLog = LogManager.GetLogger("Meldeza.Heatbeat");
            BLog.Info("HBFileAppender started");

            

            Log.Debug("Started Main Log File");

            // Created here so that searches and edits can use it without waiting for a first
            // search.
            _nasetup64 = new NASetup64();

            // Each grid gets its own row style whose EventSetter routes a double-click on any row
            // to that grid's handler; the three styles differ only in the handler.
            Style style = new Style(typeof(DataGridRow));
            style.Setters.Add(new EventSetter(Control.MouseDoubleClickEvent,
                                               new MouseButtonEventHandler(Row_DoubleClick)));
            dataGrid.RowStyle = style;

            // Extended mode lets the user select several rows with Shift or Ctrl.
            dataGrid.SelectionMode = DataGridSelectionMode.Extended;




            System.Windows.Style style1 = new System.Windows.Style(typeof(System.Windows.Controls.DataGridRow));
            style1.Setters.Add(new EventSetter(Control.MouseDoubleClickEvent,
                                               new MouseButtonEventHandler(CachedRow_DoubleClick)));
            cacheddevices.RowStyle = style1;



            System.Windows.Style style2 = new System.Windows.Style(typeof(System.Windows.Controls.DataGridRow));
            style2.Setters.Add(new EventSetter(Control.MouseDoubleClickEvent,
                                               new MouseButtonEventHandler(HB_DoubleClick)));
            heartbeatgrid.RowStyle = style2;





            // show recent connected devices
            using (var _db = new SQLiteDBContext())
            {
                try
                {
                    // Migrations are applied before the first query so that the zoneDeviceInfos
                    // table exists on a new or older database file.
                    if (_db.Database.GetPendingMigrations().Any())
                    {
                        _db.Database.Migrate();
                    }


                    // Loads every cached device; any failure in this block is only logged at debug
                    // level and leaves the cached grid unbound.
                    List<ZoneDeviceInfo>? cache = _db.zoneDeviceInfos.ToList();
                    Log.Debug("Number of cached Devices = " + cache.Count().ToString());
                    if (cache.Count > 0)
                    {
                        Log.Debug("First Device Number = " + cache[0].DeviceNumber);
                    }
        
                    // now set cache to the last chached
                    cacheddevices.DataContext = cache;


                }
                catch (System.Exception ex)
                {
                    // Startup continues after a database error, so the window still opens without
                    // the cached list.
                    Log.Debug(ex.Message);
                }
            }


            // load others settings from config file
            LoadConfigSettings();

            //start heartbeat server
            worker.RunWorkerAsync();

            
            // The grid binds to the collection that exists at this moment. Later updates go
            // through HB_OnProgressUpdate, which rebinds it.
            heartbeatgrid.ItemsSource = _heartbeat;
        }
        

        #region "Config"
        /// <summary>
        /// Reads the three time settings from App.Configuration and logs them. It is called again
        /// before each edit and before the time server dialog, so those actions use the values read
        /// at that moment.
        /// </summary>
        private void LoadConfigSettings()
        {
            // load from the App Configuration

            TIME_SERVER_1 = App.Configuration["AppSettings:timeserver1"];
            TIME_SERVER_2 = App.Configuration["AppSettings:timeserver2"];
            TIME_FORCE_LOAD = App.Configuration["AppSettings:force"];

            

            Log.Debug("Time Server 1 = " + TIME_SERVER_1);
            Log.Debug("Time Server 2 = " + TIME_SERVER_2);
            Log.Debug("Force change = " + TIME_FORCE_LOAD);
           

        }


        #endregion

        /// <summary>
        /// Only warns when the process lacks the Administrator role; the window keeps working
        /// either way.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsAdministrator())
            {
                MaterialMessageBox.ShowWarning("We communicate using Multicast Messaging. To use Multicast messaging you must Run in Administrator Mode. Right Click Icon and select 'Run as Administrator'",false);
            }

        }




        // now make the selection function an async task
        private async void Search_Click(object sender, RoutedEventArgs e)
        {

            // The progress indicator stays visible for the whole search and database merge and is
            // hidden at the end of the handler.
            progressme.Visibility = Visibility.Visible;
            if (_nasetup64 == null)
            {
                _nasetup64 = new NASetup64();
            }

            // NpSearchAll runs on the thread pool to keep the UI responsive. The await resumes on
            // the UI thread, so the grid assignments that follow are made on the thread that owns
            // the controls.
            await Task.Run(() => deviceInfos = _nasetup64.NpSearchAll());

            dataGrid.DataContext = deviceInfos;

            // now add any new devices to the dataContext
            using (var _db = new SQLiteDBContext())
            {
                // Merges the search results into the cache keyed by Mac. A known device keeps its
                // Id and Mac and has the other fields refreshed; an unknown one gets a new row
                // with a fresh Guid.
                foreach (var device in deviceInfos)
                {
                    // look for specific device by mac
                    var dv = _db.zoneDeviceInfos.FirstOrDefault(a => a.Mac == device.Mac);
                    if (dv != null)
                    {
                        // foun device, so just update fields
                        dv.LocalIP = device.LocalIP;
                        dv.DeviceTypeName = device.DeviceTypeName;
                        dv.DeviceName = device.DeviceName;
                        dv.DeviceNumber = device.DeviceNumber;
                        dv.FirmwareVersion = device.FirmwareVersion;
                        dv.OEMBoard = device.OEMBoard;
                        Log.Debug("Updated Device Number " + dv.DeviceNumber);
                    } else {
                        // create new zoneDeviceInfo record

                        ZoneDeviceInfo zoneDeviceInfo = new ZoneDeviceInfo();
                        zoneDeviceInfo.Id = Guid.NewGuid();
                        zoneDeviceInfo.DeviceName = device.DeviceName;
                        zoneDeviceInfo.DeviceNumber = device.DeviceNumber;
                        zoneDeviceInfo.DeviceTypeName = device.DeviceTypeName;
                        zoneDeviceInfo.FirmwareVersion = device.FirmwareVersion;
                        zoneDeviceInfo.Mac = device.Mac;
                        zoneDeviceInfo.LocalIP = device.LocalIP;
                        zoneDeviceInfo.OEMBoard = device.OEMBoard;

                        _db.zoneDeviceInfos.Add(zoneDeviceInfo);
                        Log.Debug("Added Device Number " + zoneDeviceInfo.DeviceNumber);

                    }
                }
                // One SaveChanges call commits all updates and inserts from this search together.
                _db.SaveChanges();

                // Re-reads the table so the cached grid also shows the rows just added.
                List<ZoneDeviceInfo>? cache = _db.zoneDeviceInfos.ToList();
                cacheddevices.DataContext = cache;

            }
            progressme.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Opens the editor for a searched device, using the broadcast flag carried by that device.
        /// </summary>
        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            Log.Debug("Row_DoubleClick Called");
            LoadConfigSettings();

            // The row item must be a DeviceInfo, which holds because this handler is attached only
            // to dataGrid rows.
            DeviceInfo item = (DeviceInfo)(sender as DataGridRow).Item;


            Log.Debug("Edit page Built");
            // The page is built before connecting and is closed again if Connect fails, so it is
            // never shown without a connection.
            EditPage ep = new EditPage(item);

            Log.Debug("Edit Page init Finished");

            // if we connect then show page
            if (ep.Connect(item.USE_BROADCAST))
            {
                Log.Debug("Edit Page Show");
                ep.Show();
            }
            else
            {
                Log.Debug("Edit Page Close");
                ep.Close();
            }

            // now refresh list
            dataGrid.DataContext = deviceInfos;

        }

        /// <summary>
        /// Opens the editor for a heartbeat entry, connecting directly to the LocalIP reported in
        /// the heartbeat rather than by broadcast.
        /// </summary>
        private void HB_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            Log.Debug("Row_DoubleClick Called");

            // Cast matches heartbeatgrid, whose items come from the DeviceHeartbeat collection.
            DeviceHeartbeat item = (DeviceHeartbeat)(sender as DataGridRow).Item;


            Log.Debug("Edit page Built");
            EditPage ep = new EditPage(item);

            Log.Debug("Edit Page Show");

            Log.Debug("Edit Page connect using IP address");
            if (ep.Connect(false, item.LocalIP))
            {
                Log.Debug("Edit Page Show");
                ep.Show();
            }
            else
            {
                Log.Debug("Edit Page Close");
                ep.Close();
            }

            // now refresh list
            dataGrid.DataContext = deviceInfos;

        }

   




        /// <summary>
        /// Opens the editor for a cached device by connecting to the LocalIP stored in the
        /// database, so the device must still be at that address.
        /// </summary>
        private void CachedRow_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            Log.Debug("CachedRow_DoubleClick Called");

            LoadConfigSettings();

            ZoneDeviceInfo item = (ZoneDeviceInfo)(sender as DataGridRow).Item;

            string _ipaddress = item.LocalIP;

            // edit device using this ip address


            Log.Debug("Find IP Address " + _ipaddress);

            // Parameterless EditPage: the device data comes from the connection, not from the
            // cached row.
            EditPage ep = new EditPage();

            Log.Debug("Edit Page init Finished");
            // connect to ip
            if (ep.Connect(false, _ipaddress))
            {
                Log.Debug("Edit Page Show");
                ep.Show();
            }
            else
            {
                Log.Debug("Edit Page Close");
                ep.Close();
            }

            // now refresh list
            dataGrid.DataContext = deviceInfos;
        }

        /// <summary>
        /// Closes the main window only when the user confirms with OK.
        /// </summary>
        private void Closewindow_Click(object sender, RoutedEventArgs e)
        {
            
            if (MaterialMessageBox.ShowWithCancel("Are you sure you want to Exit?", false) == MessageBoxResult.OK)
            {
                this.Close();
            }
        }

        private void aboutbutton_Click(object sender, RoutedEventArgs e)
        {
            About ab = new About();
            ab.Show();
        }


        private void helpbutton_Click(object sender, RoutedEventArgs e)
        {
            Help h = new Help();
            h.Show();
        }


        /// <summary>
        /// Lets the user type an IP address in a modal dialog and opens the editor for whatever
        /// device answers there.
        /// </summary>
        private void fingerip_Click(object sender, RoutedEventArgs e)
        {

            FindIPWindow fip = new FindIPWindow();

            fip.ShowDialog();
            // ShowDialog blocks until the dialog closes, so CANCEL_BUTTON already holds the user's
            // choice.
            if (fip.CANCEL_BUTTON == true)
            {
                Log.Debug("Cancel Pressed so return");
                return;
            }

            // edit device using this ip address

            Log.Debug("Edit page Built");

            if (_nasetup64 == null)
            {
                _nasetup64 = new NASetup64();
            }

            // The text box is read after the dialog has closed; surrounding whitespace is trimmed
            // before connecting.
            string _ipaddress = fip.iptoupdate.Text.Trim();
            Log.Debug("Find IP Address " + _ipaddress);

            EditPage ep = new EditPage();

            Log.Debug("Edit Page init Finished");
            // connect to ip
            if (ep.Connect(false, _ipaddress) == true)
            {
                Log.Debug("Edit Page Show");
                ep.Show();
            }
            else
            {
                Log.Debug("Edit Page Close");
                ep.Close();
            }

            // now refresh list
            dataGrid.DataContext = deviceInfos;
        }




        private void devicelist_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Empties the device cache and rebinds the cached grid. The filter matches every row whose
        /// Id is set, which includes every row added by Search_Click since each gets a new Guid.
        /// </summary>
        private void clear_recent_Click(object sender, RoutedEventArgs e)
        {
            using (var _db = new SQLiteDBContext())
            {
                try
                {
                    _db.zoneDeviceInfos.RemoveRange(_db.zoneDeviceInfos.Where(x => x.Id != null));
                    _db.SaveChanges();

                    var cache = _db.zoneDeviceInfos.ToList();
                    cacheddevices.DataContext = cache;
                }
                catch (System.Exception ex)
                {
                    Log.Debug(ex.Message);
                }
            }
        }



        /// <summary>
        /// Deletes the one cached row whose Id is in the button's CommandParameter and rebinds the
        /// cached grid.
        /// </summary>
        private void deletecachedrow_Click(object sender, RoutedEventArgs e)
        {

            Log.Debug("deletecachedrow click Called");

            Log.Debug("Type = " + sender.GetType()?.ToString());


            object param = (sender as System.Windows.Controls.Button).CommandParameter;

            Log.Debug("ID = " + param.ToString());

            Guid _id;
            // Guid.Parse runs outside the try block, so a parameter that is not a Guid text throws
            // a FormatException from this handler.
            _id = Guid.Parse(param.ToString());

            using (var _db = new SQLiteDBContext())
            {
                try
                {
                    _db.zoneDeviceInfos.RemoveRange(_db.zoneDeviceInfos.Where(x => x.Id == _id));
                    _db.SaveChanges();

                    var cache = _db.zoneDeviceInfos.ToList();
                    cacheddevices.DataContext = cache;
                }
                catch (System.Exception ex)
                {
                    Log.Debug(ex.Message);
                }
            }
        }


        /// <summary>
        /// Opens the editor from a config file saved for a device instead of from a live
        /// connection; the button's CommandParameter holds the device Mac.
        /// </summary>
        private void loadcachedrow_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("loadcachedrow click Called");
            Log.Debug("Type = " + sender.GetType()?.ToString());


            object param = (sender as System.Windows.Controls.Button).CommandParameter;
            Log.Debug("Mac = " + param.ToString());

            MessageBoxResult rs = MaterialMessageBox.ShowWithCancel("Are you sure you want to load saved config?",false);
            if (rs != MessageBoxResult.OK)
            {
                return;
            }

            // create filename
            string filename = param.ToString() + ".dat";
            // Colons are replaced to make a usable file name: "00:11:22:33:44:55" becomes
            // "00_11_22_33_44_55.dat", looked up in the working directory.
            filename = filename.Replace(":", "_");
            Log.Debug("Load Filename " + filename);

            try
            {
                byte[] data = File.ReadAllBytes(filename);

                Log.Debug("====================== build DeviceEx4============");

                // The firmware version given to DeviceEx2 is a fixed string here and is not taken
                // from the cached row.
                string firmwareversion = "V4.2.3C";

                var deviceEx = new DeviceEx2(data, firmwareversion);

                Log.Debug("====================== finished build DeviceEx4============ ");

                Log.Debug("Now check if DeviceEx loaded " + deviceEx.getDeviceNumber());


                Log.Debug("File " + filename + " Loaded with " + data.Length.ToString() + " bytes ");

                EditPage ep = new EditPage();
                // Load fills the editor from the parsed file data, so no Connect call or
                // connection check happens on this path.
                ep.Load(deviceEx);
                ep.Show();

            }
            catch (Exception ex)
            {
                // Any exception in the try block, including a parse error in DeviceEx2, is
                // reported as a missing file.
                MaterialMessageBox.Show("Exception: File Not Found " + filename,false);
            }
        }
        

        private void multicast_list_Click(object sender, RoutedEventArgs e)
        {
            MulticastList m = new MulticastList();
            m.Show();
        }

        /// <summary>
        /// Exports the cached devices as CSV text to a file the user chooses.
        /// </summary>
        private void download_click(object sender, RoutedEventArgs e)
        {
            // get list of devices
            using (var _db = new SQLiteDBContext())
            {
                try
                {
                    var cache = _db.zoneDeviceInfos.ToList();

                    // The header has eight columns, while each data row ends with a trailing comma
                    // and so has a ninth, empty field.
                    string configfile = "type,mac,ipaddress,mic,description,volume,model,location\n";
                    foreach (var c in cache) 
                    {
                        // Each row has a literal type, 0 for mic and volume, and DeviceNumber in
                        // the location column, e.g.
                        // "MeldezaZone,<mac>,<ip>,0,<name>,0,<type>,<number>,". Values are written
                        // unquoted.
                        configfile = configfile + "MeldezaZone," + c.Mac + "," + c.LocalIP + ",0," + c.DeviceName + ",0," + c.DeviceTypeName + "," + c.DeviceNumber + ",\n";
                    }
                    
                    // Nothing is written if the user cancels the dialog; file or database errors
                    // are only logged.
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    if (saveFileDialog.ShowDialog() == true)
                        File.WriteAllText(saveFileDialog.FileName, configfile);
                }
                catch (System.Exception ex)
                {
                    Log.Debug(ex.Message);
                }
            }
        }

        private void mcasttemplate_Click(object sender, RoutedEventArgs e)
        {
            mcasttemplate m = new mcasttemplate();
            m.Show();
        }

        /// <summary>
        /// Checks whether the current Windows identity is in the built-in Administrators role;
        /// Window_Loaded uses this for its multicast warning.
        /// </summary>
        public static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Collects the checked devices from the search grid and passes them to BulkEdit in a modal
        /// window, then reports the outcome in the snackbar.
        /// </summary>
        private void bulkedit_Click(object sender, RoutedEventArgs e)
        {
            //get selected boxed

            IList selitems = dataGrid.SelectedItems;
            // SelectedItems and the row count are only logged; they do not decide which devices
            // are edited.
            Log.Debug("YYY Selected items = " + selitems.Count.ToString());

            IList row = this.dataGrid.Items;
            Log.Debug("Number of rows = " + row.Count.ToString());



            List<DeviceInfo> _devicesselected = new List<DeviceInfo>();

            // Selection is read from IsSelected, which the Select checkbox column binds, not from
            // the grid's row selection logged above, so rows scrolled out of view count too.
            // ItemsSource must hold DeviceInfo items.
            foreach (DeviceInfo item in dataGrid.ItemsSource)
            {
                if (item.IsSelected)
                {
                    _devicesselected.Add(item);
                }
            }

            Log.Debug("MainWindows Devices selected = " + _devicesselected.Count().ToString());



            // BulkEdit is hosted as the content of a borderless, centred 650 by 500 window created
            // here.
            BulkEdit bd = new BulkEdit(_devicesselected);

            Window win = new Window();
            win.Content = bd;
            win.WindowStyle = WindowStyle.None;
            win.Width = 650;
            win.Height = 500;
            win.Background = System.Windows.Media.Brushes.WhiteSmoke;
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // ShowDialog blocks until the BulkEdit window closes, so IsCancelled and
            // SUCCESS_UPDATE hold their final values when read below.
            win.ShowDialog();



            // A cancel is checked first; only a completed run is split into success or failure
            // messages.
            if (bd.IsCancelled == false)
            {
                if (bd.SUCCESS_UPDATE == true)
                {
                    SnackBar7("Bulk Devices updated");
                }
                else
                {
                    SnackBar7("Bulk Devices Update failed");
                }

            } else
            {
                SnackBar7("Cancelled");
            }
        }

        /// <summary>
        /// Queues a snackbar message whose last argument keeps it on screen for 2.5 seconds.
        /// </summary>
        private void SnackBar7(string mess)
        {
            double duration = 2.5;
            SnackBarSeven.MessageQueue.Enqueue(mess, null, null, null, false, true, TimeSpan.FromSeconds(duration));
        }

        /// <summary>
        /// Any checked box enables bulk edit.
        /// </summary>
        private void OnChecked(object sender, RoutedEventArgs e)
        {
            SnackBar7("Multiple Edit Enabled");
            bulkedit.IsEnabled = true;
        }

        /// <summary>
        /// Bulk edit is disabled only when no row in the search grid is still checked. For example,
        /// after three boxes are checked and one is unchecked, the button stays enabled.
        /// </summary>
        private void UnChecked(object sender, RoutedEventArgs e)
        {
            int totalselected = this.dataGrid.Items.Cast<DeviceInfo>().Where(a => a.IsSelected == true).Count();
            if (totalselected == 0)
            {
                SnackBar7("Multiple Edit Disabled");
                bulkedit.IsEnabled = false;
            }
            
        }


        /// <summary>
        /// Runs on a thread-pool thread. It creates both heartbeat servers, wires their events to
        /// HB_OnProgressUpdate and starts them. worker_RunWorkerCompleted runs after this method
        /// returns.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BLog.Info("Worker Background Server Started");

            BackgroundWorker worker = sender as BackgroundWorker; //Gets the object that called invoked this callback method

            // Set inside DoWork, after RunWorkerAsync has already been called.
            worker.WorkerReportsProgress = true;


            // start heartbeat server
            int HB_PORT = 8877;
            // The second server listens on its own port and feeds the same heartbeat list as the
            // first.
            int HB_PORT_Beat = 8893;


            // IPAddress.Any listens on every local network interface.
            server = new HBServer(IPAddress.Any, HB_PORT);
            server.OnProgressUpdate += HB_OnProgressUpdate;

            server1 = new HBServer(IPAddress.Any, HB_PORT_Beat);
            server1.OnProgressUpdate += HB_OnProgressUpdate;

            BLog.Info("Server starting...");
            server.Start();
            server1.Start();
        }

        /// <summary>
        /// 
        /// Async pattern:
        /// This executes on the GUI thread after the work is done. This method is where you need to update your UI.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs once after worker_DoWork returns.
            BLog.Info("worker_RunWorkerCompleted called");

            Application.Current.Dispatcher.Invoke(() =>
            {
                    BLog.Info("Update DataGrid with devices");
            
                // From here on, HB_OnProgressUpdate adds and removes entries in the first server's
                // devices collection instead of the collection built in the field initializer.
                _heartbeat = server.devices;
            });
        }



        /// <summary>
        /// Receives heartbeats from either server, possibly on a server thread. The time is stamped
        /// before the update is marshalled to the UI thread.
        /// </summary>
        private void HB_OnProgressUpdate(DeviceHeartbeat _d) {

            BLog.Info("Progress Reported " + _d.Mac);

            // LastSeen uses local time at the moment the event arrives, not a time sent by the
            // device.
            _d.LastSeen = DateTime.Now;

            // if exists then just update

            // if not then add


            this.Dispatcher.Invoke(() =>
            {
                // remove item and add updated version
                DeviceHeartbeat? orig = _heartbeat.FirstOrDefault(a => a.Mac == _d.Mac);
                // Removing and re-adding by Mac keeps one entry per device and moves the latest
                // heartbeat to the end. For example, heartbeats from A, then B, then A leave the
                // list as B, A.
                if (orig is not null)
                {
                    _heartbeat.Remove(orig);
                }
                _heartbeat.Add(_d);

                BLog.Info("Dispatcher invoked count " + _heartbeat.Count.ToString());

                // Reassigning ItemsSource on every update points the grid at the current
                // collection even after worker_RunWorkerCompleted has replaced _heartbeat.
                heartbeatgrid.ItemsSource = _heartbeat;
                heartbeatgrid.Items.Refresh();
            });


        }

        /// <summary>
        /// Re-reads the settings and opens the time server dialog modally with the three current
        /// values.
        /// </summary>
        private void timeservertemplate_Click(object sender, RoutedEventArgs e)
        {
            LoadConfigSettings();
            timeserver ts = new timeserver(TIME_SERVER_1,TIME_SERVER_2,TIME_FORCE_LOAD);
            ts.ShowDialog();
        }
    }
}
