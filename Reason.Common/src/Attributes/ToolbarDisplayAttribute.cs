namespace Reason.Common.Attributes
{
    using System;

    /// <summary>
    /// Toolbar display attribute implementation.
    /// </summary>
    public class ToolbarDisplayAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the image path.
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        public string Tooltip { get; set; }
    }
}
