using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Fragments;
using CaldeTo.Droid.Helpers;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Picks items of a list: takes "TitleResource" and "Model" (ItemPickerActivityModel as
    /// JSON) and returns "vals". Each order item is shown as an OrderItemFragment line, each text
    /// line as the text of its check box. "vals" is JSON of a map from each entry (an order item
    /// as its JSON, or the text line) to whether it was picked; nothing picked returns Canceled.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ItemPickerActivity : SyvatorActivity
    {
        ItemPickerActivityModel _model;
        readonly List<CheckBox> _checks = new List<CheckBox>();

        public ItemPickerActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            BarTitleResource = Intent.GetIntExtra("TitleResource", -1);
            base.OnCreate(savedInstanceState);
            var view = LayoutInflater.Inflate(Resource.Layout.activity_item_picker, null, false);
            ContentView.AddView(view);

            _model = JsonConvert.DeserializeObject<ItemPickerActivityModel>(Intent.GetStringExtra("Model") ?? "") ?? new ItemPickerActivityModel();
            var itemsLayout = view.FindViewById<LinearLayout>(Resource.Id.pickerItems);
            var count = _model.OrderItems?.Count ?? _model.Strings?.Count ?? 0;
            var transaction = SupportFragmentManager.BeginTransaction();
            // Each row's fragment container takes its id from the app's running view-id counter,
            // as the order lines do, so every fragment finds its own row.
            General.IdOffset = Math.Max(General.IdOffset, 1);
            for (var i = 0; i < count; i++)
            {
                var row = LayoutInflater.Inflate(Resource.Layout.item_picker_row, itemsLayout, false);
                itemsLayout.AddView(row);
                _checks.Add(row.FindViewById<CheckBox>(Resource.Id.pickerCheck));
                var line = row.FindViewById<FrameLayout>(Resource.Id.pickerLine);
                if (_model.OrderItems != null)
                {
                    line.Id = General.IdOffset++;
                    transaction.Add(line.Id, new OrderItemFragment(ToLine(_model.OrderItems[i]), this));
                }
                else
                {
                    _checks[i].Text = _model.Strings[i];
                    line.Visibility = ViewStates.Gone;
                }
            }

            transaction.Commit();

            view.FindViewById<Button>(Resource.Id.pickerDone).Click += (sender, e) => Done();
        }

        /// <summary>
        /// The order item as the line the fragment shows.
        /// </summary>
        static OrderItemModel ToLine(OrderItem item)
        {
            return new OrderItemModel
            {
                Name = item.CompleteName.Trim(),
                Description = item.Description,
                Price = item.Price,
                Amount = item.Amount,
                HasRandomWeight = item.HasRandomWeight,
                WeightType = Enum.TryParse(item.WeightDescriptor, true, out RandomWeightType weight) ? weight : RandomWeightType.LB,
                ItemImage = item.ItemImage
            };
        }

        void Done()
        {
            var vals = new Dictionary<string, bool>();
            var picked = false;
            for (var i = 0; i < _checks.Count; i++)
            {
                var key = _model.OrderItems != null ? JsonConvert.SerializeObject(_model.OrderItems[i]) : _model.Strings[i];
                vals[key] = _checks[i].Checked;
                picked |= _checks[i].Checked;
            }

            if (picked)
            {
                var data = new Intent();
                data.PutExtra("vals", JsonConvert.SerializeObject(vals));
                SetResult(Result.Ok, data);
            }
            else
            {
                SetResult(Result.Canceled);
            }

            Finish();
        }
    }
}
