// Stand-in for the MaterialMessageBox package (no registry serves it here): the three calls the
// views make, handed on to WPF's own MessageBox.
using System.Windows;

namespace BespokeFusion
{
    public static class MaterialMessageBox
    {
        public static MessageBoxResult Show(string message, bool isRightToLeft = false) =>
            MessageBox.Show(message, "Zone Controller", MessageBoxButton.OK, MessageBoxImage.Information);

        public static MessageBoxResult ShowWithCancel(string message, bool isRightToLeft = false) =>
            MessageBox.Show(message, "Zone Controller", MessageBoxButton.OKCancel, MessageBoxImage.Question);

        public static MessageBoxResult ShowWarning(string message, bool isRightToLeft = false) =>
            MessageBox.Show(message, "Zone Controller", MessageBoxButton.OK, MessageBoxImage.Warning);
    }
}
