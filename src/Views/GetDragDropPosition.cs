/*
 * Delegate type for a method that returns a WPF Point for an input element.
 */
using System.Windows;

namespace ZoneController.Views
{
    public delegate Point GetDragDropPosition(IInputElement theElement);
}
