/*
 * Binds service time slots to RecyclerView rows and passes a tapped slot to
 * ServiceTimeActivityV2.SelectTime. Each entry in Hours pairs a ServiceHour with a flag that marks
 * the selected slot. The caller fills and changes that collection. OnBindViewHolder redraws a row
 * from the entry at its position: time text, cost and discount labels, strikethrough for
 * unavailable slots and a highlight for the selected one. HourViewHolderV2 keeps the row's views
 * and its current click handler, so a recycled row can drop its old handler before a new one is
 * attached.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;

namespace CaldeTo.Droid.Activities.User
{
    public class HoursAdapterV2 : RecyclerView.Adapter
    {
        /// <summary>
        /// Item1 is the slot and Item2 is true for the selected slot. The adapter sends no change
        /// notifications of its own when this collection changes.
        /// </summary>
        public ObservableCollection<Tuple<ServiceHour, bool>> Hours;
        ServiceTimeActivityV2 _context;

        public HoursAdapterV2(ServiceTimeActivityV2 context)
        {
            Hours = new ObservableCollection<Tuple<ServiceHour, bool>>();
            _context = context;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.hour_item_v2, parent, false);
            HourViewHolderV2 viewHolder = new HourViewHolderV2(itemView);
            return viewHolder;
        }

        public override int ItemCount
        {
            get
            {
                // A null collection shows as an empty list instead of throwing.
                if (Hours != null)
                {
                    return Hours.Count;
                }
                return 0;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var vh = holder as HourViewHolderV2;
                var hour = Hours[position];
                if (vh == null)
                {
                    return;
                }

                vh.hour = hour;
                CultureInfo culture = new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString());

                // Recovery and Pickup orders show a range, such as 10:00 AM-10:30 AM. Every other
                // order type shows only the end time, such as 10:30 AM.
                if (Helper.finalOrder.Type == OrderType.Recovery || Helper.finalOrder.Type == OrderType.Pickup)
                {
                    vh.hourLabel.Text = vh.hour.Item1.Time.ToAstTime().ToString("hh:mm tt") + "-" + vh.hour.Item1.EndTime.ToAstTime().ToString("hh:mm tt");
                }
                else
                {
                    vh.hourLabel.Text = vh.hour.Item1.EndTime.ToAstTime().ToString("hh:mm tt");
                }

                if (vh.hour.Item1.ActualCost > 0)
                {
                    vh.costLabel.Text = vh.hour.Item1.ActualCost.ToString("C", culture);
                    vh.costLabel.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.costLabel.Text = "";
                    vh.costLabel.Visibility = ViewStates.Gone;
                }

                // Only a negative AdditionalCost is shown, as a discount with its sign flipped.
                // For example, -1.50 becomes 1.50, formatted as currency in the profile's culture
                // and put into discount_format. Zero or a positive value hides the label.
                if (vh.hour.Item1.AdditionalCost < 0)
                {
                    vh.additionalCostLabel.Text = string.Format(_context.Resources.GetString(Resource.String.discount_format), (vh.hour.Item1.AdditionalCost * -1).ToString("C", culture));
                    vh.additionalCostLabel.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.additionalCostLabel.Text = "";
                    vh.additionalCostLabel.Visibility = ViewStates.Gone;
                }

                // Rows are recycled, so the handler from an earlier bind must be removed first.
                // Otherwise one tap would call SelectTime once for each hour the row has shown.
                // The handler reads vh.hour at tap time, so it uses the last bound hour. It is
                // attached whether or not the slot is available.
                if (vh.clickHandler != null)
                    vh.view.Click -= vh.clickHandler;
                vh.clickHandler = (sender, e) =>
                {
                    _context.SelectTime(vh.hour.Item1);
                };
                vh.view.Click += vh.clickHandler;

                // Assigning PaintFlags replaces all flags, so the AntiAlias branch also clears a
                // strikethrough left on a recycled row.
                if (vh.hour.Item1.IsAvailable)
                {
                    vh.hourLabel.PaintFlags = PaintFlags.AntiAlias;
                    vh.costLabel.PaintFlags = PaintFlags.AntiAlias;
                    vh.additionalCostLabel.PaintFlags = PaintFlags.AntiAlias;
                }
                else
                {
                    vh.hourLabel.PaintFlags = PaintFlags.StrikeThruText;
                    vh.costLabel.PaintFlags = PaintFlags.StrikeThruText;
                    vh.additionalCostLabel.PaintFlags = PaintFlags.StrikeThruText;
                }

                // The else branch resets background and colours because a recycled row may still
                // carry the selected style.
                if (vh.hour.Item2)
                {
                    vh.view.Background = _context.Resources.GetDrawable(Resource.Drawable.selected_hour_background);
                    vh.hourLabel.SetTextColor(Color.White);
                    vh.costLabel.SetTextColor(Color.White);
                    vh.additionalCostLabel.SetTextColor(Color.White);
                }
                else
                {
                    vh.view.Background = null;
                    vh.hourLabel.SetTextColor(_context.Resources.GetColor(Resource.Color.primaryText));
                    vh.costLabel.SetTextColor(_context.Resources.GetColor(Resource.Color.primaryText));
                    vh.additionalCostLabel.SetTextColor(_context.Resources.GetColor(Resource.Color.primaryText));
                }
            }
            catch (Exception)
            {
            }
        }

        public class HourViewHolderV2 : RecyclerView.ViewHolder
        {
            public TextView hourLabel;
            public TextView costLabel;
            public TextView additionalCostLabel;
            public RelativeLayout layout;
            public Tuple<ServiceHour, bool> hour;
            public View view;
            public EventHandler clickHandler;
            public int costLabelHeight;
            public int additionalCostLabelHeight;

            public HourViewHolderV2(View view) : base(view)
            {
                if (view != null)
                {
                    this.view = view;
                    hourLabel = view.FindViewById<TextView>(Resource.Id.hourLabel);
                    costLabel = view.FindViewById<TextView>(Resource.Id.costLabel);
                    additionalCostLabel = view.FindViewById<TextView>(Resource.Id.additionalCostLabel);
                    layout = view.FindViewById<RelativeLayout>(Resource.Id.hourLayout);
                    costLabelHeight = costLabel.Height;
                    additionalCostLabelHeight = additionalCostLabel.Height;
                }
            }
        }
    }
}
