/*
 * Window that only loads its XAML layout, with no added behaviour.
 */
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace ZoneController.Views
{
    public partial class MulticastList : Window
    {
        public MulticastList()
        {
            InitializeComponent();
        }
    }
}
