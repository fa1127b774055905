/*
 * Shows a deli menu as a two-level RecyclerView. DeliAdapter binds each view-model entry in one of
 * two ways: as a single wide menu item with name, price and image, or as a section heading whose
 * nested RecyclerView gets a DeliSectionAdapter over that section's items. Both adapters attach a
 * tap handler on each bind. For an unavailable item the handler shows a toast. Otherwise it logs a
 * click interaction in the background, puts the item into the static Helper.LastSelectedMenuItem
 * and opens DeliMenuItemActivity, unless an app update is required. Binding errors are reported to
 * App Center Crashes instead of being thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using CaldeTo.Core;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Work;
using Microsoft.AppCenter.Crashes;
using AndroidX.RecyclerView.Widget;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Holds the views of one top-level row from DeliFoodView_Item, which shows either a wide item
    /// (name, price, image) or a section (name plus the nested ItemList).
    /// </summary>
    public class DeliSectionViewHolder : RecyclerView.ViewHolder
    {
        public MenuItem WideItem { get; set; }

        /// <summary>
        /// Keeps the handler currently attached to ItemContainer, so the next bind of this recycled
        /// holder can unsubscribe exactly that delegate.
        /// </summary>
        public EventHandler ContainerClick { get; set; }

        public DeliMenuViewViewModel.Grouping<string, MenuItem> Section { get; set; }

        public TextView ItemName { get; set; }

        public TextView ItemPrice { get; set; }

        public CustomImageViewAsync ItemImage { get; set; }

        public RelativeLayout ItemContainer { get; set; }

        public RecyclerView ItemList { get; set; }

        /// <summary>
        /// These resource ids must exist in DeliFoodView_Item, the layout that DeliAdapter inflates
        /// for this holder.
        /// </summary>
        public DeliSectionViewHolder(View view)
            : base(view)
        {
            ItemName = view.FindViewById<TextView>(Resource.Id.DeliItemNameText);
            ItemPrice = view.FindViewById<TextView>(Resource.Id.DeliItemPriceText);
            ItemImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.DeliItemImage);
            ItemList = view.FindViewById<RecyclerView>(Resource.Id.DeliItemList);
            ItemContainer = view.FindViewById<RelativeLayout>(Resource.Id.relative_DeliItem);
        }
    }

    /// <summary>
    /// Holds the views of one row inside a section's nested list, inflated from DeliFoodView_Item2
    /// by DeliSectionAdapter.
    /// </summary>
    public class DeliItemViewHolder : RecyclerView.ViewHolder
    {
        public MenuItem Item { get; set; }

        /// <summary>
        /// Same role as in DeliSectionViewHolder: it remembers the attached click delegate so a
        /// rebind can remove it.
        /// </summary>
        public EventHandler ContainerClick { get; set; }

        public RelativeLayout ItemContainer { get; set; }

        public TextView ItemName { get; set; }

        public TextView ItemDescription { get; set; }

        public TextView ItemPrice { get; set; }

        public CustomImageViewAsync ItemImage { get; set; }

        public DeliItemViewHolder(View view)
            : base(view)
        {
            ItemContainer = view.FindViewById<RelativeLayout>(Resource.Id.relative_deliItem);
            ItemName = view.FindViewById<TextView>(Resource.Id.DeliFoodItemNameText);
            ItemDescription = view.FindViewById<TextView>(Resource.Id.DeliFoodItemDescriptionText);
            ItemPrice = view.FindViewById<TextView>(Resource.Id.DeliFoodItemPriceText);
            ItemImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.DeliFoodItemImage);
        }
    }

    /// <summary>
    /// Adapter for the nested list of one section; each adapter position indexes directly into
    /// Section.
    /// </summary>
    public class DeliSectionAdapter : RecyclerView.Adapter
    {
        public DeliMenuViewViewModel.Grouping<string, MenuItem> Section;
        private Typeface _font;
        private bool _versionIsBehind;
        private SyvatorActivity _context;

        public DeliSectionAdapter(DeliMenuViewViewModel.Grouping<string, MenuItem> section, Typeface font,
            bool versionIsBehind, SyvatorActivity context)
        {
            Section = section;
            _font = font;
            _versionIsBehind = versionIsBehind;
            _context = context;
        }

        /// <summary>
        /// There is only one row type, so viewType is ignored and every row uses
        /// DeliFoodView_Item2.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.DeliFoodView_Item2, parent, false);

            DeliItemViewHolder vh = new DeliItemViewHolder(itemView);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                DeliItemViewHolder vh = holder as DeliItemViewHolder;
                // Holders are recycled, so without this removal handlers would pile up and one tap
                // would run the handlers of earlier items too.
                if (vh.ContainerClick != null)
                    vh.ItemContainer.Click -= vh.ContainerClick;
                vh.ContainerClick = null;
                // Position runs from 0 to Section.Count - 1 because ItemCount returns
                // Section.Count.
                MenuItem tempItem = Section[position];
                // Trim drops the separator when Brand is empty or null, since C# concatenates null
                // as empty: Brand null and Name "Bagel" give " Bagel", which becomes "Bagel".
                vh.ItemName.Text = (tempItem.Brand + " " + tempItem.Name).Trim();
                vh.ItemDescription.Text = tempItem.Description;
                // Uses the first pricing, formatted as currency in the current culture. An empty
                // ItemPricings list throws here, and the catch below then leaves the row partly
                // bound with no click handler.
                vh.ItemPrice.Text = tempItem.ItemPricings[0].Price.ToString("C");
                vh.ItemImage.DataLocationUri = tempItem.ImageUrl;
                // Downsamples to one third of the screen width and shows the compiled "basket"
                // resource while loading.
                ImageService.Instance.LoadUrl(tempItem.ImageUrl).DownSample(MainApplication.ScreenWidth / 3)
                    .LoadingPlaceholder("basket", ImageSource.CompiledResource).Into(vh.ItemImage); // we have to do this with ImageViews when we need the TaskParameter downsample to work

                // A fresh flag is captured by this bind's closure. It debounces taps so that rapid
                // repeats open the item only once.
                bool Clicked = false;
                vh.ContainerClick = (sender, e) =>
                {
                    // Unavailable items show the toast on every tap and never set the debounce
                    // flag.
                    if (!tempItem.IsAvailable)
                    {
                        _context.Toast(Resource.String.menuItemNotAvailable, ToastType.Error);
                    }
                    else
                    {
                        if (Clicked == true)
                            return;

                        Clicked = true;
                        // Log the interaction
                        MenuItemInteraction interaction = new MenuItemInteraction()
                        {
                            MenuItemId = tempItem.Id,
                            Type = InteractionType.Click
                        };

                        // The click is logged fire-and-forget on the thread pool, so navigation
                        // does not wait for it. Logging is skipped without a network, and any
                        // failure is swallowed.
                        Task.Run(async () =>
                        {
                            try
                            {
                                if (Helpers.General.IsNetworkPresent())
                                {
                                    await Helper._fenvolixService.SendAsync(
                                        new CreateMenuItemInteractionRequest(interaction));
                                }
                            }
                            catch (Exception)
                            {
                            } // don't matter
                        });

                        // Navigation goes ahead when no update is required, or always when
                        // debugging is allowed. Otherwise the user only gets a toast.
                        if (!Helper.UpdateRequired || Constants.AllowDebugging)
                        {
                            // The intent carries no extras; the chosen item is handed over through
                            // this shared static field, so it must be set before StartActivity.
                            Helper.LastSelectedMenuItem = tempItem;
                            Intent intent = new Intent(_context, typeof(DeliMenuItemActivity));
                            _context.StartActivity(intent);
                        }
                        else
                        {
                            _context.Toast(Resource.String.relaunchToLogInteraction, ToastType.Error);
                        }

                        // Clears the flag after 1000 ms on a pool thread. For example, a tap at
                        // t=0 opens the item, and further taps until about t=1 s are ignored.
                        Task.Run(() =>
                        {
                            Thread.Sleep(1000);
                            Clicked = false;
                        });
                    }
                };
                // Attached only after being stored in ContainerClick, so the next bind can detach
                // it.
                vh.ItemContainer.Click += vh.ContainerClick;

            }
            catch (Exception ex)
            {
                // Any binding exception is reported and swallowed, and the row keeps whatever was
                // set before the failure.
                Crashes.TrackError(ex);
            }
        }

        public override int ItemCount
        {
            get { return Section.Count; }
        }

    }

    /// <summary>
    /// Top-level adapter; each position is either a wide item or a section that contains its own
    /// nested adapter.
    /// </summary>
    public class DeliAdapter : RecyclerView.Adapter
    {
        private DeliMenuViewViewModel Model;
        private Typeface _font;
        private bool _versionIsBehind;
        private SyvatorActivity _context;

        public DeliAdapter(DeliMenuViewViewModel model, Typeface font, bool versionIsBehind, SyvatorActivity context)
        {
            Model = model;
            _font = font;
            _versionIsBehind = versionIsBehind;
            _context = context;
        }

        /// <summary>
        /// Every top-level row uses DeliFoodView_Item. The wide and section variants differ only in
        /// which views are visible.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.DeliFoodView_Item, parent, false);

            DeliSectionViewHolder vh = new DeliSectionViewHolder(itemView);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                DeliSectionViewHolder vh = holder as DeliSectionViewHolder;
                if (vh.ContainerClick != null)
                    vh.ItemContainer.Click -= vh.ContainerClick;
                vh.ContainerClick = null;
                // ObservalbeItems must have at least Model.Count entries, because ItemCount
                // reports Model.Count.
                DeliMenuViewViewModel.Item tempItem = Model.ObservalbeItems[position];
                // A non-null WideMenuItem selects the single-item display; otherwise the entry is
                // treated as a section.
                if (tempItem.WideMenuItem != null)
                {
                    // Both branches set both visibilities, because a recycled holder may last have
                    // shown the other variant.
                    vh.ItemImage.Visibility = ViewStates.Visible;
                    vh.ItemList.Visibility = ViewStates.Gone;
                    // Wide rows show CompleteName, while section rows build their text from Brand
                    // and Name.
                    vh.ItemName.Text = tempItem.WideMenuItem.CompleteName;
                    vh.ItemPrice.Text = tempItem.WideMenuItem.ItemPricings[0].Price.ToString("C");
                    vh.ItemImage.DataLocationUri = tempItem.WideMenuItem.ImageUrl;
                    ImageService.Instance.LoadUrl(tempItem.WideMenuItem.ImageUrl).DownSample(MainApplication.ScreenWidth / 3)
                        .LoadingPlaceholder("basket", ImageSource.CompiledResource).Into(vh.ItemImage); // we have to do this with ImageViews when we need the TaskParameter downsample to work


                    bool Clicked = false;
                    // Same tap flow as DeliSectionAdapter: availability toast, a one-second
                    // debounce, background logging and the update-required check.
                    vh.ContainerClick = (sender, e) =>
                    {
                        if (!tempItem.WideMenuItem.IsAvailable)
                        {
                            _context.Toast(Resource.String.menuItemNotAvailable, ToastType.Error);
                        }
                        else
                        {
                            if (Clicked == true)
                                return;

                            Clicked = true;
                            // Log the interaction
                            MenuItemInteraction interaction = new MenuItemInteraction()
                            {
                                MenuItemId = tempItem.WideMenuItem.Id,
                                Type = InteractionType.Click
                            };

                            Task.Run(async () =>
                            {
                                try
                                {
                                    if (Helpers.General.IsNetworkPresent())
                                    {
                                        await Helper._fenvolixService.SendAsync(
                                            new CreateMenuItemInteractionRequest(interaction));
                                    }
                                }
                                catch (Exception)
                                {
                                } // don't matter
                            });

                            if (!Helper.UpdateRequired || Constants.AllowDebugging)
                            {
                                Helper.LastSelectedMenuItem = tempItem.WideMenuItem;
                                Intent intent = new Intent(_context, typeof(DeliMenuItemActivity));
                                _context.StartActivity(intent);
                            }
                            else
                            {
                                _context.Toast(Resource.String.relaunchToLogInteraction, ToastType.Error);
                            }

                            Task.Run(() =>
                            {
                                Thread.Sleep(1000);
                                Clicked = false;
                            });
                        }
                    };
                    vh.ItemContainer.Click += vh.ContainerClick;
                }
                else
                {
                    // Section rows get no click handler, because ContainerClick stays null after
                    // the reset above, so tapping the heading does nothing.
                    vh.ItemImage.Visibility = ViewStates.Gone;
                    vh.ItemList.Visibility = ViewStates.Visible;
                    vh.ItemName.Text = tempItem.Section.Key;
                    // Cleared so that a price left from a previously bound wide row does not
                    // remain.
                    vh.ItemPrice.Text = "";
                    // A new nested adapter and a vertical, non-reversed layout manager are built
                    // on every bind. This replaces any list that a recycled holder showed for
                    // another section.
                    DeliSectionAdapter adapter = new DeliSectionAdapter(tempItem.Section, _font, _versionIsBehind, _context);
                    LinearLayoutManager layoutManager =
                        new LinearLayoutManager(_context, LinearLayoutManager.Vertical, false);
                    vh.ItemList.SetLayoutManager(layoutManager);
                    vh.ItemList.SetAdapter(adapter);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public override int ItemCount
        {
            get { return Model.Count; }
        }

    }
}
