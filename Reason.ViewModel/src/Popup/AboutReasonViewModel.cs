/*
 * Supplies the fixed text for the about popup. In trial mode only, it also shows a visible panel
 * with the trial hours left.
 */
using Reason.Common;
using Reason.ViewModel.BaseModel;
using System;
using System.Windows;

namespace Reason.ViewModel.Popup
{
    public class AboutReasonViewModel : BasePopupViewModel
    {
        #region Properties

        public string VersionNo => "Version 1.6";

        public string USPatents => "US Patents 6,134,564; 6,216,139; 8,010,549; and other Vendor patents";

        public string Copyright => "";

        public string SiteURL => "https://www.vendor.example/";

        public string DisplayURL => "www.vendor.example";

        public string EmailAddress => "support@vendor.example";

        public Visibility TrialModeVisibility
        {
            get
            {
                return ((SecurityUtilities.IsTrialMode()) ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        public string TrialModeInformation
        {
            get
            {
                if (SecurityUtilities.IsTrialMode())
                {
                    // The trial lasts 48 hours. If TrialModeHours returns 10.456, this gives
                    // 37.544, which rounds to 37.54 and is shown as 37.54 hours.
                    double time = Math.Round(48 - SecurityUtilities.TrialModeHours(), 2);
                    return $"You have {time:0.00} hours remaining for the trial period.";
                }
                return string.Empty;
            }
        }
        #endregion
    }
}
