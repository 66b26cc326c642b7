// Stand-in for the MaterialDesignThemes package (no registry serves it here): a Snackbar that shows
// each message of its SnackbarMessageQueue for the given time, and the {materialDesign:MessageQueue}
// markup extension that gives a Snackbar a new queue.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar),
            new PropertyMetadata(null, (d, e) => ((SnackbarMessageQueue)e.NewValue).Snackbar = (Snackbar)d));

        public Snackbar() => Visibility = Visibility.Collapsed;

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }
    }

    public class SnackbarMessageQueue
    {
        internal Snackbar Snackbar;
        private readonly DispatcherTimer timer = new DispatcherTimer();

        public SnackbarMessageQueue() => timer.Tick += (s, e) =>
        {
            timer.Stop();
            Snackbar.Visibility = Visibility.Collapsed;
        };

        /// <summary>
        /// This stub shows each message at once over the previous one and ignores the action and
        /// both flags. The MaterialDesignThemes queue shows messages in turn, with an action
        /// button.
        /// </summary>
        public void Enqueue(object content, object actionContent, Action<object> actionHandler, object actionArgument,
            bool promote, bool neverConsiderToBeDuplicate, TimeSpan? durationOverride = null)
        {
            Snackbar.Content = content;
            Snackbar.Visibility = Visibility.Visible;
            timer.Interval = durationOverride ?? TimeSpan.FromSeconds(3);
            timer.Stop();
            timer.Start();
        }
    }

    [MarkupExtensionReturnType(typeof(SnackbarMessageQueue))]
    public class MessageQueueExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider) => new SnackbarMessageQueue();
    }
}
