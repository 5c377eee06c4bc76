/*
 * Builds a view model from a class name relative to the Reason.ViewModel namespace, through its
 * parameterless constructor. For example, "Popup.CalenderViewModel" becomes
 * Reason.ViewModel.Popup.CalenderViewModel.
 */
using System;

namespace Reason.ViewModel.BaseModel
{
    public static class ViewModelFactory
    {
        private const string _viewModelNamespace = "Reason.ViewModel";

        public static BaseModelClass CreateObject(string viewModel)
        {
            // A null or empty name is rejected before any type lookup.
            if (string.IsNullOrEmpty(viewModel))
            {
                throw new NotImplementedException(string.Format("Implementation of class : {0} is not found", viewModel));
            }

            var viewModelObject = (BaseModelClass)Activator.CreateInstance(Type.GetType(string.Format("{0}.{1}", _viewModelNamespace, viewModel)));

            if (viewModelObject != null)
            {
                return viewModelObject;
            }

            return null;
        }
    }
}
