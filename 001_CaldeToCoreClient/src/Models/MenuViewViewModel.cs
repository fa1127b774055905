/*
 * Holds the menu data behind a searchable, section-grouped menu view, along with placeholder
 * entries that can be shown before real items are loaded. Init must run before Sort, because Sort
 * reads Items or EbtItems, which stay null until Init assigns them. Init either takes a supplied
 * collection or fills in blank fields on the active menu of Helper.LastSelectedBusiness. Sort then
 * picks items from SearchTerms, SectionSearch and FilterEbt, and rebuilds ItemsGrouped as groups
 * ordered by section name.
 */
using CaldeTo.Core.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Timers;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// Property setters raise no PropertyChanged events. Sort and Init replace whole collections
    /// instead of changing the ones already assigned.
    /// </summary>
    public class MenuViewViewModel : INotifyPropertyChanged
    {

        public ObservableCollection<MenuItem> Items { get; set; }

        public ObservableCollection<MenuItem> EbtItems { get; set; }

        /// <summary>
        /// Ten blank placeholder items built by the constructor.
        /// </summary>
        public ObservableCollection<MenuItem> DummyItems { get; set; }

        /// <summary>
        /// Holds the placeholder items grouped by section. All of them have an empty SectionName,
        /// so this is a single group keyed "".
        /// </summary>
        public ObservableCollection<Grouping<string, MenuItem>> DummyItemGroups { get; set; }

        /// <summary>
        /// Result of the latest Sort call. Each group is one section, and the groups are ordered by
        /// key.
        /// </summary>
        public ObservableCollection<Grouping<string, MenuItem>> ItemsGrouped { get; set; }

        public ObservableCollection<MenuItem> FeaturedItems { get; set; }

        public ObservableCollection<string> Sections { get; set; }

        /// <summary>
        /// When true, Sort searches EbtItems instead of Items.
        /// </summary>
        public bool FilterEbt { get; set; }

        /// <summary>
        /// When true, Sort matches an item only if its section name equals SearchTerms[0], ignoring
        /// case, instead of doing a substring search.
        /// </summary>
        public bool SectionSearch = false;


        bool busy = false;

        public string SearchTerm
        {
            set
            {
                // Trims the input, uppercases it, and collapses each run of whitespace into one
                // space. For example, "  hot   dog " becomes "HOT DOG".
                var cleanSearchTerm = Regex.Replace(value.Trim().ToUpper(), @"\s+", " ");
                SearchTerms = cleanSearchTerm.Split(' ').ToList();
                SearchTerms = new List<string>();
                // SearchTerms ends up holding exactly one entry: the whole cleaned phrase.
                SearchTerms.Add(cleanSearchTerm);
            }
        }

        /// <summary>
        /// Sort reads these terms. Element 0 is used for section searches, so the list must not be
        /// empty when SectionSearch is true.
        /// </summary>
        public List<string> SearchTerms = new List<string>();

        public MenuViewViewModel()
        {
			// Makes SearchTerms equal [""]. Any string contains the empty string, so a Sort run
			// before any other search term is set matches every item.
			SearchTerm = "";

            DummyItems = new ObservableCollection<MenuItem>();

            for (int i = 0; i < 10; i++)
            {
                DummyItems.Add(new MenuItem()
                {
                    Name = "",
                    Description = "",
                    SectionName = "",
                    ImageUrl = "basket",
					IsAvailable = true
				});
            }

            // FeaturedItems points to the same collection object as DummyItems, not a copy.
            FeaturedItems = DummyItems;

            var sortedDummyItemGroups = from itemGroup in DummyItems
                                        orderby itemGroup.Ordering, itemGroup.Name, itemGroup.SectionName, itemGroup.SectionName.ToString()
                                        group itemGroup by itemGroup.SectionName
                                        into itemGroup
                                        select new Grouping<string, MenuItem>(itemGroup.Key, itemGroup);

            DummyItemGroups = new ObservableCollection<Grouping<string, MenuItem>>(sortedDummyItemGroups);

        }

    

        /// <summary>
        /// Passing null loads the items of the last selected business's active menu. Any exception
        /// leaves all three collections empty, so they are never null after Init.
        /// </summary>
        public void Init(ObservableCollection<MenuItem> items)
        {
            try
            {

                if (items != null)
                {
                    Items = items;
                    // Keeps only the items whose isEBT flag is set, for the FilterEbt mode of
                    // Sort.
                    EbtItems = new ObservableCollection<MenuItem>(Items.Where(i => i.isEBT).ToList());
                }
                else
                {
                    // Turns null text fields into empty strings. Sort calls ToUpper on Name,
                    // SectionName, Description, Brand and SearchTerms, and a null field would
                    // throw there.
                    foreach (var item in Helper.LastSelectedBusiness.ActiveMenu.Items)
                    {
                        if (string.IsNullOrEmpty(item.Name))
                        {
                            item.Name = "";
                        }

                        if (string.IsNullOrEmpty(item.SectionName))
                        {
                            item.SectionName = "";
                        }

                        if (string.IsNullOrEmpty(item.Description))
                        {
                            item.Description = "";
                        }

                        if (string.IsNullOrEmpty(item.Brand))
                        {
                            item.Brand = "";
                        }


                        if (string.IsNullOrEmpty(item.SearchTerms))
                        {
                            item.SearchTerms = "";
                        }

                        // Gives each item at least one pricing, because Sort reads
                        // ItemPricings[0].FormattedPrice. The filler pricing uses a price of -1
                        // and an empty description.
                        if (item.ItemPricings == null)
                        {
                            item.ItemPricings = new List<MenuItem.ItemPricing> {
                                new MenuItem.ItemPricing()
                                {
                                    Description = "",
                                    Price = -1
                                }
                            };
                        }
                        else if (item.ItemPricings.Count() == 0)
                        {
                            item.ItemPricings.Add(new MenuItem.ItemPricing()
                            {
                                Description = "",
                                Price = -1
                            });
                        }
                    }

                    // Items here is the menu's own collection, so the fixes above are applied to
                    // the shared menu data itself.
                    Items = Helper.LastSelectedBusiness.ActiveMenu.Items;
                    EbtItems = new ObservableCollection<MenuItem>(Items.Where(i => i.isEBT).ToList());
                }


                // Lists each distinct section name once, in ascending order. For example, sections
                // "Snacks", "Drinks", "Snacks" give ["Drinks", "Snacks"].
                Sections = new ObservableCollection<string>(
                    Items.GroupBy(s => s.SectionName)
                    .OrderBy(g => g.Key)
                    .Select(g => g.Key)
                    .ToList());
			}
            catch (Exception)
            {
                Items = new ObservableCollection<MenuItem>();
                EbtItems = new ObservableCollection<MenuItem>();
                Sections = new ObservableCollection<string>();
            }
        }

        /// <summary>
        /// Reads SearchTerms, SectionSearch and FilterEbt, and writes only ItemsGrouped. Inside a
        /// section, items are ordered by Ordering, then Name, then SectionName, and the groups are
        /// then sorted by key.
        /// </summary>
        public void Sort()
        {

            // The queries in this block match the ones after it. The flag only decides which copy
            // of them runs.
            if (!Helper.showGroupedMenuItems)
            {
                if (SectionSearch)
                {
                    // Matches a whole section name. With SearchTerms[0] = "DRINKS", a section
                    // named "Drinks" matches but "Soft Drinks" does not.
                    var filteredMenu = from item in (FilterEbt ? EbtItems : Items)
                                       where item.SectionName.ToUpper() == SearchTerms[0].ToUpper()
                                       orderby item.Ordering, item.Name, item.SectionName, item.SectionName.ToString()
                                       group item by item.SectionName into itemGroup
                                       select new Grouping<string, MenuItem>(itemGroup.Key, itemGroup);

                    ItemsGrouped = new ObservableCollection<Grouping<string, MenuItem>>(filteredMenu.OrderBy(g => g.Key));

                    return;
                }

                // An item matches if any term is a substring of any single field, including the
                // first price's formatted text. It also matches if the term spans two or three
                // fields joined by spaces. For example, "ACME COLA" matches Brand "Acme" with Name
                // "Cola" through the Brand + " " + Name form.
                var filteredMenu2 = from item in (FilterEbt ? EbtItems : Items)
                                    where
                                    (
                                        SearchTerms.Any(item.Name.ToUpper().Contains) ||
                                        SearchTerms.Any(item.SectionName.ToUpper().Contains) ||
                                        SearchTerms.Any(item.Description.ToUpper().Contains) ||
                                        SearchTerms.Any(item.Brand.ToUpper().Contains) ||
                                        SearchTerms.Any(item.SearchTerms.ToUpper().Contains) ||
                                        SearchTerms.Any(item.ItemPricings[0].FormattedPrice.ToUpper().Contains) ||
                                        SearchTerms.Any((item.Brand.ToUpper() + " " + item.Name.ToUpper() + " " + item.Description.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Brand.ToUpper() + " " + item.Name.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Name.ToUpper() + " " + item.Brand.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Brand.ToUpper() + " " + item.Description.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Description.ToUpper() + " " + item.Brand.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Name.ToUpper() + " " + item.Description.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Description.ToUpper() + " " + item.Name.ToUpper()).Contains)
                                    )
                                    orderby item.Ordering, item.Name, item.SectionName, item.SectionName.ToString()
                                    group item by item.SectionName into itemGroup
                                    select new Grouping<string, MenuItem>(itemGroup.Key, itemGroup);

                // The result can be empty if nothing matches. It then holds zero groups.
                ItemsGrouped = new ObservableCollection<Grouping<string, MenuItem>>(filteredMenu2.OrderBy(g => g.Key));

                return;

            }


            // Search Based on Featured Category
            if (SectionSearch)
            {
                // Same exact section-name match as the non-grouped branch, using SearchTerms[0].
                var items = from item in (FilterEbt ? EbtItems : Items)
                             where item.SectionName.ToUpper() == SearchTerms[0].ToUpper()
                             orderby item.Ordering, item.Name, item.SectionName, item.SectionName.ToString()
                             group item by item.SectionName into itemGroup
                             select new Grouping<string, MenuItem>(itemGroup.Key, itemGroup);

                ItemsGrouped = new ObservableCollection<Grouping<string, MenuItem>>(items.OrderBy(g => g.Key));

                return;
            }

            // Same substring and field-combination match as the non-grouped branch.
            var filteredItemGroups = from item in (FilterEbt ? EbtItems : Items)
                                     where
                                     (
                                        SearchTerms.Any(item.Name.ToUpper().Contains) ||
                                        SearchTerms.Any(item.SectionName.ToUpper().Contains) ||
                                        SearchTerms.Any(item.Description.ToUpper().Contains) ||
                                        SearchTerms.Any(item.Brand.ToUpper().Contains) ||
                                        SearchTerms.Any(item.SearchTerms.ToUpper().Contains) ||
                                        SearchTerms.Any(item.ItemPricings[0].FormattedPrice.ToUpper().Contains) ||
                                        SearchTerms.Any((item.Brand.ToUpper() + " " + item.Name.ToUpper() + " " + item.Description.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Brand.ToUpper() + " " + item.Name.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Name.ToUpper() + " " + item.Brand.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Brand.ToUpper() + " " + item.Description.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Description.ToUpper() + " " + item.Brand.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Name.ToUpper() + " " + item.Description.ToUpper()).Contains) ||
                                        SearchTerms.Any((item.Description.ToUpper() + " " + item.Name.ToUpper()).Contains)
                                     )
                                     orderby item.Ordering, item.Name, item.SectionName, item.SectionName.ToString()
                                     group item by item.SectionName into itemGroup
                                     select new Grouping<string, MenuItem>(itemGroup.Key, itemGroup);

            ItemsGrouped = new ObservableCollection<Grouping<string, MenuItem>>(filteredItemGroups.OrderBy(g => g.Key));

        }

        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Uses CallerMemberName, so a call from inside a property setter reports that property's
        /// name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion


        /// <summary>
        /// An ObservableCollection that also carries a group key, such as a section name. The view
        /// uses it as one section of ItemsGrouped or DummyItemGroups.
        /// </summary>
        public class Grouping<K, T> : ObservableCollection<T>
        {
            public K Key { get; private set; }

            public Grouping(K key, IEnumerable<T> items)
            {
                Key = key;
                // Adds through the protected Items list of Collection<T>, so filling the group
                // here raises no CollectionChanged events.
                foreach (var item in items)
                    this.Items.Add(item);
            }
        }
    }
}
