/*
 * Wraps a ParameterInfo for binding and holds the value entered for that parameter in
 * Alphanumeric. Every setter writes through without comparing values, raises PropertyChanged and
 * sets IsChange, which raises its own notification and ChangeItemValuesEvent. Alphanumeric falls
 * back to the selected predefined value when nothing was typed, formats dates as short date
 * strings, and checks number input, reporting bad input in a message box. AlphanumericDate feeds a
 * picked date into Alphanumeric as text.
 */
using Reason.Common.Enums;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using Reason.Model;
using Reason.ViewModel.BaseModel;

namespace Reason.ViewModel
{
    public class ParameterInfoWrapperViewModel : BaseChildViewModel
    {
        private bool _isChange;
        public delegate void ChangeItemValuesHandle();
        public event ChangeItemValuesHandle ChangeItemValuesEvent;
        
        /// <summary>
        /// The initial instance is overwritten by the only constructor, so the wrapped object is
        /// the one passed in.
        /// </summary>
        public ParameterInfo _parameterInfo = new ParameterInfo();
        
        private ObservableCollection<ParameterValueInfoWrapperViewModel> _Parametervalues = new ObservableCollection<ParameterValueInfoWrapperViewModel>();
        
        private string _alphanumeric = "";
        private ObservableCollection<ItemValueInfo> _ItemValues = new ObservableCollection<ItemValueInfo>();

        public ParameterInfoWrapperViewModel(ParameterInfo objparamenterInfo)
        {
            _parameterInfo = objparamenterInfo;
        }
        public bool IsChange
        {
            get { return _isChange; }
            set
            {
                _isChange = value;
                RaisePropertyChanged(() => IsChange);
                // On the Items screen this marks the item whose value was edited.
                if (ChangeItemValuesEvent != null)
                    ChangeItemValuesEvent();
            }
        }
        public long Parameter_ID
        {
            get { return _parameterInfo.Parameter_ID; }
            // No equality check here, unlike the item wrapper: assigning the same value still
            // notifies and marks the parameter changed.
            set
            {
                _parameterInfo.Parameter_ID = value;
                RaisePropertyChanged(() => Parameter_ID);
                IsChange = true;
            }
        }

        public string Name
        {
            get { return _parameterInfo.Name; }
            set
            {
                _parameterInfo.Name = value;
                RaisePropertyChanged(() => Name);
                IsChange = true;
            }
        }

        public ParameterType ParameterType_ID
        {
            get { return _parameterInfo.ParameterType_ID; }
            set
            {
                _parameterInfo.ParameterType_ID = value;
                RaisePropertyChanged(() => ParameterType_ID);
                IsChange = true;
            }
        }

        public byte PRESCISION
        {
            get { return _parameterInfo.PRESCISION; }
            set
            {
                _parameterInfo.PRESCISION = value;
                RaisePropertyChanged(() => PRESCISION);
                IsChange = true;
            }
        }

        public int SORTORDER
        {
            get { return _parameterInfo.SORTORDER; }
            set
            {
                _parameterInfo.SORTORDER = value;
                RaisePropertyChanged(() => SORTORDER);
                IsChange = true;
            }
        }

        public string ForeColor
        {
            get { return _parameterInfo.ForeColor; }
            set
            {
                _parameterInfo.ForeColor = value;
                RaisePropertyChanged(() => ForeColor);
                IsChange = true;
            }
        }

        public string BackColor
        {
            get { return _parameterInfo.BackColor; }
            set
            {
                _parameterInfo.BackColor = value;
                RaisePropertyChanged(() => BackColor);
                IsChange = true;
            }
        }

        public ObservableCollection<ParameterValueInfoWrapperViewModel> Parametervalues
        {
            get { return _Parametervalues; }
            // Replacing this collection raises no PropertyChanged, so a view bound to the old
            // collection keeps showing it.
            set
            {
                _Parametervalues = value;
            }
        }

        private ParameterValueInfoWrapperViewModel _selectedParameterValue;
        public ParameterValueInfoWrapperViewModel SelectedParameterValue
        {
            get { return _selectedParameterValue; }
            // Picking a value counts as an edit, and it also decides what Alphanumeric returns
            // while no text has been typed.
            set
            {
                _selectedParameterValue = value;
                RaisePropertyChanged(() => SelectedParameterValue);
                IsChange = true;
            }
        }

        public string Alphanumeric
        {
            get
            {
                // An empty _alphanumeric means nothing was typed: the selected predefined value is
                // shown instead, reformatted as a short date for Date parameters; with no
                // selection, the empty string is returned.
                if (_alphanumeric == "")
                {
                    if (SelectedParameterValue != null)
                    {
                        if (ParameterType_ID != ParameterType.Date)
                            return SelectedParameterValue.Value;
                        
                        if (SelectedParameterValue.Value != "")
                            return Convert.ToDateTime(SelectedParameterValue.Value).ToShortDateString();
                        
                        return "";
                    }

                    return _alphanumeric;
                }
                
                // A typed Date value is parsed and reformatted on every read, so it must be text
                // Convert.ToDateTime accepts.
                return ParameterType_ID != ParameterType.Date ? _alphanumeric : Convert.ToDateTime(_alphanumeric).ToShortDateString();
            }
            set
            {
                // The pattern admits only digits and dots, and it also matches the empty string
                // and a lone dot.
                Regex regex = new Regex("^[0-9.]*$");
                // Rejected input returns before storing, so _alphanumeric keeps its earlier value
                // and no change is flagged.
                if (ParameterType_ID == ParameterType.Number && !regex.IsMatch(value))
                {
                    MessageBox.Show("Please enter a valid number.");
                    return;
                }

                if (ParameterType_ID == ParameterType.Number && regex.IsMatch(value))
                {
                    // Splitting on dots counts the parts: "1.2.3" gives 3 and is rejected, while
                    // "1.2" gives 2 and passes.
                    if (value.Split('.').Count() > 2)
                    {
                        MessageBox.Show("Please enter a valid number");
                        return;
                    }
                }

                // Accepted input is normalised through decimal: under a culture using '.' as the
                // decimal separator, "007.50" becomes "7.50", while "" or "." fail to parse, leave
                // oNumber at 0 and are stored as "0".
                if (ParameterType_ID == ParameterType.Number && regex.IsMatch(value))
                {
                    decimal oNumber = 0;
                    decimal.TryParse(value, out oNumber);

                    value = oNumber.ToString();
                }

                _alphanumeric = value;
                RaisePropertyChanged(() => Alphanumeric);
                IsChange = true;
            }
        }

        private DateTime? _alphanumericdate;
        public DateTime? AlphanumericDate
        {
            get { return _alphanumericdate; }
            set
            {
                // IsChange is set before storing, and is set again inside the Alphanumeric setter
                // when a date is given.
                IsChange = true;
                _alphanumericdate = value;
                // A cleared date (null) leaves Alphanumeric as it was; a picked date is copied
                // across as short-date text, which the Alphanumeric setter stores without checks
                // for non-Number parameters.
                if (_alphanumericdate.HasValue)
                {
                    Alphanumeric = Convert.ToDateTime(_alphanumericdate).ToShortDateString();
                }
                RaisePropertyChanged(() => Alphanumeric);
                RaisePropertyChanged(() => AlphanumericDate);
            }
        }

        public ObservableCollection<ItemValueInfo> ItemValues
        {
            get { return _ItemValues; }
            // Replacing this collection notifies bindings but, unlike the scalar setters, does not
            // set IsChange.
            set
            {
                _ItemValues = value;
                RaisePropertyChanged(() => ItemValues);
            }
        }

    }
}
