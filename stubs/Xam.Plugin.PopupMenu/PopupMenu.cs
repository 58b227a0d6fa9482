// Stand-in for Xam.Plugin.PopupMenu (not served): shows the items as an action sheet on the page
// that holds the view and raises OnItemSelected with the item picked; a cancel raises nothing.
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xam.Plugin
{
    public delegate void ItemSelectedHandler(string item);

    public class ItemMenu
    {
        public string ItemText { get; set; }
    }

    public class PopupMenu
    {
        public IEnumerable ItemsSource { get; set; }

        public event ItemSelectedHandler OnItemSelected;

        public async void ShowPopup(View view)
        {
            var items = new List<string>();
            foreach (object item in ItemsSource)
                items.Add(item is ItemMenu menu ? menu.ItemText : item.ToString());
            Element page = view;
            while (!(page is Page)) page = page.Parent;
            string picked = await ((Page)page).DisplayActionSheet(null, "Cancel", null, items.ToArray());
            if (picked != null && picked != "Cancel")
                OnItemSelected?.Invoke(picked);
        }
    }
}
