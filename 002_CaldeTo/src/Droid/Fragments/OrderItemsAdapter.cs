/*
 * Supplies a RecyclerView with the items of an order. Each position fills an OrderItemsViewHolder
 * with the brand, the name with the description, the price, the amount and the image. The holder
 * also gets a fresh CartItemOptionAdapter shown as a vertical list. That inner list receives the
 * special instruction, then the sides, then the add-ons, each as a tuple of text, price and image
 * URL.
 */
using System;
using CaldeTo.Core.Client.Models;
using System.Collections.ObjectModel;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using FFImageLoading;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Fragments;

namespace CaldeTo.Droid.Fragments
{
    public class OrderItemsAdapter : global::AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        SyvatorActivity _context;
        public ObservableCollection<OrderItem> Items;

        public OrderItemsAdapter(SyvatorActivity context, ObservableCollection<OrderItem> items)
        {
            _context = context;
            this.Items = items;
        }

        public override global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflated against the parent so its layout parameters apply, but not attached,
            // because RecyclerView attaches item views itself.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.order_item_list_item, parent, false);
            OrderItemsViewHolder holder = new OrderItemsViewHolder(itemView);
            return holder;
        }

        public override void OnBindViewHolder(global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            // A holder of any other type is left as it is.
            OrderItemsViewHolder ope = holder as OrderItemsViewHolder;
            if (ope == null)
            {
                return;
            }

            OrderItem item = Items[position];
            // A new options adapter and layout manager are created on every bind, so options from
            // an item bound earlier never stay in a reused holder.
            ope.optionsAdapter = new CartItemOptionAdapter(_context, new ObservableCollection<(string, decimal, string)>());
            LinearLayoutManager linearLayoutManager = new LinearLayoutManager(_context, LinearLayoutManager.Vertical, false);

            ope.optionsLayout.SetLayoutManager(linearLayoutManager);
            ope.optionsLayout.SetAdapter(ope.optionsAdapter);

            ope.nameLbl.Text = item.Brand;
            // Combines name and description with a space; an empty description leaves a trailing
            // space.
            ope.descriptionLbl.Text = $"{item.Name} {item.Description}";
            ope.priceLbl.Text = item.Price.ToString("C");
            ope.amountLbl.Text = item.Amount.ToString("0.#####");

            if (item.HasRandomWeight)
            {
                // Random-weight items show the amount followed by the weight descriptor, for
                // example "2.5" plus the descriptor.
                ope.amountLbl.Text = $"{ope.amountLbl.Text} {item.WeightDescriptor}";
            }

            ImageService.Instance.LoadUrl(item.ItemImage).LoadingPlaceholder("basket").Into(ope.imageView);
            ope.imageView.DataLocationUri = item.ItemImage;

            if (!String.IsNullOrEmpty(item.SpecialInstruction))
            {
                // Options are added after the adapter is attached. Instructions get a zero price
                // and an empty image, sides get a zero price, and only add-ons carry their own
                // price.
                ope.optionsAdapter.Options.Add((item.SpecialInstruction, 0, ""));
            }

            if (item.Sides != null && item.Sides.Count > 0)
            {
                foreach (var side in item.Sides)
                {
                    ope.optionsAdapter.Options.Add((side.Name, 0, side.ItemImage));
                }
            }

            if (item.AddOns != null && item.AddOns.Count > 0)
            {
                foreach (var addOn in item.AddOns)
                {
                    ope.optionsAdapter.Options.Add((addOn.Name, addOn.Price, addOn.ItemImage));
                }
            }
        }

        public override int ItemCount
        {
            // Reads the public Items collection on each call, so the count follows whatever
            // collection is currently assigned.
            get { return Items.Count; }
        }
    }
}
