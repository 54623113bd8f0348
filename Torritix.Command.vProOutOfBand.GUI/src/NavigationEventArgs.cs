/*
 * Event data that carries the chosen NavigationItemType, which is set in the constructor and
 * read-only afterwards.
 */
using System;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(NavigationItemType item)
        {
            NavigationItem = item;
        }

        public NavigationItemType NavigationItem { get; private set; }
    }
}
