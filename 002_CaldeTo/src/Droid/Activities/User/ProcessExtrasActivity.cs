using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Fragments;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Requirements, sides and add-ons of Helper.LastSelectedMenuItem before it goes into the
    /// cart, one step at a time: each required choice (a RequirementOptionFragement per option; a
    /// tap records it and opens this screen again for the next one), then each side group
    /// (SidesAdapter) and add-on group (AddOnsAdapter, or an AddOnOptionFragement when the group
    /// has one option), then the special instructions and the add to cart. Helper.CurReq,
    /// CurSide and CurAdd say which step is shown; whoever opens the screen sets them to 0.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ProcessExtrasActivity : SyvatorActivity
    {
        TextView _title;
        LinearLayout _optionsLayout;
        RecyclerView _recycler;
        EditText _instructions;
        Button _nextButton;

        public ProcessExtrasActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            ShouldHideCart = true;
            BarTitleString = Helper.LastSelectedMenuItem?.Name;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_process_extras, null, false);
            ContentView.AddView(view);

            _title = FindViewById<TextView>(Resource.Id.extrasTitle);
            _optionsLayout = FindViewById<LinearLayout>(Resource.Id.extrasOptionsLayout);
            _recycler = FindViewById<RecyclerView>(Resource.Id.extrasRecycler);
            _recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            _instructions = FindViewById<EditText>(Resource.Id.extrasInstructionsText);
            _nextButton = FindViewById<Button>(Resource.Id.extrasNextButton);

            // The first step of an item: the choices start from the instructions the item screen
            // already took, and no side is ticked yet.
            if (Helper.CurReq == 0 && Helper.CurSide == 0 && Helper.CurAdd == 0)
            {
                Helper.SpecialInstructions = Helper.OrderItem.SpecialInstruction;
                Helper.SelectedReqOrSides = 0;
                Helper.counterOrder++;
            }

            _nextButton.Click += (sender, e) =>
            {
                Next();
            };

            Draw();
        }

        /// <summary>
        /// Shows the current step: a required choice, a side group, an add-on group, or the
        /// special instructions.
        /// </summary>
        void Draw()
        {
            try
            {
                var item = Helper.LastSelectedMenuItem;

                _optionsLayout.RemoveAllViews();
                _recycler.Visibility = ViewStates.Gone;
                _instructions.Visibility = ViewStates.Gone;
                _nextButton.Visibility = ViewStates.Visible;
                _nextButton.Text = Resources.GetString(Resource.String.extras_next);

                if (Helper.CurReq < item.Requirements.Count)
                {
                    // Choosing an option moves on by itself.
                    var requirement = item.Requirements[Helper.CurReq];
                    _title.Text = requirement.Name;
                    _nextButton.Visibility = ViewStates.Gone;

                    var transaction = SupportFragmentManager.BeginTransaction();
                    foreach (var option in requirement.Items.Where(o => o.IsAvailable))
                    {
                        transaction.Add(_optionsLayout.Id, new RequirementOptionFragement(option, this));
                    }
                    transaction.Commit();
                }
                else if (Helper.CurSide < item.Sides.Count)
                {
                    var side = item.Sides[Helper.CurSide];
                    _title.Text = side.Name;
                    _recycler.SetAdapter(new SidesAdapter(this, side.Items));
                    _recycler.Visibility = ViewStates.Visible;
                }
                else if (Helper.CurAdd < item.AddOns.Count)
                {
                    var addOn = item.AddOns[Helper.CurAdd];
                    _title.Text = addOn.Name;

                    if (addOn.Items.Count == 1)
                    {
                        var transaction = SupportFragmentManager.BeginTransaction();
                        transaction.Add(_optionsLayout.Id, new AddOnOptionFragement(addOn.Items[0], this));
                        transaction.Commit();
                    }
                    else
                    {
                        _recycler.SetAdapter(new AddOnsAdapter(this, addOn.Items));
                        _recycler.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    _title.Text = Resources.GetString(Resource.String.other_instruction);
                    _instructions.Visibility = ViewStates.Visible;
                    _nextButton.Text = Resources.GetString(Resource.String.StrAddToCart);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Leaves the side or add-on group shown for the next step; after the last step adds the
        /// item, with the typed instructions after the chosen requirements, and closes.
        /// </summary>
        void Next()
        {
            var item = Helper.LastSelectedMenuItem;

            if (Helper.CurSide < item.Sides.Count)
            {
                Helper.CurSide++;
                Helper.SelectedReqOrSides = 0;
                Draw();
                return;
            }

            if (Helper.CurAdd < item.AddOns.Count)
            {
                Helper.CurAdd++;
                Draw();
                return;
            }

            var text = _instructions.Text.Trim();
            if (!string.IsNullOrEmpty(text))
            {
                Helper.OrderItem.SpecialInstruction = string.IsNullOrEmpty(Helper.OrderItem.SpecialInstruction) ? text : Helper.OrderItem.SpecialInstruction + ", " + text;
            }

            AddToCart();
            Finish();
        }
    }
}
