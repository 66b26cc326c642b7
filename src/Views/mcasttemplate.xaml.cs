/*
 * Edits one stored template of ten multicast address and port pairs, eight group-cast addresses
 * and a volume. The constructor loads the first row of the templates table into the boxes and the
 * slider, and Modify writes the boxes back into that same row. Each of the two steps opens and
 * disposes its own SQLite context, so no entity is held between loading and saving. A separate
 * handler rejects typed text that contains any non-digit.
 */
using log4net;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using ZoneController.Database;

namespace ZoneController.Views
{
    /// <summary>
    /// Interaction logic for mcasttemplate.xaml
    /// </summary>

    public partial class mcasttemplate : Window
    {
        private static readonly ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Keeps a single template row. On first open it inserts a blank row so Modify has one to
        /// update. Every open then copies the first row into the boxes.
        /// </summary>
        public mcasttemplate()
        {
            InitializeComponent();
            // The context lives only for this load and is disposed when the block ends, so later
            // edits in the boxes are not tracked.
            using (var DbContext = new SQLiteDBContext())
            {
                // A failure while loading is logged at Debug and disables Modify, so the boxes
                // filled before the error cannot overwrite the stored template.
                try
                {
                    // An empty table gets a blank row, which then fills the boxes like any other.
                    if (DbContext.templates.Count() == 0)
                    {
                        Database.Entity.Template record = new Database.Entity.Template();
                        DbContext.templates.Add(record);
                        Log.Debug("Added blank record");
                        DbContext.SaveChanges();

                    }
                    // Set the default screen values for the template record
                    {
                        Log.Debug("Single Record Exists");
                        // This runs whether or not the row was inserted just above. Only the first
                        // row is read, and any other rows are ignored.
                        var record = DbContext.templates.AsQueryable<Database.Entity.Template>().FirstOrDefault();

                        multicast1.Text = record.mcast1_add;
                        // Integer ports are shown as text, and Modify parses them back.
                        multicast1_port.Text = record.mcast1_port.ToString();

                        multicast2.Text = record.mcast2_add;
                        multicast2_port.Text = record.mcast2_port.ToString();
                        multicast3.Text = record.mcast3_add;
                        multicast3_port.Text = record.mcast3_port.ToString();
                        multicast4.Text = record.mcast4_add;
                        multicast4_port.Text = record.mcast4_port.ToString();
                        multicast5.Text = record.mcast5_add;
                        multicast5_port.Text = record.mcast5_port.ToString();
                        multicast6.Text = record.mcast6_add;
                        multicast6_port.Text = record.mcast6_port.ToString();
                        multicast7.Text = record.mcast7_add;
                        multicast7_port.Text = record.mcast7_port.ToString();
                        multicast8.Text = record.mcast8_add;
                        multicast8_port.Text = record.mcast8_port.ToString();
                        multicast9.Text = record.mcast9_add;
                        multicast9_port.Text = record.mcast9_port.ToString();
                        multicast10.Text = record.mcast10_add;
                        multicast10_port.Text = record.mcast10_port.ToString();

                        groupcast1.Text = record.gcast1_add;
                        groupcast2.Text = record.gcast2_add;
                        groupcast3.Text = record.gcast3_add;
                        groupcast4.Text = record.gcast4_add;
                        groupcast5.Text = record.gcast5_add;
                        groupcast6.Text = record.gcast6_add;
                        groupcast7.Text = record.gcast7_add;
                        groupcast8.Text = record.gcast8_add;

                        // The stored volume goes straight to the slider, and Modify reads the
                        // slider value back unchanged.
                        mvolume.Value = record.volume;
                        Log.Debug("Set Volume to " + record.volume.ToString());

                    }

                }
                catch (Exception e) { Log.Debug(e.Message); modify.IsEnabled = false; }
            }
        }

