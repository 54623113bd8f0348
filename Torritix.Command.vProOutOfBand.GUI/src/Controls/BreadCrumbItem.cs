using System.Windows;
using System.Windows.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Controls
{
    /// <summary>
    /// Tab item whose IsFirst flag is set by BreadCrumbControl when its template is applied.
    /// </summary>
    public class BreadCrumbItem : TabItem
    {
        /// <summary>Identifies the <see cref="IsFirst"/> property.</summary>
        public static readonly DependencyProperty IsFirstProperty = DependencyProperty.Register("IsFirst", typeof(bool), typeof(BreadCrumbItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        #region dependency properties

        /// <summary>Gets or sets whether this item is the first one in the bread crumb.</summary>
        public bool IsFirst
        {
            // Changing this only forces a re-render, since it is registered with AffectsRender.
            get { return (bool)GetValue(IsFirstProperty); }
            set { SetValue(IsFirstProperty, value); }
        }

        #endregion
    }
}
