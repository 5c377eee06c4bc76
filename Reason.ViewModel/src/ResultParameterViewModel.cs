/*
 * Wraps one ParameterValueInfo for display in a grid cell, exposing each of its fields as a
 * property that raises change notification through RaisePropertyChanged from BaseChildViewModel.
 * The constructor copies the given values into a private ParameterValueInfo, so edits made through
 * this wrapper do not reach the object it was built from. Setting IsChecked also raises
 * IsCheckedEvent with the cell's Item_Id, and ResultDisplayViewModel subscribes to that event for
 * checkbox cells. IsFreezeColumn is held by the wrapper alone.
 */
using Reason.Common.Enums;
using Reason.Model;
using Reason.ViewModel.BaseModel;

namespace Reason.ViewModel
{
    public class ResultParameterViewModel : BaseChildViewModel
    {
        /// <summary>
        /// Declared separately from the IsCheckedHandle in ResultDisplayViewModel, though a handler
        /// method with the matching signature can subscribe to either.
        /// </summary>
        public delegate void IsCheckedHandle(long item_Id, bool isChecked);
        public event IsCheckedHandle IsCheckedEvent;

        /// <summary>
        /// Backing store for every property except IsFreezeColumn, and never null because the
        /// constructor always assigns a fresh instance.
        /// </summary>
        ParameterValueInfo _parameterValueInfo;
        bool _isFreezeColumn;

        public long VALUE_ID
        {
            get { return _parameterValueInfo.VALUE_ID; }
            set
            {
                // Each setter writes and notifies only when the value differs, so assigning the
                // current value raises no PropertyChanged.
                if (_parameterValueInfo.VALUE_ID != value)
                {
                    _parameterValueInfo.VALUE_ID = value;
                    RaisePropertyChanged(() => VALUE_ID);
                }
            }
        }
        public long Parameter_ID
        {
            get { return _parameterValueInfo.Parameter_ID; }
            set
            {
                if (_parameterValueInfo.Parameter_ID != value)
                {
                    _parameterValueInfo.Parameter_ID = value;
                    RaisePropertyChanged(() => Parameter_ID);
                }
            }
        }
        public string Value
        {
            get { return _parameterValueInfo.Value; }
            set
            {
                // String inequality compares by value, so assigning an equal string, or null over
                // null, raises nothing.
                if (_parameterValueInfo.Value != value)
                {
                    _parameterValueInfo.Value = value;
                    RaisePropertyChanged(() => Value);
                }
            }
        }
        public long SortOrder
        {
            get { return _parameterValueInfo.SortOrder; }
            set
            {
                if (_parameterValueInfo.SortOrder != value)
                {
                    _parameterValueInfo.SortOrder = value;
                    RaisePropertyChanged(() => SortOrder);
                }
            }
        }
        public ViewFieldType ViewFieldType
        {
            get { return _parameterValueInfo.ViewFieldType; }
            set
            {
                if (_parameterValueInfo.ViewFieldType != value)
                {
                    _parameterValueInfo.ViewFieldType = value;
                    RaisePropertyChanged(() => ViewFieldType);
                }
            }
        }
        public long Item_Id
        {
            get { return _parameterValueInfo.Item_Id; }
            set
            {
                if (_parameterValueInfo.Item_Id != value)
                {
                    _parameterValueInfo.Item_Id = value;
                    RaisePropertyChanged(() => Item_Id);
                }
            }
        }
        public long Query_Id
        {
            get { return _parameterValueInfo.Query_Id; }
            set
            {
                if (_parameterValueInfo.Query_Id != value)
                {
                    _parameterValueInfo.Query_Id = value;
                    RaisePropertyChanged(() => Query_Id);
                }
            }
        }
        public string ForeColor
        {
            get { return _parameterValueInfo.ForeColor; }
            set
            {
                if (_parameterValueInfo.ForeColor != value)
                {
                    _parameterValueInfo.ForeColor = value;
                    RaisePropertyChanged(() => ForeColor);
                }
            }
        }
        public string BackColor
        {
            get { return _parameterValueInfo.BackColor; }
            set
            {
                if (_parameterValueInfo.BackColor != value)
                {
                    _parameterValueInfo.BackColor = value;
                    RaisePropertyChanged(() => BackColor);
                }
            }
        }
        public bool IsChecked
        {
            get { return _parameterValueInfo.IsChecked; }
            set
            {
                if (_parameterValueInfo.IsChecked != value)
                {
                    _parameterValueInfo.IsChecked = value;

                    // IsCheckedEvent fires before PropertyChanged and carries the Item_Id held at
                    // that moment, and a subscriber that reads IsChecked inside its handler
                    // already sees the new value.
                    IsCheckedEvent?.Invoke(Item_Id, value);

                    RaisePropertyChanged(() => IsChecked);
                }
            }
        }
        public bool IsFreezeColumn {
            get { return _isFreezeColumn; }
            set
            {
                // Unlike the other setters there is no equality check, so every assignment raises
                // PropertyChanged, even when the value is the same.
                _isFreezeColumn = value;
                RaisePropertyChanged(() => IsFreezeColumn);
            }
        }

        public ResultParameterViewModel(ParameterValueInfo parameterValueInfo) : base()
        {
            // A fresh instance is always created, so a null argument leaves every field at
            // whatever a new ParameterValueInfo holds.
            _parameterValueInfo = new ParameterValueInfo();
            if (parameterValueInfo != null)
            {
                // Adding a field to ParameterValueInfo means adding its copy here, and a property
                // above if it should be shown.
                _parameterValueInfo.VALUE_ID = parameterValueInfo.VALUE_ID;
                _parameterValueInfo.Value = parameterValueInfo.Value;
                _parameterValueInfo.Item_Id = parameterValueInfo.Item_Id;
                _parameterValueInfo.Query_Id = parameterValueInfo.Query_Id;
                _parameterValueInfo.Parameter_ID = parameterValueInfo.Parameter_ID;
                _parameterValueInfo.SortOrder = parameterValueInfo.SortOrder;
                _parameterValueInfo.ViewFieldType = parameterValueInfo.ViewFieldType;
                _parameterValueInfo.ForeColor = parameterValueInfo.ForeColor;
                _parameterValueInfo.BackColor = parameterValueInfo.BackColor;
            }
        }
    }
}
