using System.ComponentModel;

namespace Reason.Model
{
    /// <summary>
    /// Base for persisted models; raises change notifications and names the backing table.
    /// </summary>
    public class BaseEntity : INotifyPropertyChanged
    {
        /// <summary>
        /// Implementation of PropertyChangedEventHandler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Implementation of INotifyPropertyChangedEvent
        /// </summary>
        /// <param name="propertyName"> property name</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising when nothing is subscribed.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Empty by default; each persisted model overrides this with its table name.
        /// </summary>
        public virtual string TableName => "";
    }

}