        /// <summary>
        /// Validate the text box for digits only.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumberValidationTextBox(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // The pattern matches any run of characters outside 0-9. Setting Handled to true drops
            // the typed text, so "7" is accepted and "7a" or "-" is rejected.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        /// <summary>
        /// Loads the first template row in a fresh context, overwrites every field from the boxes
        /// and the slider, then saves. Each port is parsed in order from 1 to 10, so the first bad
        /// port stops the method before any later field is copied.
        /// </summary>
        private void modify_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("Modify Template Click");
            using (var DbContext = new SQLiteDBContext())
            {
                try
                {
                    // FirstOrDefault gives null on an empty table. The first assignment then
                    // throws, and the catch logs it and warns.
                    var val = DbContext.templates.AsQueryable<Database.Entity.Template>().FirstOrDefault();
                    Log.Debug("Update Mcast port1");
                    val.mcast1_add = multicast1.Text;
                    // int.Parse throws on an empty or non-numeric port box. Nothing reaches
                    // SaveChanges, the changes die with the context, and a warning says so.
                    val.mcast1_port = int.Parse(multicast1_port.Text);

                    Log.Debug("Update Mcast port2");
                    val.mcast2_add = multicast2.Text;
                    val.mcast2_port = int.Parse(multicast2_port.Text);

                    Log.Debug("Update Mcast port3");
                    val.mcast3_add = multicast3.Text;
                    val.mcast3_port = int.Parse(multicast3_port.Text);

                    Log.Debug("Update Mcast port4");
                    val.mcast4_add = multicast4.Text;
                    val.mcast4_port = int.Parse(multicast4_port.Text);

                    Log.Debug("Update Mcast port5");
                    val.mcast5_add = multicast5.Text;
                    val.mcast5_port = int.Parse(multicast5_port.Text);

                    Log.Debug("Update Mcast port6");
                    val.mcast6_add = multicast6.Text;
                    val.mcast6_port = int.Parse(multicast6_port.Text);

                    Log.Debug("Update Mcast port7");
                    val.mcast7_add = multicast7.Text;
                    val.mcast7_port = int.Parse(multicast7_port.Text);

                    Log.Debug("Update Mcast port8");
                    val.mcast8_add = multicast8.Text;
                    val.mcast8_port = int.Parse(multicast8_port.Text);

                    Log.Debug("Update Mcast port9");
                    val.mcast9_add = multicast9.Text;
                    val.mcast9_port = int.Parse(multicast9_port.Text);

                    Log.Debug("Update Mcast port10");
                    val.mcast10_add = multicast10.Text;
                    val.mcast10_port = int.Parse(multicast10_port.Text);

                    // Group-cast addresses are copied as typed, with no parsing or format check.
                    val.gcast1_add = groupcast1.Text;
                    val.gcast2_add = groupcast2.Text;
                    val.gcast3_add = groupcast3.Text;
                    val.gcast4_add = groupcast4.Text;
                    val.gcast5_add = groupcast5.Text;
                    val.gcast6_add = groupcast6.Text;
                    val.gcast7_add = groupcast7.Text;
                    val.gcast8_add = groupcast8.Text;

                    Log.Debug("Volume in view is " + mvolume.Value.ToString());
                    val.volume = mvolume.Value;

                    // Update marks the whole entity as modified, so SaveChanges writes every
                    // column in the row and not only the fields that changed.
                    DbContext.Update(val);
                    DbContext.SaveChanges();

                    // Reached only after SaveChanges returns, so this message means the row was
                    // written.
                    BespokeFusion.MaterialMessageBox.Show("Template Updated");
                }
                catch (Exception x)
                {
                    Log.Debug("Exception : " + x.Message);
                    BespokeFusion.MaterialMessageBox.ShowWarning("Template not saved: " + x.Message);
                }
            }
        }
        /// <summary>
        /// Closes without touching the database, and any edits still in the boxes are discarded.
        /// </summary>
        private void cancel_button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
