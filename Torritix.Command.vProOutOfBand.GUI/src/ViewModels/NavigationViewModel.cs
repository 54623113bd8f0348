namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Torritix.Clarity.MVVM;

   /// <summary>
   /// ViewModel for the navigation items that are available and the one that is selected.
   /// </summary>
   public class NavigationViewModel : ViewModel
   {
      /// <summary>
      /// -1 has every bit set, so while it is the available set, HasFlag accepts any item.
      /// </summary>
      private const NavigationItemType NONE = (NavigationItemType)(-1);

      private List<NavigationItemType> _items;
      /// <summary>
      /// Both fields start at NONE, so the first AvailableItems assignment in the constructor
      /// always picks a selection.
      /// </summary>
      private NavigationItemType _availableItems = NONE;
      private NavigationItemType _selectedItem = NONE;

      /// <summary>
      /// Construct the object with the navigation items in order of preference.
      /// </summary>
      /// <param name="items">The navigation items. Must not be null.</param>
      public NavigationViewModel(List<NavigationItemType> items)
      {
         if (items == null)
         {
            throw new ArgumentNullException("items", "NavigationViewModel cannot be constructed with a null items list.");
         }

         _items = items;

         if (items.Count > 0)
         {
            // The items must be distinct single-bit flags. For example, 1 and 2 sum to 3, but a
            // duplicate 1 would sum to 2 and mark another item as available.
            AvailableItems = (NavigationItemType)items.Sum(item => (int)item);
            return;
         }

         // With no items, NONE stays available, and any later SelectedItem value is then accepted.
         AvailableItems = NONE;
         SelectedItem = NONE;
      }

      /// <summary>
      /// The items that can be selected. When the selected item is no longer available,
      /// the first available item in the list is selected.
      /// </summary>
      public NavigationItemType AvailableItems
      {
         get { return _availableItems; }
         set
         {
            _availableItems = value;
            RaisePropertyChanged(() => AvailableItems);

            // A NONE selection is contained only when NONE itself is available, so real item sets
            // always trigger a reselection.
            if (!_availableItems.HasFlag(_selectedItem))
            {
               // The list order is the order of preference. If no listed item is available, the
               // selection is left unchanged.
               for (int index = 0; index < _items.Count; index++)
               {
                  if (_availableItems.HasFlag(_items[index]))
                  {
                     SelectedItem = _items[index];
                     return;
                  }
               }
            }
         }
      }

      /// <summary>
      /// The selected item. Only an available item can be selected.
      /// </summary>
      public NavigationItemType SelectedItem
      {
         get { return _selectedItem; }
         set
         {
            // An unavailable value is ignored silently, and no change notification is raised.
            if (_availableItems.HasFlag(value))
            {
               _selectedItem = value;
               RaisePropertyChanged(() => SelectedItem);
            }
         }
      }
   }
}
