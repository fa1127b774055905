/*
 * Builds a searchable view of the last selected business's active menu for an Android activity.
 * The constructor splits visible items into wide-template items and regular items, after filling
 * empty text fields and thumbnails, and then calls Sort. Sort filters both lists by the current
 * search text and groups regular items by section. It then rebuilds ObservalbeItems as the flat
 * row list: wide items first, then one row per section. Setting SearchTerm only stores the terms,
 * so callers must call Sort afterwards to refresh the rows and the layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CaldeTo.Core.Client.Models;
using System.Text.RegularExpressions;
using CaldeTo.Core.Helpers;
using static Android.Provider.UserDictionary;

namespace CaldeTo.Droid.Activities.User
{
    public class DeliMenuViewViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds wide-template items, which are kept out of Items and filtered separately in Sort.
        /// </summary>
        ObservableCollection<MenuItem> _wideItems;
        /// <summary>
        /// The owning activity, whose layout Sort invalidates after the rows are rebuilt.
        /// </summary>
        DeliMenuViewActivity _context;

        public ObservableCollection<MenuItem> Items { get; set; }
        public ObservableCollection<MenuItem> WideItems { get; set; }

        public ObservableCollection<Grouping<string, MenuItem>> ItemGroups { get; set; }

        public ObservableCollection<CaldeTo.Core.Client.Models.PlainBusiness.Grouping<string, CaldeTo.Core.Client.Models.MenuItem>> ItemsGrouped { get; set; }

        string SearchTermTemp { get; set; }
        public string SearchTerm {
            get {
                return SearchTermTemp;
            }
            set {
                // The stored text is only trimmed, so "  pulled   pork " reads back as "pulled
                // pork".
                SearchTermTemp = value.Trim();
                // Uppercasing and collapsing whitespace runs makes matching case-insensitive, so
                // "pulled   pork" becomes "PULLED PORK".
                string s = Regex.Replace(value.Trim().ToUpper(), @"\s+", " ");
                SearchTerms = s.Split(' ').ToList();
                // SearchTerms ends up with a single entry holding the whole normalized phrase, so
                // matching uses substrings of the full phrase, not single words.
                SearchTerms = new List<string>();
                SearchTerms.Add(s);
                SectionName = s;
            }
        }

        string SectionName { get; set; }

        public ObservableCollection<Item> ObservalbeItems { get; set; }



        bool busy;
        public List<string> SearchTerms = new List<string>();
        public DeliMenuViewViewModel(DeliMenuViewActivity context)
        {
            _context = context;
            // Sets the terms to one empty string before the first Sort, and every string contains
            // the empty string, so all items pass the filter at first.
            SearchTerm = "";
            var menu = Helper.LastSelectedBusiness.ActiveMenu.Items;

            _wideItems = new ObservableCollection<MenuItem>();
            Items = new ObservableCollection<MenuItem>();
            ObservalbeItems = new ObservableCollection<Item>();

            foreach (var item in menu)
            {
                if (item.IsVisible)
                {
                    // Null Description and SearchTerms are replaced with empty strings because
                    // Sort calls ToUpper on them for every item.
                    if (item.Description == null)
                    {
                        item.Description = "";
                    }

                    if (string.IsNullOrEmpty(item.SearchTerms))
                    {
                        item.SearchTerms = "";
                    }
                    if (string.IsNullOrEmpty(item.ImageThumbnail)) item.ImageThumbnail = item.ImageUrl; //If Image Thumbnail is null, assign image to imagethumbnail

                    if (!string.IsNullOrEmpty(item.ImageThumbnail) && !item.ImageThumbnail.Contains("https://"))
                    {
                        item.ImageThumbnail = item.ImageThumbnail.Replace("http://", "https://");
                    }
                    // Wide items go only to _wideItems, so they never appear inside section
                    // groups.
                    if (item.DisplayTemplate == Core.Client.Enums.MenuItemDisplayTemplate.Wide) { _wideItems.Add(item); continue; }
                    Items.Add(item);
                }
            }
            Sort();
        }

        /// <summary>
        /// Counts the flat rows (wide items plus sections) that Sort last produced.
        /// </summary>
        public int Count
        {
            get {
                int count = 0;
                count = ObservalbeItems.Count;
                return count;
            }
        }

        public void Sort()
        {
            if (!Helper.showGroupedMenuItems)
            {
                // Matches the phrase as a substring of the name, section, description or search
                // terms. It orders by SectionOrder, Ordering and Name, then groups by section
                // name.
                var itemGroups = Items.Where(item => SearchTerms.Any(item.Name.ToUpper().Contains)
                    || SearchTerms.Any(item.SectionName.ToUpper().Contains)
                    || SearchTerms.Any(item.Description.ToUpper().Contains)
                    || SearchTerms.Any(item.SearchTerms.ToUpper().Contains)
                    ).OrderBy(item => item.SectionOrder).ThenBy(item => item.Ordering).ThenBy(item => item.Name)
                  .GroupBy(item => item.SectionName.ToString())
                  .Select(itemGroup => new Grouping<string, MenuItem>(itemGroup.Key, itemGroup));

                var t = new ObservableCollection<Grouping<string, MenuItem>>(itemGroups);
                // Re-sorts the groups alphabetically by section name, replacing the SectionOrder
                // order between groups.
                ItemGroups = new ObservableCollection<Grouping<string, MenuItem>>(t.OrderBy(g => g.Key));
            }
            else if (Helper.LastSelectedBusiness.ActiveMenu.ItemsGrouped != null && SearchTerms.All(string.IsNullOrEmpty))
            {
                // The cached grouping is used only when there is no search term, since it holds
                // the unfiltered list.
                ItemsGrouped = Helper.LastSelectedBusiness.ActiveMenu.ItemsGrouped;
            }
            else
            {
                // Filters and orders items the same way as the ungrouped path, but builds the
                // Grouping type from the core models.
                var itemGroups = Items.Where(item => SearchTerms.Any(item.Name.ToUpper()
                    .Contains)
                    || SearchTerms.Any(item.SectionName.ToUpper().Contains)
                    || SearchTerms.Any(item.Description.ToUpper().Contains)
                    || SearchTerms.Any(item.SearchTerms.ToUpper().Contains)
                    ).OrderBy(item => item.SectionOrder).ThenBy(item => item.Ordering).ThenBy(item => item.Name)
                 .GroupBy(item => item.SectionName)
                 .Select(itemGroup => new CaldeTo.Core.Client.Models.PlainBusiness.Grouping<string, MenuItem>(itemGroup.Key, itemGroup));



                var t = new ObservableCollection<Core.Client.Models.PlainBusiness.Grouping<string, MenuItem>>(itemGroups);
                ItemsGrouped = new ObservableCollection<Core.Client.Models.PlainBusiness.Grouping<string, MenuItem>>(t);
                // An unfiltered result is cached on the menu, so later calls with no search term
                // take the cached branch above.
                if (SearchTerms.All(string.IsNullOrEmpty)) Helper.LastSelectedBusiness.ActiveMenu.ItemsGrouped = ItemsGrouped;

            }



            // Wide items use the same matching and ordering as regular items, but they are not
            // grouped.
            var wideItems = _wideItems.Where(wideItem => SearchTerms.Any(wideItem.Name.ToUpper().Contains)
                || SearchTerms.Any(wideItem.SectionName.ToUpper().Contains)
                || SearchTerms.Any(wideItem.Description.ToUpper().Contains)
                || SearchTerms.Any(wideItem.SearchTerms.ToUpper().Contains)
                ).OrderBy(wideItem => wideItem.SectionOrder).ThenBy(wideItem => wideItem.Ordering).ThenBy(wideItem => wideItem.Name);

            WideItems = new ObservableCollection<MenuItem>(wideItems);

            // Rows are rebuilt from scratch on each Sort, with wide items added before sections.
            ObservalbeItems.Clear();
            try
            {
                foreach (var item in WideItems)
                {
                    ObservalbeItems.Add(new Item { WideMenuItem = item });
                }
            }
            catch (Exception ex)
            {

            }
            try
            {
                // Sections are added in ascending order of item count, so the smallest sections
                // come first.
                foreach (var item in ItemGroups.OrderBy(o => o.Count))
                {
                    ObservalbeItems.Add(new Item { Section = item });

                }

            }
            catch (Exception ex)
            {

            }
            // Asks the activity to redraw after the row list has changed.
            _context.InvalidateLayout();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        /// <summary>
        /// One display row, holding either a single wide item or a whole section.
        /// </summary>
        public class Item
        {
            public MenuItem WideMenuItem { get; set; }
            public Grouping<string, MenuItem> Section { get; set; }
        }

        /// <summary>
        /// A collection of items that also carries its section key.
        /// </summary>
        public class Grouping<K, T> : ObservableCollection<T>
        {
            public K Key { get; private set; }

            public Grouping(K key, IEnumerable<T> items)
            {
                Key = key;
                // Adds to the wrapped Items list directly, so filling the group in the constructor
                // raises no change notifications.
                foreach (var item in items)
                    this.Items.Add(item);
            }
        }
    }
}
