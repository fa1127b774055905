/*
 * Binds a list of add-on options into recycled RecyclerView rows, using the same toggle as the
 * single-option fragment. OnCreateViewHolder inflates a row and caches its child views in an
 * AddOnHolder. OnBindViewHolder fills the labels and image and recomputes the selection from
 * Helper.OrderItem.AddOns. It attaches a click handler only the first time a holder is bound. That
 * handler reads the holder's current option and flag, so a recycled row always acts on whatever it
 * shows now.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using static CaldeTo.Core.Client.Models.MenuItem;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Extensions;

namespace CaldeTo.Droid.Fragments
{
    public class AddOnsAdapter : RecyclerView.Adapter
    {

        /// <summary>
        /// Caches the row's child views and carries the option and selection state that the click
        /// handler reads.
        /// </summary>
        public class AddOnHolder : RecyclerView.ViewHolder
        {
            /// <summary>
            /// Selection lives on the holder and is set again from the current add-ons on every
            /// bind.
            /// </summary>
            public bool selected = false;
            /// <summary>
            /// This is replaced on every bind, and the single click handler reads it at tap time.
            /// </summary>
            public Option option;
            /// <summary>
            /// This stops a rebind from adding a second handler; without it, one tap on a reused
            /// row would toggle the add-on once per bind.
            /// </summary>
            public bool clickAttached = false;
            public View view;
            public TextView nameLbl;
            public TextView descriptionLbl;
            public TextView priceLbl;
            public CustomImageViewAsync imageView;
            public CustomImageView check;

            public AddOnHolder(View view) : base(view)
            {
                // A null view leaves every cached field null.
                if (view != null)
                {
                    this.view = view;
                    this.nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbll);
                    this.descriptionLbl = view.FindViewById<TextView>(Resource.Id.descriptionLbl);
                    this.priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);
                    this.imageView = view.FindViewById<CustomImageViewAsync>(Resource.Id.imageView);
                    this.check = view.FindViewById<CustomImageView>(Resource.Id.check);
                    
                }
            }
        }

        private readonly ProcessExtrasActivity context;
        private readonly List<Option> items;

        public AddOnsAdapter(ProcessExtrasActivity context, List<Option> items)
        {
            this.context = context;
            this.items = items;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflating with the parent but attachToRoot false gives the row the parent's layout
            // params and leaves attaching to the RecyclerView.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_add_on_items, parent, false);
            AddOnHolder vh = new AddOnHolder(itemView);
            return vh;
        }

        public override int ItemCount
        {
            get
            {
                // A null list counts as zero rows.
                return items?.Count ?? 0;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Any exception during binding is caught and ignored, so the row keeps whatever it
            // showed before.
            try
            {
                AddOnHolder vh = holder as AddOnHolder;
                Option option = this.items[position];

                // Returning here leaves the holder's labels and handler unchanged.
                if (vh == null || option == null)
                    return;

                vh.nameLbl.Text = option.Name;
                vh.descriptionLbl.Text = option.Description;
                vh.priceLbl.Text = option.Price.ToString("C");
                if (string.IsNullOrEmpty(option.ImageUrl))
                {
                    vh.imageView.Visibility = ViewStates.Gone;
                }
                else
                {
                    vh.imageView.DataLocationUri = option.ImageUrl;
                    ImageService.Instance.LoadUrl(option.ImageUrl).Into(vh.imageView);
                }

                vh.view.Clickable = true;
                // The handler is attached once per holder and acts on the option bound last.
                vh.option = option;
                // The selection is recomputed from the shared add-ons list each time, so a
                // recycled holder does not carry the previous row's state.
                vh.selected = Helper.OrderItem.AddOns.Any(i => i.ItemId == option.MenuItemId);
                vh.check.Visibility = vh.selected ? ViewStates.Visible : ViewStates.Invisible;
                // A holder that already has a handler only needs the fresh option and flag set
                // above.
                if (vh.clickAttached)
                    return;
                vh.clickAttached = true;
                vh.view.Click += (object sender, System.EventArgs e) =>
                {
                    if (vh.selected)
                    {
                        // The lookup uses vh.option at tap time, not the option captured at the
                        // first bind.
                        OrderItemModel child = Helper.OrderItem.AddOns.Where(i => i.ItemId == vh.option.MenuItemId).FirstOrDefault();
                        if (child != null)
                        {
                            vh.check.Visibility = ViewStates.Invisible;
                            Helper.OrderItem.AddOns.Remove(child);
                        }
                    }
                    else
                    {
                        // The entry mirrors the option's name, id and price with Amount 1, tagged
                        // with the current Helper.counterOrder.
                        Helper.OrderItem.AddOns.Add(new OrderItemModel
                        {
                            Name = vh.option.Name,
                            ItemId = vh.option.MenuItemId,
                            Type = MenuItemType.addon,
                            IsAddOn = true,
                            Price = vh.option.Price,
                            Amount = 1,
                            AssociatedItemId = Helper.counterOrder.ToString()
                        });
                        vh.check.Visibility = ViewStates.Visible;
                    }
                    // This is kept on the holder so the next tap on the same row reverses this
                    // one.
                    vh.selected = !vh.selected;
                };
            }
            catch (System.Exception)
            {
            }
        }

    }
}
