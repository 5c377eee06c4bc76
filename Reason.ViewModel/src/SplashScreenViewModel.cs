/*
 * Supplies the fixed text shown on a splash screen through read-only properties that return
 * constant strings. It adds no state or behavior to BaseChildViewModel.
 */
using Reason.Common.Attributes;
using Reason.Common.Enums;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Windows.Forms;

namespace Reason.ViewModel
{
    /// <summary>
    /// Class for SplashScreen
    /// </summary>
    public class SplashScreenViewModel : BaseChildViewModel
    {
        #region Public Properties

        /// <summary>
        /// The text is a literal in the getter, so changing what the screen shows means editing
        /// these getters.
        /// </summary>
        public string VersionNo
        {
            get
            {
                return "Version 1.6";
            }
        }
        public string USPatents
        {
            get
            {
                return "US Patents 6,134,564; 6,216,139; 8,010,549; and other DRANEBEX patents";
            }
        }
        public string Copyright
        {
            get
            {
                return "";
            }
        }

        #endregion Public Properties
    }
}
