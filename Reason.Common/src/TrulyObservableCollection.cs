using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;

namespace Reason.Common
{
    /// <summary>
    /// Series of observable class that override the existing feature of windows. It handles the viewmodel
    /// changes properly.
    /// </summary>
    /// <typeparam name="T">Data type.</typeparam>
    public sealed class TrulyObservableCollection<T> : ObservableCollection<T>
        where T : INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TrulyObservableCollection{T}"/> class.
        /// </summary>
        public TrulyObservableCollection()
            : base()
        {
            // Subscribing in this constructor covers the items added by the other constructor,
            // which chains here first.
            this.CollectionChanged += this.TrulyObservableCollectionCollectionChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrulyObservableCollection&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="pItems">Enumerable items.</param>
        public TrulyObservableCollection(IEnumerable<T> pItems)
            : this()
        {
            foreach (var item in pItems)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event of the TrulyObservableCollection control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance
        /// containing the event data.</param>
        private void TrulyObservableCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems)
                {
                    // Each added item is hooked so that its property changes reach the
                    // collection's listeners.
                    item.PropertyChanged += this.ItemPropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems)
                {
                    // Removed or replaced items are unhooked so they stop raising events through
                    // this collection.
                    item.PropertyChanged -= this.ItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Unhooks every item before clearing, because the Reset event that Clear raises carries
        /// no old items.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (INotifyPropertyChanged item in this)
            {
                item.PropertyChanged -= this.ItemPropertyChanged;
            }

            base.ClearItems();
        }

        /// <summary>
        /// Handles the PropertyChanged event of the item control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the
        /// event data.</param>
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Replace of the item with itself at its index makes bound views refresh that row.
            // IndexOf returns the first occurrence.
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, this.IndexOf((T)sender));
            OnCollectionChanged(args);
        }
    }
}
