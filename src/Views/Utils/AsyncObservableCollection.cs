using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace ZoneController.Views.Utils
{
    /// <summary>
    /// An asynchronous observable collection
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        #region Private Members
        /// <summary>
        /// Synchronization context in which constructor is run 
        /// </summary>
        private SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        #endregion


        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public AsyncObservableCollection()
            : base()
        { }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="list">Initial Value</param>
        public AsyncObservableCollection(IEnumerable<T> list)
            : base(list)
        { }
        #endregion Constructors


        #region Protected Functions
        /// <summary>
        /// Called when [collection changed].
        /// Overrides ObservableCollection<T>::OnCollectionChanged
        /// to use SynchronisationContext
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // If running in the context that created the collection then ok to change itself
            if (SynchronizationContext.Current == _synchronizationContext)
            {
                // Events are raised in the SynchronizationContext captured at construction, so
                // build the collection on the UI thread. From any other thread, Send blocks the
                // caller until every listener has run. The list itself still changes on the
                // calling thread; only the notification moves.
                RaiseCollectionChanged(e);
            }
            else
            {
                // Otherwise ask to run in that context
                _synchronizationContext.Send(RaiseCollectionChanged, e);
            }
        }


        /// <summary>
        /// Raises the collection changed.
        /// base.OnCollectionChanged message
        /// </summary>
        /// <param name="param">The parameter.</param>
        private void RaiseCollectionChanged(object param)
        {
            //raise the base.OnCollectionChanged message to all listeners
            base.OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
        }


        /// <summary>
        /// Called when [property changed].
        /// Overrides ObservableCollection<T>::OnPropertyChanged
        /// to use SynchronisationContext
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // If running in the context that created the collection then ok to change itself
            if (SynchronizationContext.Current == _synchronizationContext)
            {
                // One Add from a worker thread raises "Count" and "Item[]" here plus one
                // CollectionChanged, so three blocking Sends in all.
                RaisePropertyChanged(e);
            }
            else
            {
                // Otherwise ask to run in that context
                _synchronizationContext.Send(RaisePropertyChanged, e);
            }
        }


        /// <summary>
        /// Raises the property changed.
        /// base.OnPropertyChanged message
        /// </summary>
        /// <param name="param">The parameter.</param>
        private void RaisePropertyChanged(object param)
        {
            //raise the base.OnPropertyChanged message to all listeners
            base.OnPropertyChanged((PropertyChangedEventArgs)param);
        }
        #endregion
    }
}
