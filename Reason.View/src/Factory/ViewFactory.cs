/*
 * Builds main user controls from a ViewName: the enum name is resolved as a type in the
 * Reason.View namespace, created by reflection, and bound to a view model that ViewModelFactory
 * produces from a name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

using Reason.Common.Enums;
using Reason.ViewModel.BaseModel;

namespace Reason.View.Factory
{
    public static class ViewFactory
    {
        const string _viewNamespace = "Reason.View";

        public static UserControl CreateObject(ViewName view)
        {
            // The default view model name is the enum name with "Model" appended.
            return CreateObject(view, $"{view.ToString()}Model");
        }

        public static UserControl CreateObject(ViewName view, string viewModel)
        {
            // None has no matching class, so it throws before any reflection is tried.
            if (view == ViewName.None)
            {
                throw new NotImplementedException($"Implementation of class : {view.ToString()} is not found");
            }

            UserControl usercontrol = (UserControl)Activator.CreateInstance(Type.GetType($"{_viewNamespace}.{view.ToString()}"));

            if (usercontrol != null)
            {
                BaseModelClass model = ViewModelFactory.CreateObject(viewModel);

                usercontrol.DataContext = model;

                return usercontrol;
            }
            return null;
        }
    }
}
