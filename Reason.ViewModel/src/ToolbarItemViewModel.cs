/*
 * Describes one toolbar entry. It takes its tooltip and image path from a ToolbarDisplayAttribute
 * on the matching ToolbarName enum member, and treats a member without that attribute as a
 * splitter. The private _isSplitter flag controls two setters: IsVisible changes only for a
 * non-splitter and IsSplitterVisible only for a splitter, so the flag must be set before either
 * one is assigned. Every property raises change notification for binding, and ToolbarName,
 * IsEnabled and IsVisible skip it when the value is unchanged.
 */
using Reason.Common.Attributes;
using Reason.Common.Enums;
using Reason.ViewModel.BaseModel;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Reason.ViewModel
{
    /// <summary>
    /// ViewModel Class of Toolbar<seealso cref="Reason.ViewModel.BaseModel.BaseModelClass"/>
    /// </summary>    
    public class ToolbarItemViewModel : BaseChildViewModel
    {
        #region Member

        private ToolbarName _toolbarName;
        private string _tooltip;
        private string _imagePath;
        private Boolean _isEnabled;
        private Boolean _isVisible;
        /// <summary>
        /// Set only in the first constructor, and it has no public setter, so outside code cannot
        /// turn an item from a button into a splitter or back.
        /// </summary>
        private Boolean _isSplitter;
        private Boolean _isSplitterVisible;
        private Boolean _isVisibleContextMenu;

        #endregion Member

        #region Properties

        public ToolbarName ToolbarName
        {
            get
            {
                return _toolbarName;
            }
            set
            {
                // Notifies only on a real change, so assigning the same name again raises nothing.
                if (_toolbarName != value)
                {
                    _toolbarName = value;
                    RaisePropertyChanged(() => ToolbarName);
                }
            }
        }
        public string Tooltip
        {
            get { return _tooltip; }
            set
            {
                _tooltip = value;
                RaisePropertyChanged(() => Tooltip);
            }
        }
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                _imagePath = value;
                RaisePropertyChanged(() => ImagePath);
            }
        }
        public Boolean IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                }
            }
        }
        public Boolean IsVisible
        {
            get { return _isVisible; }
            set
            {
                // An assignment is ignored for a splitter, and also when it equals the current
                // value.
                if (_isVisible != value && !_isSplitter)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }
        public Boolean IsSplitterVisible
        {
            get { return _isSplitterVisible; }
            set
            {
                // For a non-splitter every assignment is dropped. A splitter accepts and notifies
                // on every set, even when the value is unchanged.
                if (_isSplitter)
                {
                    _isSplitterVisible = value;
                    RaisePropertyChanged(() => IsSplitterVisible);
                }
            }
        }
        public Boolean IsVisibleContextMenu
        {
            get { return _isVisibleContextMenu; }
            set
            {
                _isVisibleContextMenu = value;
                RaisePropertyChanged(() => IsVisibleContextMenu);
            }
        }

        #endregion Properties

        #region Construction

        /// <summary>
        /// Contructor which initilazes class instance
        /// </summary>
        public ToolbarItemViewModel(ToolbarName toolbarName)
        {
            try
            {
                ToolbarName = toolbarName;
                // Reads the attributes from the enum field named by the value. A value with no
                // matching defined member gives no field, and the resulting exception lands in the
                // catch below.
                ToolbarDisplayAttribute[] attributes = toolbarName.GetType().GetField(toolbarName.ToString()).GetCustomAttributes(typeof(ToolbarDisplayAttribute), true) as ToolbarDisplayAttribute[];
                if (attributes != null && attributes.Count() > 0)
                {
                    // Only the first attribute is used when several are present.
                    Tooltip = attributes[0].Tooltip;
                    // Turns the attribute's relative path into a pack URI inside the Reason
                    // assembly's component resources.
                    ImagePath = string.Format("pack://application:,,,/Reason;component/{0}", attributes[0].ImagePath);
                    IsEnabled = true;
                    IsVisible = true;
                    // IsVisible above is accepted only because _isSplitter still has its default
                    // of false at that point.
                    _isSplitter = false;
                }
                else
                {
                    // The splitter flag is set first, or the setter below would ignore the value.
                    _isSplitter = true;
                    IsSplitterVisible = true;
                }

            }
            catch (Exception exception)
            {
                Common.ExceptionLogManager.Instance.LogError(exception, this.GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }

        /// <summary>
        /// Skips the attribute lookup, so Tooltip and ImagePath stay null and the item is never a
        /// splitter. IsVisible is accepted because _isSplitter keeps its default of false.
        /// </summary>
        public ToolbarItemViewModel(ToolbarName toolbarName, Boolean isEnabled)
        {
            try
            {
                ToolbarName = toolbarName;
                IsEnabled = isEnabled;
                IsVisible = true;
            }
            catch (Exception exception)
            {
                Common.ExceptionLogManager.Instance.LogError(exception, this.GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }

        #endregion Construction
    }
}
