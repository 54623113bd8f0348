using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Reflection;

namespace Torritix.Command.vProOutOfBand.GUI.Controls
{
    /// <summary>
    /// Provides view selection functionality for product features such as DashboardView, ConnectionView, 
    /// FeatureView, etc.
    /// </summary>
    public class ViewSelectionPanel : Panel
    {
        /// <summary>
        /// Keeps track of a view's [x] index. No view is selected if this value is
        /// equal to -1.
        /// </summary>
        private const int NO_SELECTION = -1;    

        /// <summary>
        /// Identifies the <see cref="SelectedIndex"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int),
            typeof(ViewSelectionPanel), new FrameworkPropertyMetadata(NO_SELECTION,
                FrameworkPropertyMetadataOptions.AffectsRender
                | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnSelectedIndexChanged));

        /// <summary>
        /// Gets or sets the index of the displayed child.
        /// Since this is a <see cref="DependencyProperty"/>, binding is available
        /// for this property.
        /// </summary>
        public int SelectedIndex
        {
            // The value defaults to NO_SELECTION (-1), so a fresh panel shows no child until an
            // index, item or value is set.
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
            set
            {              
                SetValue(SelectedIndexProperty, value);
            }
        }

        /// <summary>
        /// This method is the static <see cref="PropertyChangedCallback"/> method 
        /// for <see cref="SelectedIndexProperty"/>.
        /// It finds the instance of <see cref="ViewSelectionPanel"/> whose
        /// <see cref="SelectedIndexProperty"/> is being changed and calls 
        /// its <see cref="OnSelectedIndexChanged(int, int)"/> method. 
        /// </summary>
        /// <param name="obj">The object whose property is changing.</param>
        /// <param name="ea">An object that holds the old and new values of the property.</param>
        private static void OnSelectedIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            ViewSelectionPanel target = obj as ViewSelectionPanel;
            if (target != null)
            {
                // The boxed old and new values are always int here because the property is
                // registered as int.
                target.OnSelectedIndexChanged((int)ea.OldValue, (int)ea.NewValue);
            }
        }

        /// <summary>
        /// This method is called from the static OnSelectedIndexChanged method.
        /// </summary>
        /// <param name="oldValue">The old index.</param>
        /// <param name="newValue">The new index.</param>
        protected void OnSelectedIndexChanged(int oldValue, int newValue)
        {
            // No need to take any further action.
            if (newValue == oldValue)
            {
                // Leaving early when nothing changed avoids reflecting on SelectedValuePath and
                // rewriting SelectedItem and SelectedValue.
                return;
            }
            
            // Hide the currently displayed child
            if (oldValue != NO_SELECTION && oldValue < Children.Count)
            {
                // An old index past the end of the child collection has no child to hide, so it
                // is skipped.
                Children[oldValue].Visibility = Visibility.Collapsed;
            }
            
            // Done since no child view is being displayed now.
            if (newValue == NO_SELECTION)
            {
                return;
            }
            
            // The new index is outside the child collection. Get out since nothing
            // further can be done.
            if (newValue > Children.Count - 1)
            {
                // An index past the end is kept as it is without showing a child or syncing the
                // item and value; a negative index other than -1 is not caught by this check.
                return;
            }
            
            // Make the new child visible.
            if (Children[newValue] != null)
            {
                // The old child is set to Collapsed but never-selected children start Hidden, so a
                // child deselected once stops taking layout space.
                Children[newValue].Visibility = Visibility.Visible;
            }
            
            // Synchronize SelectedValue and SelectedItem
            if (!_isSyncronizingProperties)
            {
                // The flag stops the item and value callbacks from writing the index back while
                // this method is already setting them.
                _isSyncronizingProperties = true;
                SelectedItem = Children[newValue];
                // The value is read from the newly set item; with no SelectedValuePath it becomes
                // null.
                SelectedValue = GetItemValue(SelectedItem);
                _isSyncronizingProperties = false;
            }    
        }

        /// <summary>
        /// Identifies the <see cref="SelectedItem"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object),
            typeof(ViewSelectionPanel), new UIPropertyMetadata(null,
            OnSelectedItemChanged));

        /// <summary>
        /// Gets or sets the displayed child.
        /// Since this is a <see cref="DependencyProperty"/>, binding is available
        /// for this property
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        /// <summary>
        /// This method is the static <see cref="PropertyChangedCallback"/> method 
        /// for <see cref="SelectedItemProperty"/>.
        /// It finds the instance of <see cref="ViewSelectionPanel"/> whose
        /// <see cref="SelectedItemProperty"/> is being changed and calls 
        /// its <see cref="OnSelectedItemChanged(object, object)"/> method. 
        /// </summary>
        /// <param name="obj">The object whose property is changing.</param>
        /// <param name="ea">An object that holds the old and new values of the property.</param>
        private static void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            ViewSelectionPanel target = obj as ViewSelectionPanel;
            if (target != null)
            {
                target.OnSelectedItemChanged(ea.OldValue, ea.NewValue);
            }
        }

        /// <summary>
        /// This method is called from the static OnSelectedItemChanged method.
        /// </summary>
        /// <param name="oldValue">The old item.</param>
        /// <param name="newValue">The new item.</param>
        protected void OnSelectedItemChanged(object oldValue, object newValue)
        {
            // No need to take any further action.
            if (oldValue == newValue)
            {
                return;
            }
            
            // Synchronize SelectedValue and SelectedIndex
            if (!_isSyncronizingProperties)
            {
                _isSyncronizingProperties = true;
                // The value is refreshed before the index, so the index callback, which is blocked
                // by the flag, does not set them again.
                SelectedValue = GetItemValue(SelectedItem);
                // A non-UIElement item, or one that is not a child, gives -1 (no selection), which
                // hides the previous child.
                SelectedIndex = GetItemIndex(SelectedItem as UIElement);
                _isSyncronizingProperties = false;
            }
        }

        /// <summary>
        /// Identifies the <see cref="SelectedValue"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(object), typeof(ViewSelectionPanel),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnSelectedValueChanged));

        /// <summary>
        /// Gets or sets the value associated with the displayed child.
        /// Since this is a <see cref="DependencyProperty"/>, binding is available
        /// for this property.
        /// </summary>
        public object SelectedValue
        {
            get
            {
                return GetValue(SelectedValueProperty);
            }
            set
            {
                SetValue(SelectedValueProperty, value);
            }
        }

        /// <summary>
        /// This method is the static <see cref="PropertyChangedCallback"/> method 
        /// for <see cref="SelectedValueProperty"/>.
        /// It finds the instance of <see cref="ViewSelectionPanel"/> whose
        /// <see cref="SelectedValueProperty"/> is being changed and calls 
        /// its <see cref="OnSelectedValueChanged(object, object)"/> method. 
        /// </summary>
        /// <param name="obj">The object whose property is changing.</param>
        /// <param name="ea">An object that holds the old and new values of the property.</param>
        private static void OnSelectedValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            ViewSelectionPanel target = obj as ViewSelectionPanel;
            if (target != null)
            {
                target.OnSelectedValueChanged(ea.OldValue, ea.NewValue);
            }
        }

        /// <summary>
        /// This method is called from the static OnSelectedValueChanged method.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected virtual void OnSelectedValueChanged(object oldValue, object newValue)
        {
            // No need to take any further action.
            if (oldValue == newValue)
            {
                // Objects are compared by reference here, so an equal but distinct boxed value
                // still goes on to synchronize.
                return;
            }
            
            // Synchronize SelectedItem and SelectedIndex
            if (!_isSyncronizingProperties)
            {
                _isSyncronizingProperties = true;
                // An unmatched value resolves to a null item and index -1, which hides the current
                // child.
                SelectedItem = ResolveItemByValue(newValue);
                SelectedIndex = GetItemIndex(SelectedItem as UIElement); ;
                _isSyncronizingProperties = false;
            }
        }

        /// <summary>
        /// Identifies the <see cref="SelectedValuePath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedValuePathProperty =
            DependencyProperty.Register("SelectedValuePath", typeof(string), typeof(ViewSelectionPanel),
            new UIPropertyMetadata(new PropertyChangedCallback(OnSelectedValuePathChanged)));
        
        /// <summary>
        /// Gets or sets the property that will be used to match child views. 
        /// Since this is a <see cref="DependencyProperty"/>, binding is available
        /// for this property.
        /// </summary>
        public string SelectedValuePath
        {
            get 
            {
                return (string)GetValue(SelectedValuePathProperty);
            }
            set
            {
                SetValue(SelectedValuePathProperty, value);
            }
        }

        /// <summary>
        /// This method is the static <see cref="PropertyChangedCallback"/> method 
        /// for <see cref="SelectedValuePathProperty"/>.
        /// It finds the instance of <see cref="ViewSelectionPanel"/> whose
        /// <see cref="SelectedValuePathProperty"/> is being changed and calls 
        /// its <see cref="OnSelectedValuePathChanged(string, string)"/> method. 
        /// </summary>
        /// <param name="obj">The object whose property is changing.</param>
        /// <param name="e">An object that holds the old and new values of the property.</param>
        private static void OnSelectedValuePathChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // This is a direct cast, unlike the other callbacks' "as" casts, because the property
            // is registered only on this type.
            ViewSelectionPanel panel = (ViewSelectionPanel)obj;
            panel.OnSelectedValuePathChanged((string)e.OldValue, (string)e.NewValue);
        }

        /// <summary>
        /// This method is called from the static OnSelectedValuePathChanged method.
        /// </summary>
        /// <param name="oldValue">The old path.</param>
        /// <param name="newValue">The new path.</param>
        protected virtual void OnSelectedValuePathChanged(string oldValue, string newValue)
        {
            // Quit if the object has not finished initializing
            if (!IsInitialized)
            {
                // Before initialization the value is left alone; OnVisualChildrenChanged resolves
                // it once children arrive.
                return;
            }

            // No need to take any further action.
            if (oldValue == newValue)
            {
                return;
            }

            // Synchronize SelectedValue with SelectedItem
            SelectedValue = GetItemValue(SelectedItem);
        }

        /// <summary>
        /// Finds the [x] index for the given <paramref name="item"/>.
        /// </summary>
        /// <param name="item">
        /// The <see cref="UIElement"/> whose [x] index is to be found.
        /// </param>
        /// <returns></returns>
        protected int GetItemIndex(UIElement item)
        {
            int index = NO_SELECTION;
            if (item == null)
            {
                return index;
            }
            // IndexOf returns -1 for an element that is not a child, which is the same as
            // NO_SELECTION.
            index = Children.IndexOf(item);
            return index;
        }

        /// <summary>
        /// Returns the value for the given item.
        /// The value is taken from the property called <see cref="SelectedValuePath"/>.
        /// </summary>
        /// <param name="item">The item whose value is requested.</param>
        /// <returns></returns>
        protected object GetItemValue(object item)
        {
            object value = null;
            if (!string.IsNullOrEmpty(SelectedValuePath) && item != null)
            {
                // Only public instance properties found by exact name are read; a missing property
                // gives a null value.
                PropertyInfo pi = item.GetType().GetProperty(SelectedValuePath);
                if (pi != null)
                {
                    // An exception thrown by the property getter is not caught here and reaches
                    // the caller.
                    value = pi.GetValue(item, null);
                }
            }
            return value;
        }

        /// <summary>
        /// Resolves a <see cref="UIElement"/> into a item that can be used as a
        /// value for data binding operation.
        /// This method goes thru all the children and returns the first child
        /// whose property matches the given value.
        /// The property used in this method is called <see cref="SelectedValuePath"/>.
        /// </summary>
        /// <param name="value">The value to use when searching items.</param>
        /// <returns></returns>
        protected object ResolveItemByValue(object value)
        {
            object item = null;
            if (!string.IsNullOrEmpty(SelectedValuePath))
            {
                // The first matching child wins, so children that share a value cannot be told
                // apart by value.
                foreach (object element in Children)
                {
                    PropertyInfo pi = element.GetType().GetProperty(SelectedValuePath);
                    if (pi != null)
                    {
                        object itemValue = pi.GetValue(element, null);
                        // A null value never matches, even a child whose property is null.
                        if (value != null && value.Equals(itemValue))
                        {
                            item = element;
                            break;
                        }
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Called when a child is added or removed to the logical tree.
        /// </summary>
        /// <param name="visualAdded">The child element that was added.</param>
        /// <param name="visualRemoved">The child element that was removed.</param>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            // Every new child starts Hidden so that only the selected one shows; removed children
            // are left as they are.
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            // Make the newly added child hidden
            if (visualAdded != null)
            {
                (visualAdded as UIElement).Visibility = Visibility.Hidden;
            }

            // Quit if no child is to be shown initially
            if (SelectedIndex == NO_SELECTION && SelectedValue == null && SelectedItem == null)
            {
                // With nothing selected yet there is nothing to resolve, and all children stay
                // hidden.
                return;
            }

            // Figure out which child to select and show
            if (SelectedIndex == NO_SELECTION && SelectedItem != null)
            {
                // Setting the value from the item also sets SelectedIndex through the value and
                // item callbacks, so the index check below sees the resolved index.
                SelectedValue = GetItemValue(SelectedItem);
            }
            else if (SelectedIndex == NO_SELECTION && SelectedValue != null)
            {
                // Resolving the item from a value sets the index through the item callback; a
                // value that matches no child leaves the index at -1.
                SelectedItem = ResolveItemByValue(SelectedValue);
            }

            // Show the selected child if the index is within the children collection
            if (SelectedIndex > Children.Count - 1 || SelectedIndex == NO_SELECTION)
            {
                // An index set before enough children were added is shown later, when the child at
                // that position arrives.
                return;
            }
            if (Children[SelectedIndex] != null)
            {
                Children[SelectedIndex].Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// <see cref="Panel"/> calls this method to measure the size of its 
        /// child elements.
        /// </summary>
        /// <param name="availableSize">
        /// The size available for child elements.
        /// </param>
        /// <returns> </returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Initialize the measuring size
            Size desired = new Size(0, 0);

            // Measure each child and update the measuring size
            // to the size of the largest child.
            foreach (UIElement element in Children)
            {
                // Every child is measured, visible or not, so the panel's size stays the same when
                // the selection changes.
                element.Measure(availableSize);
                desired.Width = Math.Max(desired.Width, element.DesiredSize.Width);
                desired.Height = Math.Max(desired.Height, element.DesiredSize.Height);
            }

            // Finally give panel the same size as a child...
            desired.Width = double.IsPositiveInfinity(availableSize.Width) ? desired.Width : availableSize.Width;
            // On a finite axis the panel takes all the available space; only on an unbounded axis,
            // for example inside a ScrollViewer, does it fall back to the largest child, such as
            // 400 when children are 300 and 400 wide.
            desired.Height = double.IsPositiveInfinity(availableSize.Height) ? desired.Height : availableSize.Height;
            
            // And we're done
            return desired;
        }

        /// <summary>
        /// <see cref="Panel"/> calls this method to arrange the layout of
        /// its child elements.
        /// </summary>
        /// <param name="finalSize">The final size to use for arranging child
        /// elements.</param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Stretch everybody to the final size
            foreach (UIElement element in Children)
            {
                // All children share the same rectangle at the origin and are layered on each
                // other; visibility decides which one is seen.
                element.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));
            }

            // We're done
            return finalSize;
        }

        /// <summary>
        /// Flag used to remember whether multiple properties are 
        /// being syncronized via CLR call...
        /// </summary>
        private bool _isSyncronizingProperties;
    }
}
