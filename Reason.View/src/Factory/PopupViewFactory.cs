/*
 * Builds popup user controls by name: the enum value becomes a type name under the popup
 * namespace, is instantiated by reflection, and gets a view model from PopupViewModelFactory as
 * its data context.
 */
using Reason.Common.Enums;

using Reason.ViewModel.BaseModel;

using System;
using System.Windows.Controls;

namespace Reason.View.Factory
{
    public static class PopupViewFactory
    {
        const string _viewNamespace = "Reason.View.Popup";

        public static UserControl CreateObject(PopupViewName view)
        {
            // The default view model name is the view name plus "Model", so QueryListView pairs
            // with QueryListViewModel.
            return CreateObject(view, $"{view.ToString()}Model");
        }

        public static UserControl CreateObject(PopupViewName view, string viewModel)
        {
            if (view == PopupViewName.None)
            {
                throw new NotImplementedException($"Implementation of class : {view.ToString()} is not found");
            }

            UserControl usercontrol = (UserControl)Activator.CreateInstance(Type.GetType($"{_viewNamespace}.{view.ToString()}"));

            if (usercontrol != null)
            {
                BaseModelClass model = PopupViewModelFactory.CreateObject(viewModel);

                usercontrol.DataContext = model;

                return usercontrol;
            }
            return null;
        }
    }
}
