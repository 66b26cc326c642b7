using System.Windows;

namespace ZoneController.Views;
/// <summary>
/// Interaction logic for LoginWindow.xaml
/// </summary>
public partial class LoginWindow : Window
{
    public LoginWindow() => InitializeComponent();

    public bool CANCEL_BUTTON = false;
    private void Window_ContentRendered(object sender, System.EventArgs e)
    {
        // Runs after first render so focus sticks and typing replaces the selected text.
        password.SelectAll();
        password.Focus();
    }

    private void btnDialogOk_Click(object sender, RoutedEventArgs e)
    {
        // Closes the modal dialog, making ShowDialog return true.
        DialogResult = true;
    }

    // Exposes the answer typed in by the user
    public string Answer
    {
        // Raw text; may be empty.
        get { return password.Text; }
    }
    private void Button_Click_Cancel(object sender, RoutedEventArgs e)
    {
        // Set by the Cancel button or Escape.
        CANCEL_BUTTON = true;
    }
}
