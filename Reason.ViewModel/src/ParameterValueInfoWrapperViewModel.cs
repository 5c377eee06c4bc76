/*
 * Wraps a single ParameterValueInfo, one predefined value of a parameter, for binding. Each setter
 * writes through to the model, raises PropertyChanged and sets IsChange. Unlike the item and
 * parameter wrappers, IsChange here raises only PropertyChanged and offers no event for a parent
 * to subscribe to.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Reason.Model;
using Reason.ViewModel.BaseModel;

namespace Reason.ViewModel
{
    public class ParameterValueInfoWrapperViewModel : BaseChildViewModel
    {
        private bool _isChange;
       
        private ParameterValueInfo _parametervalue { get; set; }
        /// <summary>
        /// Read-only access to the same model instance the setters write to; changes made through
        /// it bypass IsChange and notifications.
        /// </summary>
        public ParameterValueInfo ParameterValue { get { return _parametervalue; } }
        
        public ParameterValueInfoWrapperViewModel(ParameterValueInfo objParameterValueInfo)
        {
            _parametervalue = objParameterValueInfo;
        }
        public bool IsChange
        {
            get { return _isChange; }
            set
            {
                _isChange = value;
                RaisePropertyChanged(() => IsChange);
            }
        }

        public long VALUE_ID
        {
            get { return _parametervalue.VALUE_ID; }
            set
            {
                _parametervalue.VALUE_ID = value;
                RaisePropertyChanged(() => VALUE_ID);
                IsChange = true;
            }
        }

        public long Parameter_ID
        {
            get { return _parametervalue.Parameter_ID; }
            set
            {
                _parametervalue.Parameter_ID = value;
                RaisePropertyChanged(() => Parameter_ID);
                IsChange = true;
            }
        }

        public string Value
        {
            get { return _parametervalue.Value; }
            set
            {
                _parametervalue.Value = value;
                RaisePropertyChanged(() => Value);
                IsChange = true;
            }
        }

        public long SortOrder
        {
            get { return _parametervalue.SortOrder; }
            set
            {
                _parametervalue.SortOrder = value;
                RaisePropertyChanged(() => SortOrder);
                IsChange = true;
            }
        }

        private ObservableCollection<ItemValueInfo> _ItemValues = new ObservableCollection<ItemValueInfo>();
        /// <summary>
        /// Replacing this collection also marks the value changed, unlike the collection setters in
        /// the item and parameter wrappers.
        /// </summary>
        public ObservableCollection<ItemValueInfo> ParametervalueItemValues
        {
            get { return _ItemValues; }
            set
            {
                _ItemValues = value;
                RaisePropertyChanged(() => ParametervalueItemValues);
                IsChange = true;
            }
        }

    }
}
