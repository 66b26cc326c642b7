using System.Windows;

namespace ZoneController.Views;

/// <summary>
/// Interaction logic for FlushDialog.xaml
/// </summary>
public partial class FlushDialog : Window
{
    public FlushDialog() => InitializeComponent();

    private void finish_button_Click(object sender, RoutedEventArgs e)
    {
        // Closes without setting DialogResult.
        Close();
    }
}
