/*
 * Breadcrumb tab control that, each time its template is applied, sets IsFirst on its first item
 * and clears it on every later one; items that are not breadcrumb items are skipped. Its header
 * margin property triggers a new measure and arrange pass when changed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Controls
{
    public class BreadCrumbControl : TabControl
    {
        /// <summary>Identifies the <see cref="HeaderMargin"/> property.</summary>
        public static readonly DependencyProperty HeaderMarginProperty = DependencyProperty.Register("HeaderMargin", typeof(Thickness), typeof(BreadCrumbControl), new FrameworkPropertyMetadata(new Thickness(), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public override void OnApplyTemplate()
        {
            if (Items != null && Items.Count > 0)
            {
                var first = Items[0] as BreadCrumbItem;
                if (first != null)
                    first.IsFirst = true;

                // Clearing from index 1 onward leaves the item at index 0 as the only one with
                // IsFirst set, even if an earlier template pass had set it on a different item.
                for (int i = 1; i < Items.Count; i++)
                {
                    var item = Items[i] as BreadCrumbItem;
                    if (item != null)
                        item.IsFirst = false;
                }
            }
            base.OnApplyTemplate();
        }

        #region dependency properties

        /// <summary>Gets or sets the margin of the header.</summary>
        public Thickness HeaderMargin
        {
            get { return (Thickness)GetValue(HeaderMarginProperty); }
            set { SetValue(HeaderMarginProperty, value); }
        }

        #endregion

    }
}
