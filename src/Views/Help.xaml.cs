using System.Windows;

namespace ZoneController.Views;

/// <summary>
/// Interaction logic for Help.xaml
/// </summary>
public partial class Help : Window
{
    public Help()
    {
        InitializeComponent();
    }
    /// <summary>
    /// Closes the help window from the button under the browser.
    /// </summary>
    public void close_window(object sender, RoutedEventArgs e)
    {
        
        Close();
    }
}
