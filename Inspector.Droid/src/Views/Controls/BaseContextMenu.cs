using System;
using Android.Views;
using ActionMode = Android.Support.V7.View.ActionMode;

namespace Inspector.Droid.Views.Controls
{
    /// <summary>
    ///     Action mode callback that shows a menu resource and runs one action when its item is tapped.
    /// </summary>
    public sealed class BaseContextMenu : Java.Lang.Object, ActionMode.ICallback
    {
        private readonly int menuResourceId;
        private readonly int actionItemId;
        private readonly Action action;

        public BaseContextMenu(int menuResourceId, int actionItemId, Action action)
        {
            this.menuResourceId = menuResourceId;
            this.actionItemId = actionItemId;
            this.action = action;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            mode.MenuInflater.Inflate(menuResourceId, menu);
            return true;
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            return false;
        }

        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            // Other items of the menu are left to the system.
            if (item.ItemId != actionItemId)
            {
                return false;
            }

            action();
            return true;
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
        }
    }
}
