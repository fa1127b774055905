/*
 * Lists the side options of the current side group in a RecyclerView and lets the user tick or
 * untick them. Each bind marks a row as ticked when Helper.OrderItem already holds a side with the
 * option's MenuItemId, and attaches a fresh click handler. A tap either removes that side and
 * lowers Helper.SelectedReqOrSides, or, while the count is below the group's MaxRequired, adds a
 * new side entry and raises the count. All selection state lives in static fields on Helper, not
 * in the adapter.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeTo.Droid.Fragments
{
    public class SidesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Kept so the toast can be shown when the selection limit is reached.
        /// </summary>
        private readonly ProcessExtrasActivity context;
        private readonly List<Core.Client.Models.MenuItem.Option> items;

        public SidesAdapter(ProcessExtrasActivity context, List<Core.Client.Models.MenuItem.Option> items)
        {
            this.context = context;
            this.items = items;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView adds the row itself; the parent is
            // still passed so the row's layout parameters apply.
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.sideItemLayout, parent, false);

            var extrasViewHolder = new SideViewHolder(view);
            return extrasViewHolder;
        }

        public override int ItemCount
        {
            get
            {
                // A null list shows an empty list instead of failing.
                if (items != null)
                    return items.Count;
                else
                    return 0;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var vh = holder as SideViewHolder;
                var option = items[position];

                if (vh == null || option == null)
                    return;

                vh.priceLbl.Visibility = ViewStates.Gone;
                // Comparing with true turns a missing order item or missing sides list into not
                // selected.
                vh.selected = Helper.OrderItem?.Sides?.Any(i => i.ItemId == option.MenuItemId) == true;
                vh.check.Visibility = vh.selected ? ViewStates.Visible : ViewStates.Invisible;
                vh.nameLbl.Text = option.Name;
                vh.descriptionLbl.Text = option.Description;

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

                // The previous handler is replaced each time a row is bound, and the tick state lives on the
                // holder, not on the option.
                if (vh.clickHandler != null)
                    vh.view.Click -= vh.clickHandler;
                vh.clickHandler = (sender, e) =>
                {

                    // Unticking removes only the first side whose ItemId matches the option.
                    if (vh.selected)
                    {
                        var c = Helper.OrderItem.Sides.Where(i => i.ItemId == option.MenuItemId).FirstOrDefault();
                        if (c != null)
                        {
                            vh.check.Visibility = ViewStates.Invisible;
                            Helper.SelectedReqOrSides--;
                            Helper.OrderItem.Sides.Remove(c);
                        }
                    }
                    else
                    {
                        // The limit is read from the side group at index Helper.CurSide: with
                        // MaxRequired 2 and two sides already picked, 2 <= 2 shows the error toast
                        // and adds nothing.
                        if (Helper.LastSelectedMenuItem.Sides[Helper.CurSide].MaxRequired <= Helper.SelectedReqOrSides)
                        {
                            context.Toast(Resource.String.alert_max_selected, ToastType.Error);
                            return;
                        }

                        Helper.SelectedReqOrSides++;
                        // Each side is added as one add-on of type side at the option's price, and
                        // is tied to the current order line through Helper.counterOrder.
                        Helper.OrderItem.Sides.Add(new OrderItemModel
                        {
                            Name = option.Name,
                            ItemId = option.MenuItemId,
                            Type = MenuItemType.side,
                            IsAddOn = true,
                            Price = option.Price,
                            Amount = 1,
                            AssociatedItemId = Helper.counterOrder.ToString()
                        });
                        vh.check.Visibility = ViewStates.Visible;
                    }

                    // Flipped after the tap is handled, so the next tap on this row takes the
                    // other branch.
                    vh.selected = !vh.selected;

                };
                vh.view.Click += vh.clickHandler;
            }
            catch (Exception)
            {
            }
        }

        public class SideViewHolder : RecyclerView.ViewHolder
        {
            #region Declatarion
            public bool selected;
            public EventHandler clickHandler;
            public View view;
            public TextView nameLbl;
            public TextView descriptionLbl;
            public TextView priceLbl;
            public CustomImageViewAsync imageView;
            public CustomImageView check;
            #endregion
            /// <summary>
            /// Child views are looked up once per holder; a null view leaves every field null.
            /// </summary>
            public SideViewHolder(View view) : base(view)
            {
                if (view != null)
                {
                    this.view = view;

                    nameLbl = view.FindViewById<TextView>(Resource.Id.name);
                    descriptionLbl = view.FindViewById<TextView>(Resource.Id.description);
                    priceLbl = view.FindViewById<TextView>(Resource.Id.price);
                    imageView = view.FindViewById<CustomImageViewAsync>(Resource.Id.imageExtra);
                    check = view.FindViewById<CustomImageView>(Resource.Id.check);
                }
            }
        }
    }
}
