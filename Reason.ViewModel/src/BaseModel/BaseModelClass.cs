/*
 * Base for view models that load, save and close a control around a BaseEntity and report
 * data-annotation validation through IDataErrorInfo. Every property change raised through the
 * expression overload is followed by a change of IsValid, so bound views re-read validity after
 * each edit. The indexer validates one named property, or the whole object when given null or
 * blank, and returns the first error message or an empty string.
 */
using Reason.Model;
using Reason.ViewModel.Command;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace Reason.ViewModel.BaseModel
{
    public abstract class BaseModelClass : BaseNotifyPropertyChanged, IDataErrorInfo
    {
        public abstract void LoadControl();
        public abstract bool SaveData();
        public abstract bool CloseControl();

        public BaseEntity Entity
        {
            get;
            set;
        }

        public System.Collections.ObjectModel.ObservableCollection<BaseEntity> EntityList
        {
            get;
            set;
        }

        public BaseChildViewModel viewmodel
        {
            get;
            set;
        }

        public virtual void RefreshData(BaseEntity entity)
        {
        }

        /// <summary>
        /// Raising IsValid re-enters this override, and OnPropertyChanged then sees the IsValid
        /// name and stops. Setting Value therefore raises Value, then IsValid, and nothing more
        /// from here.
        /// </summary>
        protected override void RaisePropertyChanged<T>(Expression<Func<T>> proeprtyExpression)
        {
            string propertyName = GetPropertyName(proeprtyExpression);
            base.RaisePropertyChanged(proeprtyExpression);
            OnPropertyChanged(propertyName);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (propertyName != GetPropertyName(() => IsValid))
            {
                RaisePropertyChanged(() => IsValid);
            }
        }

        public virtual bool IsValid => string.IsNullOrWhiteSpace(this[null]);

        /// <summary>
        /// Reads a public property by reflection. An unknown name makes GetProperty return null,
        /// and the resulting NullReferenceException becomes a null value.
        /// </summary>
        protected object GetValue(object obj, string propertyName)
        {
            try
            {
                return obj.GetType().GetProperty(propertyName).GetValue(obj, null);
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }

        public string this[string propertyName]
        {
            get
            {
                string validationMessage = string.Empty;

                // Paths with a dot, such as Entity.Name, are not validated and always count as
                // valid.
                if (!string.IsNullOrWhiteSpace(propertyName) && propertyName.Contains("."))
                {
                    return validationMessage;
                }

                if (!string.IsNullOrWhiteSpace(propertyName))
                {
                    try
                    {
                        var validationContext = new ValidationContext(this, null, null);
                        validationContext.MemberName = propertyName;
                        // An ArgumentException from the validator is swallowed, so such a name
                        // gives no message. A failing rule returns only its own message.
                        Validator.ValidateProperty(GetValue(this, propertyName), validationContext);
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (ValidationException validationEx)
                    {
                        return validationEx.ValidationResult.ErrorMessage;
                    }
                }
                else
                {
                    try
                    {
                        var validationContext = new ValidationContext(this, null, null);
                        // Validation stops at the first failing rule, so IsValid and Error see one
                        // message at most.
                        Validator.ValidateObject(this, validationContext, true);
                    }
                    catch (ValidationException validationEx)
                    {
                        return validationEx.ValidationResult.ErrorMessage;
                    }
                }

                return validationMessage;
            }
        }

        public string Error => this[null];
    }
}
