/*
 * Dialog content that applies one group of settings to every selected device at once: either
 * server, port and DHCP values, or a volume. Each button asks for confirmation, passes the whole
 * list to UpdateDevices in a single call, sets the result flags and closes the window that hosts
 * the control.
 */
using BespokeFusion;
using log4net;
using LT.NASetup64.ZoneController.Classes;
using LT.NASetup64.ZoneController.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZoneController.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for BulkEdit.xaml
    /// </summary>
    public partial class BulkEdit : UserControl
    {
        private static readonly ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public bool SUCCESS_UPDATE;
        public List<DeviceInfo> deviceInfos;
        /// <summary>
        /// Starts true, so a window closed without using either button reports cancelled. Both
        /// buttons clear it and set SUCCESS_UPDATE.
        /// </summary>
        public bool IsCancelled = true;

        public BulkEdit(List<DeviceInfo> _select)
        {
            InitializeComponent();
            Log.Debug("Bulk Edit Devices = " + _select.Count().ToString());
            deviceInfos = _select;
        }

        private void EditPMButton_Click(object sender, RoutedEventArgs e)
        {
            // Choosing Cancel returns before any flag changes or the window closes, so the dialog
            // stays open for another try.
            if (MaterialMessageBox.ShowWithCancel("Are you sure you want to update?") == MessageBoxResult.Cancel)
            {
                return;
            }

            Log.Debug("Now Processing Updates");
            // Fills the server, port and DHCP slots and leaves the other two string slots empty.
            // The volume button does the reverse.
            new UpdateDevices(deviceInfos,"", pm_server.Text, pm_port.Text,"", (bool)dhcpset.IsChecked);
            Log.Debug("Finished Processing Updates");
            SUCCESS_UPDATE = true;
            IsCancelled = false;
            Window.GetWindow(this).Close();

        }

        private void EditVolume_Click(object sender, RoutedEventArgs e)
        {
            if (MaterialMessageBox.ShowWithCancel("Are you sure you want to update volume?") == MessageBoxResult.Cancel)
            {
                return;
            }

            Log.Debug("Now Processing Updates");
            new UpdateDevices(deviceInfos, "","","", mvolume.Value.ToString(), false);
            Log.Debug("Finished Processing Updates");
            SUCCESS_UPDATE = true;
            IsCancelled = false;
            Window.GetWindow(this).Close();
        }
    }
}
