/*
 * Creates a popup view model by reflection from a bare class name, looked up in the
 * Reason.ViewModel.Popup namespace.
 */
using System;

namespace Reason.ViewModel.BaseModel
{
    public static class PopupViewModelFactory
    {
        const string _viewModelNamespace = "Reason.ViewModel.Popup";

        public static BaseModelClass CreateObject(string viewModel)
        {
            // A null or empty name throws before any type lookup is tried.
            if (String.IsNullOrEmpty(viewModel))
            {
                throw new NotImplementedException(string.Format("Implementation of class : {0} is not found", viewModel));
            }
            // A name of "Foo" resolves to "Reason.ViewModel.Popup.Foo".
            BaseModelClass objViewModel = (BaseModelClass)Activator.CreateInstance(Type.GetType(string.Format("{0}.{1}", _viewModelNamespace, viewModel)));
            if (objViewModel != null)
            {
                return objViewModel;
            }
            else
            {
                return null;
            }
        }
    }
}
