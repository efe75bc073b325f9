/*
 * A binding list of objects that marks itself modified and raises ModifyChanged on every list
 * change, and links each added NotifyItemBase item back to the list through its List property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Close.Controls
{
    /// <summary>
    /// List, ktery podedene z BindingList vyvola event, pokud se jaklakoliv polozka zmeni.
    /// </summary>
    public class NotifyList : BindingList<object>
    {
        #region Fields

        bool modified;

        #endregion Fields

        #region Properties

        public bool Modified
        {
            get => modified;
            // Setting true raises ModifyChanged each time, even when already true; setting false
            // raises nothing.
            set
            {
                modified = value;
                if (modified)
                {
                    OnModified();
                }
            }
        }

        #endregion Properties

        #region Events

        public event EventHandler ModifyChanged;

        void OnModified()
        {
            ModifyChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion Events

        #region Overrides

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            // Base first, so the normal binding notification goes out before the item is linked
            // and the flag set.
            base.OnListChanged(e);
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    {
                        PrepareItem(this[e.NewIndex]);
                        break;
                    }
            }
            Modified = true;
        }
        #endregion Overrides

        #region Methods

        void PrepareItem(object item)
        {
            // Items of other types are added without linking.
            NotifyItemBase ni = item as NotifyItemBase;
            if (ni != null)
            {
                ni.List = this;
            }
        }
        #endregion Methods
    }
}
