using System.IO;
using System.Windows;
using Microsoft.Extensions.Configuration;

namespace ZoneController
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// appsettings.json in the working directory, read again whenever the Time Servers window
        /// rewrites it.
        /// </summary>
        public static IConfiguration Configuration { get; } = new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
            .Build();
    }
}
