namespace Reason.Common.Attributes
{
    using System;

    /// <summary>
    /// Class to process the menudisplay attribute data.
    /// </summary>
    public class MenuDisplayAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuDisplayAttribute"/> class.
        /// </summary>
        public MenuDisplayAttribute()
            : this(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuDisplayAttribute"/> class.
        /// </summary>
        /// <param name="isVisible">Visibility Options.</param>
        public MenuDisplayAttribute(bool isVisible)
        {
            // The parameterless constructor passes true, so entries are visible by default. Only
            // an explicit false, as on Queries_Stack, hides one.
            this.IsVisible = isVisible;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        public string Tooltip { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is visible.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the keyboard shortcut.
        /// </summary>
        public string KeyboardShortcut { get; set; }
    }
}
