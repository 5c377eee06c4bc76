/*
 * Builds one menu entry for binding, in one of three ways. The first reads heading, tooltip,
 * shortcut and visibility from the MenuDisplayAttribute on the given MenuName's enum field and
 * takes optional child entries. The second shortens a backslash-separated heading for display. The
 * third takes only a MenuName and an enabled flag. Heading, tooltip, shortcut and full path have
 * no setters, so they are fixed once a constructor has run. Each constructor logs and reports any
 * exception instead of throwing, which leaves the object only partly filled.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Reason.Common;
using Reason.Common.Attributes;
using Reason.Common.Enums;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Reason.ViewModel

{
    public class MenuItemViewModel : BaseChildViewModel
    {

        private MenuName _menuName;
        public MenuName MenuName
        {
            get
            {
                return _menuName;
            }
            set
            {
                // The equality check stops a repeated assignment of the same value from raising
                // PropertyChanged; IsEnabled, IsVisible and IsSeparator follow the same pattern.
                if (_menuName != value)
                {
                    _menuName = value;
                    RaisePropertyChanged(() => MenuName);
                }
            }
        }

        private string _menuHeadingFullPath;
        /// <summary>
        /// Holds the heading exactly as passed to the organisation constructor; the other two
        /// constructors leave it null.
        /// </summary>
        public string MenuHeadingFullPath
        {
            get
            {
                return _menuHeadingFullPath;
            }
        }

        private string _menuHeading;
        /// <summary>
        /// Display text: the attribute's Name, the underscore placeholder, or the shortened path,
        /// depending on the constructor; the nav bar constructor leaves it null.
        /// </summary>
        public string MenuHeading
        {
            get
            {
                return _menuHeading;
            }
        }

        private string _tooltip;
        public string Tooltip
        {
            get
            {
                return _tooltip;
            }
        }

        private string _keyboardShortcut;
        public string KeyboardShortcut
        {
            get
            {
                return _keyboardShortcut;
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                }
            }
        }

        private bool _isVisible;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);

                }
            }
        }
        
        private bool _isSeparator;
        public bool IsSeparator
        {
            get
            {
                return _isSeparator;
            }
            set
            {
                if (_isSeparator != value)
                {
                    _isSeparator = value;
                    RaisePropertyChanged(() => IsSeparator);

                }
            }
        }

        /// <summary>
        /// When they complete, the first two constructors set this to a new collection; the nav bar
        /// constructor leaves it null.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> SubMenuItems { get; set; }
        public MenuItemViewModel(MenuName menuName, List<MenuItemViewModel> subMenuItems)
        {
            try
            {
                MenuName = menuName;

                // Reads the MenuDisplayAttribute from the enum field named by menuName; a value
                // with no named field makes GetField return null, so the chained call throws and
                // the catch below handles it.
                var attributes = menuName.GetType().GetField(menuName.ToString()).GetCustomAttributes(typeof(MenuDisplayAttribute), true) as MenuDisplayAttribute[];
                // Only the first attribute is read; when none is found, the entry falls to the
                // disabled placeholder branch.
                if (attributes != null && attributes.Count() > 0)
                {
                    _menuHeading = attributes[0].Name;
                    _tooltip = attributes[0].Tooltip;
                    _keyboardShortcut = attributes[0].KeyboardShortcut;
                    IsEnabled = true;
                    // Entries backed by an attribute always start enabled, while their visibility
                    // comes from the attribute.
                    IsVisible = attributes[0].IsVisible;
                }
                else
                {
                    // Without an attribute, the entry shows a long run of underscores and is
                    // disabled but visible; IsSeparator is not set here.
                    _menuHeading = "_______________________________________________________________";
                    _tooltip = "";
                    _keyboardShortcut = "";
                    IsEnabled = false;
                    IsVisible = true;
                }

                if (subMenuItems != null)
                {
                    // The given list is copied into a new collection, so later additions to or
                    // removals from the list do not show up here.
                    SubMenuItems = new ObservableCollection<MenuItemViewModel>(subMenuItems);
                }
                else
                {
                    SubMenuItems = new ObservableCollection<MenuItemViewModel>(){ };

                }
            }
            catch (Exception _exception)
            {
                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("Error in load data");
            }
        }
        /// <summary>
        /// This is used for the Organisation Menu
        /// </summary>
        /// <param name="menuName"></param>
        /// <param name="menuHeading"></param>
        public MenuItemViewModel(MenuName menuName, string menuHeading)
        {
            try
            {
                MenuName = menuName;

                // The unshortened heading is kept separately, before _menuHeading is rewritten
                // below.
                _menuHeadingFullPath = menuHeading;
                _menuHeading = menuHeading;
                // An empty heading skips shortening; a null heading throws here and is handled by
                // the catch.
                if (_menuHeading.Length > 0)
                {
                    int startIndex = 0;
                    int endIndex = _menuHeading.Length;
                    // Keeps the text up to and including the first backslash and the text from the
                    // last backslash on, joined by two dots. Example: Org\Sales\North gives
                    // startIndex 4 and endIndex 9, so the result is Org\..\North. With no
                    // backslash, both parts are empty and the heading becomes just two dots.
                    if (_menuHeading.IndexOf(@"\") >= 0)
                    {
                        startIndex = _menuHeading.IndexOf(@"\") + 1;
                    }
                    if (_menuHeading.LastIndexOf(@"\") >= 0)
                    {
                        endIndex = _menuHeading.LastIndexOf(@"\");
                    }
                    _menuHeading = string.Format("{0}..{1}", _menuHeading.Substring(0, startIndex), _menuHeading.Substring(endIndex));

                }
                _tooltip = "";
                _keyboardShortcut = "";
                // Organisation entries are always enabled and visible, with no children and empty
                // tooltip and shortcut text.
                IsEnabled = true;
                IsVisible = true;

                SubMenuItems = new ObservableCollection<MenuItemViewModel>(){ };
            }
            catch (Exception _exception)
            {
                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("An unexpected error happened while creating menu items.");
            }
        }
        /// <summary>
        /// This is to do nav bar
        /// </summary>
        /// <param name="menuName"></param>
        /// <param name="isEnabled"></param>
        public MenuItemViewModel(MenuName menuName, bool isEnabled)
        {
            try
            {
                // Only MenuName and the two flags are set; heading, tooltip, shortcut and
                // SubMenuItems stay null.
                MenuName = menuName;
                IsEnabled = isEnabled;
                IsVisible = true;
            }
            catch (Exception _exception)
            {
                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("Error in load data");
            }
        }
    }
}
