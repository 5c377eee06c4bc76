namespace Reason.Common.Attributes
{
    using System;

    /// <summary>
    /// Popup attribute implementation.
    /// </summary>
    public class PopupDisplayAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { set; get; }
    }
}
