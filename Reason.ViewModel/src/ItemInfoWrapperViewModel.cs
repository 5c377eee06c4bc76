/*
 * Exposes one ItemInfo model to data binding, reading and writing it directly with no copy, so
 * edits land on the instance passed in. Each scalar property reads from the wrapped ItemInfo. On a
 * different value it writes the value back, raises PropertyChanged and sets IsChange. IsChange
 * then fires ChangeItemValuesEvent, so a subscriber learns of any edit to the item without
 * watching each property. Parameters and LinkItems hold child data for the item; replacing either
 * raises PropertyChanged but does not mark the item as changed.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Reason.Model;
using Reason.ViewModel.BaseModel;

namespace Reason.ViewModel
{
    public class ItemInfoWrapperViewModel : BaseChildViewModel
    {
        /// <summary>
        /// The model that every scalar property reads and writes; the getters dereference it, so it
        /// must be set before any binding reads them.
        /// </summary>
        public ItemInfo ItemInfo { get; set; }
        public delegate void ChangeItemValuesHandle();
        /// <summary>
        /// Raised each time IsChange is assigned, whether to true or false and whether or not the
        /// flag actually changed; it carries no arguments, so a handler must read the item state
        /// itself.
        /// </summary>
        public event ChangeItemValuesHandle ChangeItemValuesEvent;

        private bool _isChange;
        private ObservableCollection<ParameterInfoWrapperViewModel> _parameters;
        
        /// <summary>
        /// Starts as an empty collection, unlike _parameters, which stays null until Parameters is
        /// assigned.
        /// </summary>
        private ObservableCollection<LinkItemInfo> _linkItem = new ObservableCollection<LinkItemInfo>();
       
        /// <summary>
        /// Stores the given model as is with no null check, so a null argument surfaces only on the
        /// first property read.
        /// </summary>
        public ItemInfoWrapperViewModel(ItemInfo objItemInfo)
        {
            ItemInfo = objItemInfo;
        }
        public long ITEM_ID
        {
            get
            {
                return ItemInfo.ITEM_ID;
            }
            set
            {
                // The inequality test makes assigning the same value a no-op: no notification and
                // no change flag, so a view writing back an unchanged value does not mark the item
                // as edited.
                if (ItemInfo.ITEM_ID != value)
                {
                    ItemInfo.ITEM_ID = value;
                    RaisePropertyChanged(() => ITEM_ID);
                    IsChange = true;
                }
            }
        }
        public string ITEM_Name
        {
            get
            {
                return ItemInfo.ITEM_Name;
            }
            set
            {
                // String != compares contents, so an equal but separate string counts as
                // unchanged, while null against "" counts as a change and marks the item.
                if (ItemInfo.ITEM_Name != value)
                {
                    ItemInfo.ITEM_Name = value;
                    RaisePropertyChanged(() => ITEM_Name);
                    IsChange = true;
                }
            }
        }

        public string Note
        {
            get { return ItemInfo.Note; }
            set
            {
                // Unlike the other setters, Note raises PropertyChanged even when the value is
                // equal; only the model write and the change flag are guarded by the comparison.
                if (ItemInfo.Note != value)
                {
                    ItemInfo.Note = value;
                    IsChange = true;
                }
                RaisePropertyChanged(() => Note);
            }
        }

        public string IDENTIFIER
        {
            get
            {
                return ItemInfo.IDENTIFIER;
            }
            set
            {
                if (ItemInfo.IDENTIFIER != value)
                {
                    ItemInfo.IDENTIFIER = value;
                    RaisePropertyChanged(() => IDENTIFIER);
                    IsChange = true;
                }
            }
        }        

        public string MARKER1
        {
            get
            {
                return ItemInfo.MARKER1;
            }
            set
            {
                if (ItemInfo.MARKER1 != value)
                {
                    ItemInfo.MARKER1 = value;
                    RaisePropertyChanged(() => MARKER1);
                    IsChange = true;
                }
            }
        }

        /// <summary>
        /// The color text is stored exactly as given; nothing here parses or checks its format.
        /// </summary>
        public string MARKER1_ForeColor
        {
            get
            {
                return ItemInfo.MARKER1_ForeColor;
            }
            set
            {
                if (ItemInfo.MARKER1_ForeColor != value)
                {
                    ItemInfo.MARKER1_ForeColor = value;
                    RaisePropertyChanged(() => MARKER1_ForeColor);
                    IsChange = true;
                }
            }
        }

        public string MARKER1_BackColor
        {
            get
            {
                return ItemInfo.MARKER1_BackColor;
            }
            set
            {
                if (ItemInfo.MARKER1_BackColor != value)
                {
                    ItemInfo.MARKER1_BackColor = value;
                    RaisePropertyChanged(() => MARKER1_BackColor);
                    IsChange = true;
                }
            }
        }

        public string MARKER2
        {
            get
            {
                return ItemInfo.MARKER2;
            }
            set
            {
                if (ItemInfo.MARKER2 != value)
                {
                    ItemInfo.MARKER2 = value;
                    RaisePropertyChanged(() => MARKER2);
                    IsChange = true;
                }
            }
        }

        public string MARKER2_ForeColor
        {
            get
            {
                return ItemInfo.MARKER2_ForeColor;
            }
            set
            {
                if (ItemInfo.MARKER2_ForeColor != value)
                {
                    ItemInfo.MARKER2_ForeColor = value;
                    RaisePropertyChanged(() => MARKER2_ForeColor);
                    IsChange = true;
                }
            }
        }

        public string MARKER2_BackColor
        {
            get
            {
                return ItemInfo.MARKER2_BackColor;
            }
            set
            {
                if (ItemInfo.MARKER2_BackColor != value)
                {
                    ItemInfo.MARKER2_BackColor = value;
                    RaisePropertyChanged(() => MARKER2_BackColor);
                    IsChange = true;
                }
            }
        }

        public string MARKER3
        {
            get
            {
                return ItemInfo.MARKER3;
            }
            set
            {
                if (ItemInfo.MARKER3 != value)
                {
                    ItemInfo.MARKER3 = value;
                    RaisePropertyChanged(() => MARKER3);
                    IsChange = true;
                }
            }
        }

        public string MARKER3_ForeColor
        {
            get
            {
                return ItemInfo.MARKER3_ForeColor;
            }
            set
            {
                if (ItemInfo.MARKER3_ForeColor != value)
                {
                    ItemInfo.MARKER3_ForeColor = value;
                    RaisePropertyChanged(() => MARKER3_ForeColor);
                    IsChange = true;
                }
            }
        }

        public string MARKER3_BackColor
        {
            get
            {
                return ItemInfo.MARKER3_BackColor;
            }
            set
            {
                if (ItemInfo.MARKER3_BackColor != value)
                {
                    ItemInfo.MARKER3_BackColor = value;
                    RaisePropertyChanged(() => MARKER3_BackColor);
                    IsChange = true;
                }
            }
        }     

        public string Description
        {
            get
            {
                return ItemInfo.Description;
            }
            set
            {
                if (ItemInfo.Description != value)
                {
                    ItemInfo.Description = value;
                    RaisePropertyChanged(() => Description);
                    IsChange = true;
                }
            }
        }

        public bool IsLink
        {
            get { return ItemInfo.IsLink; }
            set
            {
                // Same guard as the string properties: toggling to the current value raises
                // nothing and leaves IsChange alone.
                if (ItemInfo.IsLink != value)
                {
                    ItemInfo.IsLink = value;
                    RaisePropertyChanged(() => IsLink);
                    IsChange = true;
                }
            }
        }

        public string IDENT
        {
            get
            {
                return ItemInfo.IDENT;
            }
            set
            {
                if (ItemInfo.IDENT != value)
                {
                    ItemInfo.IDENT = value;
                    RaisePropertyChanged(() => IDENT);
                    IsChange = true;
                }
            }
        }
        /// <summary>
        /// This setter has no equality guard and raises no PropertyChanged of its own, so a binding
        /// on IsChange is not refreshed; only ChangeItemValuesEvent subscribers hear of it.
        /// </summary>
        public bool IsChange
        {

            get
            {
                return _isChange;
            }
            // Kept even before the screen subscribes, so an item filled in by Add or Duplicate
            // before it is selected is still saved.
            set
            {
                // The flag is stored before the event fires, so a handler that reads IsChange sees
                // the new value, including false.
                _isChange = value;
                if (ChangeItemValuesEvent != null)
                {
                    ChangeItemValuesEvent();
                }
            }
        }

        /// <summary>
        /// Replacing the collection notifies the view but leaves IsChange untouched; adding or
        /// removing entries raises only the collection's own events, which this class does not
        /// handle.
        /// </summary>
        public ObservableCollection<ParameterInfoWrapperViewModel> Parameters
        {
            get { return _parameters; }
            set
            {
                _parameters = value;
                RaisePropertyChanged(() => Parameters);
            }
        }

        /// <summary>
        /// Same as Parameters: swapping the collection notifies bindings but does not flag the item
        /// as changed.
        /// </summary>
        public ObservableCollection<LinkItemInfo> LinkItems
        {
            get
            {
                return _linkItem;
            }
            set
            {
                _linkItem = value;
                RaisePropertyChanged(() => LinkItems);
            }
        }


    }
}
