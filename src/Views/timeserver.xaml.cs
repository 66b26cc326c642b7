/*
 * Dialog that shows two time-server names and a force flag, and on OK writes all three into the
 * AppSettings section of appsettings.json. The force flag is passed as the string "true" or
 * "false" in both directions, and any other incoming value leaves the box unchecked.
 */
using BespokeFusion;
using log4net;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Windows;

namespace ZoneController.Views
{
    /// <summary>
    /// Interaction logic for timeserver.xaml
    /// </summary>

    public partial class timeserver : Window
    {
        private static readonly ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set only by the Cancel button, so the caller can tell that exit apart from closing the
        /// window in some other way.
        /// </summary>
        public bool CANCEL_BUTTON = false;
        string TIME_SERVER_1;
        string TIME_SERVER_2;
        private string FORCE_TIME = "false";


        public timeserver(string timeServer1, string timeServer2, string force)
        {

            InitializeComponent();

            TIME_SERVER_1 = timeServer1;
            TIME_SERVER_2 = timeServer2;
            ts1.Text = timeServer1;
            ts2.Text = timeServer2;
            if (force == "true")
                cb2.IsChecked = true;
            else
                cb2.IsChecked = false;
        }

        private void time_Ok_Click(object sender, RoutedEventArgs e)
        {

            DialogResult = true;
            Log.Debug("save timeserver1 = " + ts1.Text);
            Log.Debug("save timeserver2 = " + ts2.Text);
            // Writes the literal string "true" or "false", the same form the constructor compares
            // against.
            if (cb2.IsChecked == true)
                SaveSetting("force", "true");
            else
                SaveSetting("force", "false");
            SaveSetting("timeserver1", ts1.Text);
            SaveSetting("timeserver2", ts2.Text);
            Close();
        }

        private void time_Click_Cancel(object sender, RoutedEventArgs e)
        {
            CANCEL_BUTTON = true;
            Close();
        }

        /// <summary>
        /// Each call reads the whole file, sets one key under AppSettings and rewrites the file, so
        /// OK performs three full read-write cycles. The relative path resolves against the current
        /// working directory. If the file has no AppSettings object, the indexing step throws.
        /// </summary>
        static void SaveSetting<T>(string key, T value)
        {
            var json = JObject.Parse(File.ReadAllText("appsettings.json"));
            json["AppSettings"][key] = JToken.FromObject(value);
            File.WriteAllText("appsettings.json", json.ToString());
        }
    }
}
