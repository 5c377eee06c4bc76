namespace Reason.Common
{
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interactivity;

    /// <summary>
    /// The behaviour that sets StretchMaxWidth on attached control.
    /// </summary>
    public class StretchMaxWidthBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        protected override void OnAttached()
        {
            // Listens to the parent's size because the slot offered to this control changes with
            // it. The parent must be a FrameworkElement when the behavior is attached.
            base.OnAttached();
            ((FrameworkElement)this.AssociatedObject.Parent).SizeChanged += this.OnSizeChanged;
        }

        /// <summary>
        /// Handles events after a Behavior is detached from an AssociatedObject.
        /// </summary>
        protected override void OnDetaching()
        {
            // Unsubscribes from the current parent, which must be the one subscribed to in
            // OnAttached.
            base.OnDetaching();
            ((FrameworkElement)this.AssociatedObject.Parent).SizeChanged -= this.OnSizeChanged;
        }

        /// <summary>
        /// Called when the window size is changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event argument.</param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetAlignments();
        }

        /// <summary>
        /// Sets the alignments.
        /// </summary>
        private void SetAlignments()
        {
            // The layout slot is the space the parent offered, before MaxWidth and MaxHeight are
            // applied.
            Rect layout = LayoutInformation.GetLayoutSlot(this.AssociatedObject);
            double width = layout.Width;
            double height = layout.Height;
            // An infinite MaxWidth means no limit, so width and alignment are left alone.
            if (!double.IsInfinity(this.AssociatedObject.MaxWidth))
            {
                if (this.AssociatedObject.MaxWidth < width)
                {
                    // With MaxWidth 300 and a 500 slot, the control is fixed at 300 and pinned
                    // left. With a 250 slot it stretches.
                    this.AssociatedObject.HorizontalAlignment = HorizontalAlignment.Left;
                    this.AssociatedObject.Width = this.AssociatedObject.MaxWidth;
                }
                else
                {
                    this.AssociatedObject.HorizontalAlignment = HorizontalAlignment.Stretch;
                    // NaN restores automatic sizing so Stretch can fill the slot.
                    this.AssociatedObject.Width = double.NaN;
                }
            }

            if (!double.IsInfinity(this.AssociatedObject.MaxHeight))
            {
                if (this.AssociatedObject.MaxHeight < height)
                {
                    this.AssociatedObject.VerticalAlignment = VerticalAlignment.Top;
                    this.AssociatedObject.Height = this.AssociatedObject.MaxHeight;
                }
                else
                {
                    this.AssociatedObject.VerticalAlignment = VerticalAlignment.Stretch;
                    this.AssociatedObject.Height = double.NaN;
                }
            }
        }
    }
}
