using System.Windows;

namespace ZoneController.Views;

/// <summary>
/// Interaction logic for About.xaml
/// </summary>
public partial class About : Window
{
    public About() => InitializeComponent();

    private void close_window(object sender, RoutedEventArgs e) => Close();
}
