/*
 * Names each popup view, most tagged with a PopupDisplay title; None is zero, the default of an
 * unset value. Titles repeat, such as Values and Choose parameters to view, so the member, not its
 * title, identifies a popup.
 */
using Reason.Common.Attributes;

namespace Reason.Common.Enums
{
    public enum PopupViewName
    {
        None = 0,

        [PopupDisplay(Name = "About Reason")]
        AboutReasonView = 1,

        [PopupDisplay(Name ="Licence Aggrement")]
        LicenseAgreementView = 2,

        [PopupDisplay(Name = "Note")]
        ItemNoteView = 3,

        [PopupDisplay(Name = "Links")]
        ItemLinkView = 4,

        [PopupDisplay(Name = "Item Description")]
        ItemDescriptionView = 5,

        [PopupDisplay(Name = "Options")]
        OptionView = 6,

        [PopupDisplay(Name = "Choose parameters to view")]
        QueryParameterView = 7,

        [PopupDisplay(Name = "Values")]
        QueryValueView = 8,

        [PopupDisplay(Name = "Multiple values")]
        ParameterValueView = 9,

        /// <summary>
        /// Same title as QueryValueView; only the member tells the two apart.
        /// </summary>
        [PopupDisplay(Name ="Values")]
        NumbersValuesForQueryView =10,

        [PopupDisplay(Name = "Date Values")]
        DateValuesForQueryView = 11,

        [PopupDisplay(Name = "Choose parameters to view")]
        ChooseParameterForQueryView=12,

        [PopupDisplay(Name = "Calender")]
        CalenderView =13,

        [PopupDisplay(Name ="Enter permutation name")]
        AddPermutation =14,

        [PopupDisplay(Name ="Save Changes to query")]
        SaveChangestoDeletedItems = 15,

        [PopupDisplay(Name = "Save query as")]
        AddQueryForResultView = 16,

        [PopupDisplay(Name = "Enter parameter value")]
        AddParameterValueView =17,

        /// <summary>
        /// From here through StackView no PopupDisplay attribute is given, so these members carry
        /// no title; ItemView and StackView share names with ViewName members but belong to a
        /// separate enum.
        /// </summary>
        QueryListView = 18,

        ItemView =19,

        NewQuery =20,

        StackView =21,

        [PopupDisplay(Name ="How to Get Started")]
        GetStartedView =22

    }
}
