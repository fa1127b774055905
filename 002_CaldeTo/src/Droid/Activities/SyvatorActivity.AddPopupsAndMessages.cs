/*
 * Runs the bottom-sheet popups of this activity. The add-friend sheet cleans a typed friend code
 * into an eight-digit "1234-5678" form and submits it. The add-item sheet shows a menu item's
 * price, switches between per-unit and per-pound pricing, and steps the quantity within the item's
 * limits. It then sends the amount either to the extras screen or to AddToCart. Both sheets slide
 * by animating "y" between the screen height and 0, share item state through
 * Helper.LastSelectedMenuItem and Helper.OrderItem, and use the Clicked or touched flags to block
 * repeated taps. Back-button handling, the loading indicator, and the Toast and Alert overloads
 * complete the part.
 */
using Acr.UserDialogs;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity : BaseActivity
    {
        #region Controls

        /// <summary>
        /// The first call looks up the sheet's views and attaches their handlers, keeping the views
        /// in fields so FriendPopup is no longer null and later calls skip that setup. Every call
        /// clears the code field, stores the callback and slides the sheet in.
        /// </summary>
        public void ShowAddFriendPopup(Action callback)
        {
            HideSoftKeyboard();
            if (FriendPopup == null)
            {

                FriendPopup = FindViewById<RelativeLayout>(Resource.Id.FriendPopup);
                CloseFriendPopup = FindViewById<TextView>(Resource.Id.CloseFriendPopup);
                scanFriendCode = FindViewById<TextView>(Resource.Id.scanFriendCode);
                friendCodeText = FindViewById<EditText>(Resource.Id.friendCodeText);
                FriendSubmitButton = FindViewById<Button>(Resource.Id.FriendSubmitButton);
                friendWhiteBackground = FindViewById<LinearLayout>(Resource.Id.friendWhiteBackground);

                // A click handler makes the white card clickable, so taps on the card are consumed
                // there and do not reach the outer FriendPopup handler, which would close the
                // sheet.
                friendWhiteBackground.Click += (sender, e) => { return; };
                // Tapping the dimmed area around the card closes the sheet, as the close icon
                // does.
                FriendPopup.Click += (sender, e) =>
                {
                    HideFriendPopup();
                };

                CloseFriendPopup.Click += (sender, e) =>
                {
                    HideFriendPopup();
                };

                scanFriendCode.Typeface = FontAwesomeFont;
                CloseFriendPopup.Typeface = FontAwesomeFont;
                CloseFriendPopup.Text = FontAwesome.FATimes;
                // Puts the camera glyph on its own line above the label text from the layout; this
                // runs once, inside the first-call setup.
                scanFriendCode.Text = FontAwesome.FACamera + "\n" + scanFriendCode.Text;

                scanFriendCode.Click += (sender, e) => { 
                    ScanClicked();
                };

                // Writing friendCodeText.Text inside this handler raises TextChanged again, and
                // editingText makes those nested calls return at once so the handler does not
                // recurse.
                friendCodeText.TextChanged += (sender, e) =>
                {
                    try
                    {
                        if (editingText)
                        {
                            return;
                        }
                        editingText = true;
                        // The pattern strips every non-digit, hyphens included, so the text is
                        // rebuilt from bare digits on each change.
                        Regex rgx = new Regex("[^0-9]");
                        friendCodeText.Text = rgx.Replace(friendCodeText.Text, "");
                        if (friendCodeText.Text.Replace("-", "").Length <= 8)
                        {
                            // If the edit replaced five characters with four, for example "1234-"
                            // becoming "1234" in one replacement, the last digit is dropped too
                            // and the result is "123". Without this, regrouping would put the
                            // hyphen straight back.
                            if (e.BeforeCount == 5 && e.AfterCount == 4)
                            {
                                friendCodeText.Text = friendCodeText.Text.Substring(0, friendCodeText.Text.Length - 1);
                            }
                            string withoutHyphens = friendCodeText.Text.Replace("-", "");
                            string hyphenated = "";
                            int runarounds = 1;
                            // Groups the digits with one hyphen after the fourth. For "12345678",
                            // runarounds reaches 4 at '4' with "123" built, which gives "1234-".
                            // The second time it reaches 4, hyphenated is already 8 long, so '8'
                            // is appended without a hyphen, giving "1234-5678". With four digits
                            // the result is "1234-".
                            foreach (char c in withoutHyphens)
                            {
                                if (runarounds == 4 && (hyphenated.Length < 7))
                                {
                                    hyphenated += c + "-";
                                    runarounds = 1;
                                }
                                else
                                {
                                    hyphenated += c;
                                    runarounds++;
                                }
                            }
                            friendCodeText.Text = hyphenated;
                        }
                        else
                        {
                            // For more than eight digits only the first eight are kept and grouped
                            // the same way, so "123456789" becomes "1234-5678".
                            string fiveCharCode = friendCodeText.Text.Replace("-", "").Substring(0, 8);
                            string hyphenated = "";
                            int runarounds = 1;
                            foreach (char c in fiveCharCode)
                            {
                                if (runarounds == 4 && (hyphenated.Length < 7))
                                {
                                    hyphenated += c + "-";
                                    runarounds = 1;
                                }
                                else
                                {
                                    hyphenated += c;
                                    runarounds++;
                                }
                            }
                            friendCodeText.Text = hyphenated;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is only held in a local and discarded. The flag reset and
                        // caret move below still run.
                        var error = ex.ToString();
                    }
                    editingText = false;
                    // Replacing Text moves the caret, so it is put back at the end for typing to
                    // continue there.
                    friendCodeText.SetSelection(friendCodeText.Text.Length);
                };

                FriendSubmitButton.Click += async (sender, e) =>
                {
                    // Only a code of exactly eight digits is sent. A shorter code shows an error
                    // toast and leaves the sheet open for correction.
                    if (friendCodeText.Text.Replace("-", "").Length != 8)
                    {
                        Toast(Resource.String.InvalidFriendCode, ToastType.Error);
                        return;
                    }

                    HideFriendPopup();

                    // touched blocks a second submission while the awaited request is still in
                    // flight. It is cleared after the result or the error has been shown.
                    if (touched)
                    {
                        return;
                    }
                    touched = true;
                    try
                    {
                        StartLoading();

                        DataServices.RegisterInteraction(InteractionType.SentFriendRequest);
                        // The code is sent as its eight bare digits, with the display hyphen
                        // removed.
                        DataServices.MessageResponse frend = await DataServices.AddFriend(friendCodeText.Text.Replace("-", ""));
                        // The callback stored by the latest ShowAddFriendPopup call runs once the
                        // request returns, whether or not the server accepted it.
                        if (_addFriendCallback != null)
                        {
                            _addFriendCallback();
                        }
                        if (frend.IsSuccess)
                        {
                            Toast(frend.Message, ToastType.Success);
                        }
                        else
                        {
                            Toast(frend.Message, ToastType.Error);
                        }

                    }
                    catch (Exception ex)
                    {
                        // The error is reported to App Center and its full text is shown in an
                        // error toast.
                        Crashes.TrackError(ex);
                        Toast(ex.ToString(), ToastType.Error);
                        StopLoading();
                    }
                    touched = false;
                };
            }

            // Clearing the field also runs the TextChanged handler, which leaves an empty string
            // empty.
            friendCodeText.Text = "";
            // The submit handler is attached only once, so it reads the callback from this field
            // to call whatever the latest caller passed.
            _addFriendCallback = callback;

            // The sheet slides from the bottom edge (ScreenHeight) up to y = 0 over 200 ms.
            ObjectAnimator moveY = ObjectAnimator.OfFloat(FriendPopup, "y", MainApplication.ScreenHeight, 0);
            moveY.SetDuration(200);
            moveY.Start();
            FriendPopup.Visibility = ViewStates.Visible;
        }

        private void HideFriendPopup()
        {
            // Moves focus off the code field to the content view before the sheet slides away.
            ContentView.RequestFocusFromTouch();
            ObjectAnimator moveY = ObjectAnimator.OfFloat(FriendPopup, "y", 0, MainApplication.ScreenHeight);
            moveY.SetDuration(200);
            // Visibility turns to Gone only when the slide ends, so the sheet stays drawn while it
            // moves down.
            moveY.AnimationEnd += (sender, e) =>
            {
                FriendPopup.Visibility = ViewStates.Gone;
            };
            moveY.Start();
        }
        #endregion
        #region Menu Navigation
        /// <summary>
        /// Mirrors HideFriendPopup for the add-item sheet: it slides to the screen height and
        /// becomes Gone when the animation ends.
        /// </summary>
        private void HideAddPopup()
        {
            // The sheet opens again in per-unit mode, so a per-pound choice ends when it closes.
            _useAltPrice = false;
            ObjectAnimator moveY = ObjectAnimator.OfFloat(AddItemPopup, "y", 0, MainApplication.ScreenHeight);
            moveY.SetDuration(200);
            moveY.AnimationEnd += (sender, e) =>
            {
                AddItemPopup.Visibility = ViewStates.Gone;
            };
            moveY.Start();
        }
        /// <summary>
        /// Fills the add-item sheet from the given item and slides it in. Every handler reads
        /// Helper.LastSelectedMenuItem when it runs, so buttons wired at the first opening act on
        /// whichever item was opened last. The whole body sits in a catch that swallows everything,
        /// so any exception, for example an item with no ItemPricings entry, leaves the sheet
        /// silently unopened.
        /// </summary>
        public void ShowAddPopup(MenuItem item)
        {
            HideSoftKeyboard();
            try
            {
                Helper.LastSelectedMenuItem = item;

                // The heart turns red for favorites and the wish-list icon turns goldenrod for
                // wish-listed items; both are black otherwise.
                if (Helper.LastSelectedMenuItem.IsFavorite)
                {
                    favButton.SetTextColor(Android.Graphics.Color.Red);
                }
                else
                {
                    favButton.SetTextColor(Android.Graphics.Color.Black);
                }

                if (Helper.LastSelectedMenuItem.IsWishList)
                {
                    wishListButton.SetTextColor(Android.Graphics.Color.Goldenrod);
                }
                else
                {
                    wishListButton.SetTextColor(Android.Graphics.Color.Black);
                }

                popupBrand.Text = Helper.LastSelectedMenuItem.Brand;
                popupName.Text = Helper.LastSelectedMenuItem.Name;
                popupDesc.Text = Helper.LastSelectedMenuItem.Description;
                // The price shown is that of the first pricing entry, formatted as currency for
                // the current culture.
                popupPrice.Text = Helper.LastSelectedMenuItem.ItemPricings[0].Price.ToString("C");

                // Normalizes the limits on the shared item itself, so the plus and minus handlers
                // can rely on them. An item with Min 0, Max 0 and Step 0 becomes 1, 1 and 1, which
                // starts the amount at 1 and keeps both buttons at 1.
                if (Helper.LastSelectedMenuItem.MinQuantity <= 0)
                {
                    Helper.LastSelectedMenuItem.MinQuantity = 1;
                }
                if (Helper.LastSelectedMenuItem.MaxQuantity < Helper.LastSelectedMenuItem.MinQuantity)
                {
                    Helper.LastSelectedMenuItem.MaxQuantity = Helper.LastSelectedMenuItem.MinQuantity;
                }
                if (Helper.LastSelectedMenuItem.StepAmount <= 0)
                {
                    Helper.LastSelectedMenuItem.StepAmount = 1;
                }
                // "0.#####" prints up to five decimals without trailing zeros, so 1 shows as "1"
                // and 2.5 as "2.5". The handlers parse this label back to a number.
                amountLbl.Text = Helper.LastSelectedMenuItem.MinQuantity.ToString("0.#####");

                if (Helper.LastSelectedMenuItem.HasRandomWeight)
                {
                    // Appends the unit to the price. Unit-typed items get "/EA" for English
                    // profiles and "/CU" otherwise, and any other weight type gets its enum name,
                    // such as "/LB".
                    popupPrice.Text += Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit ? "/" + (Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? "EA" : "CU") : "/" + Helper.LastSelectedMenuItem.WeightType;

                    unitBtn.Text = Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit ? Resources.GetString(Resource.String.EA) : Resources.GetString(Resource.String.Unit);

                    //if it's random weight and weight type is ea
                    if (Helper.LastSelectedMenuItem.HasRandomWeight && Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit)
                    {
                        // Only random-weight items sold by unit get the pound toggle. Other
                        // random-weight items and fixed-weight items hide it.
                        poundBtn.Visibility = ViewStates.Visible;
                        unitBtn.Click += (sender, e) =>
                        {
                        //set use alt price to false
                        _useAltPrice = false;
                        //set view price value to item price
                        popupPrice.Text = Helper.LastSelectedMenuItem.ItemPricings[0].FormattedPrice + "/" + (Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? "EA" : "CU");
                            // Switching back to per-unit parses the part of the label before any
                            // space and rounds it down to whole units, with a floor of 1. For
                            // example, "2.75" becomes 2 and "0.5" becomes 1.
                            decimal amount = decimal.Parse(amountLbl.Text.Split(' ')[0]);
                            if (Helper.LastSelectedMenuItem.HasRandomWeight && Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit)
                            {
                                amount = Math.Floor(amount);
                                if (amount < 1)
                                {
                                    amount = 1;
                                }
                            }
                            amountLbl.Text = amount.ToString("0.#####");
                            // The order item takes the unit price and taxed price, rounded to
                            // cents with midpoints away from zero, so 2.345 becomes 2.35.
                            Helper.OrderItem.Price = Math.Round(Convert.ToDecimal(Helper.LastSelectedMenuItem.ItemPricings[0].Price), 2, MidpointRounding.AwayFromZero);
                            Helper.OrderItem.PriceWithTax = Math.Round(Helper.LastSelectedMenuItem.ItemPricings[0].PriceWithTax, 2, MidpointRounding.AwayFromZero);
                            Helper.OrderItem.WeightType = Helper.LastSelectedMenuItem.WeightType;
                            //set weight descriptor as weight type as string
                            if (Helper.LastSelectedMenuItem.HasRandomWeight)
                            {
                                Helper.OrderItem.WeightDescriptor = Helper.LastSelectedMenuItem.WeightType.ToString();
                            }
                            else
                            {
                                Helper.OrderItem.WeightDescriptor = string.Empty;
                            }
                            Helper.OrderItem.HasRandomWeight = Helper.LastSelectedMenuItem.HasRandomWeight;
                            // The dimmed button (alpha .4) marks the pricing mode that is not in
                            // use.
                            poundBtn.Alpha = .4f;
                            unitBtn.Alpha = 1;
                            // Copies the mode flag into the order item so the order records
                            // whether the per-pound price applies.
                            Helper.OrderItem.AltPrice = _useAltPrice;
                        };
                        poundBtn.Click += (sender, e) =>
                        {
                        //set use alt price to true
                        _useAltPrice = true;
                        //set view price value to item price
                        popupPrice.Text = Helper.LastSelectedMenuItem.ItemPricings[0].AltPrice.ToString("C") + "/LB";
                            // Switching to per-pound shows the item's AltPrice per LB. An amount
                            // of exactly 1 is reset to MinQuantity, which the normalization above
                            // keeps at 1 or more.
                            decimal amount = decimal.Parse(amountLbl.Text.Split(' ')[0]);
                            if (Helper.LastSelectedMenuItem.HasRandomWeight && Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit && amount == 1)
                            {
                                amountLbl.Text = Helper.LastSelectedMenuItem.MinQuantity.ToString("0.#####");
                            }
                            // The per-pound price is rounded the same way as the unit price, and
                            // the weight type becomes LB whatever the item's own type.
                            Helper.OrderItem.Price = Math.Round(Convert.ToDecimal(Helper.LastSelectedMenuItem.ItemPricings[0].AltPrice), 2, MidpointRounding.AwayFromZero);
                            Helper.OrderItem.WeightType = RandomWeightType.LB;
                            //set weight descriptor as weight type as string
                            if (Helper.LastSelectedMenuItem.HasRandomWeight)
                            {
                                Helper.OrderItem.WeightDescriptor = RandomWeightType.LB.ToString();
                            }
                            else
                            {
                                Helper.OrderItem.WeightDescriptor = string.Empty;
                            }
                            Helper.OrderItem.HasRandomWeight = Helper.LastSelectedMenuItem.HasRandomWeight;
                            unitBtn.Alpha = .4f;
                            poundBtn.Alpha = 1;
                            Helper.OrderItem.AltPrice = _useAltPrice;
                        };
                    }
                    else
                    {
                        poundBtn.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    unitBtn.Text = Resources.GetString(Resource.String.Unit);
                    poundBtn.Visibility = ViewStates.Gone;
                }
                // Each opening starts in per-unit mode with the pound option dimmed. This matches
                // HideAddPopup, which clears _useAltPrice.
                unitBtn.Alpha = 1;
                poundBtn.Alpha = .4f;

                ObjectAnimator moveY = ObjectAnimator.OfFloat(AddItemPopup, "y", MainApplication.ScreenHeight, 0);
                moveY.SetDuration(200);
                moveY.Start();
                AddItemPopup.Visibility = ViewStates.Visible;

                // OnCreate (.3) wires the same three buttons once when an item was already
                // selected; otherwise they are wired here, on the first opening only.
                if (_addSheetWired)
                {
                    return;
                }
                _addSheetWired = true;

                // Minus, plus and add-to-cart share the Clicked flag, so one tap locks all three
                // until the GeneralTimer's Finish callback clears it.
                TextView minBtn = FindViewById<TextView>(Resource.Id.MinusBtn);
                TextView plusBtn = FindViewById<TextView>(Resource.Id.PlusBtn);

                minBtn.Click += (sender, e) =>
                {
                    if (Clicked)
                    {
                        return;
                    }
                    Clicked = true;
                    decimal amount = decimal.Parse(amountLbl.Text.Split(' ')[0]);
                    var toofewitems = false;
                    // In whole-unit mode (unit-weight item, per-pound off) the amount moves by 1
                    // and cannot go below 1. Otherwise it moves by StepAmount and cannot go below
                    // MinQuantity. For example, with Min 0.5 and Step 0.25, an amount of 0.5 would
                    // drop to 0.25 and is reset to 0.5 with a toast.
                    if (Helper.LastSelectedMenuItem.HasRandomWeight && Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit && !_useAltPrice)
                    {
                        amount -= 1;
                        toofewitems = amount < 1;
                    }
                    else
                    {
                        amount -= Helper.LastSelectedMenuItem.StepAmount;
                        toofewitems = amount < Helper.LastSelectedMenuItem.MinQuantity;
                    }
                    if (toofewitems)
                    {
                        // MinQuantity is set to 1 only while the amount and the message are
                        // computed, then restored. For an item with Min 0.5 in whole-unit mode, 1
                        // drops to 0, is reset to 1 and the toast says 1, while the item keeps
                        // 0.5.
                        decimal minQ = Helper.LastSelectedMenuItem.MinQuantity;
                        if (Helper.LastSelectedMenuItem.HasRandomWeight && Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit && !_useAltPrice)
                        {
                            Helper.LastSelectedMenuItem.MinQuantity = 1;
                        }
                        amount = Helper.LastSelectedMenuItem.MinQuantity;
                        Toast(string.Format(Resources.GetString(Resource.String.TooFewItem), Helper.LastSelectedMenuItem.MinQuantity), ToastType.Error);
                        Helper.LastSelectedMenuItem.MinQuantity = minQ;
                    }
                    amountLbl.Text = amount.ToString("0.#####");
                    GeneralTimer timer = new GeneralTimer(500, 500);
                    timer.Finish += () =>
                    {
                        Clicked = false;
                        return true;
                    };
                    timer.Start();
                };

                plusBtn.Click += (sender, e) =>
                {
                    if (Clicked)
                    {
                        return;
                    }
                    Clicked = true;
                    decimal amount = decimal.Parse(amountLbl.Text.Split(' ')[0]);
                    var toomanyitems = false;
                    // In whole-unit mode the amount moves by 1 and the cap is MaxQuantity rounded
                    // down. Otherwise it moves by StepAmount up to MaxQuantity. With Max 3 and
                    // Step 0.5, 3 would become 3.5 and is set back to 3.
                    if (Helper.LastSelectedMenuItem.HasRandomWeight && Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit && !_useAltPrice)
                    {
                        amount += 1;
                        toomanyitems = amount > Math.Floor(Helper.LastSelectedMenuItem.MaxQuantity);
                    }
                    else
                    {
                        amount += Helper.LastSelectedMenuItem.StepAmount;
                        toomanyitems = amount > Helper.LastSelectedMenuItem.MaxQuantity;
                    }
                    if (toomanyitems)
                    {
                        // MaxQuantity is floored only while the amount and the message are
                        // computed. For Max 5.5 in whole-unit mode, 5 would become 6, is set to 5
                        // and the toast says 5, while the item keeps 5.5.
                        decimal maxQ = Helper.LastSelectedMenuItem.MaxQuantity;
                        if (Helper.LastSelectedMenuItem.HasRandomWeight && Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit && !_useAltPrice)
                        {
                            Helper.LastSelectedMenuItem.MaxQuantity = Math.Floor(Helper.LastSelectedMenuItem.MaxQuantity);
                        }
                        amount = Helper.LastSelectedMenuItem.MaxQuantity;
                        Toast(string.Format(Resources.GetString(Resource.String.TooManyItems), Helper.LastSelectedMenuItem.MaxQuantity), ToastType.Error);
                        Helper.LastSelectedMenuItem.MaxQuantity = maxQ;
                    }
                    amountLbl.Text = amount.ToString("0.#####"); ;
                    GeneralTimer timer = new GeneralTimer(500, 500);
                    timer.Finish += () =>
                    {
                        Clicked = false;
                        return true;
                    };
                    timer.Start();
                };


                Button AddBtn = FindViewById<Button>(Resource.Id.AddToCartBtn);
                AddBtn.Click += (sender, e) =>
                {
                    if (Clicked)
                    {
                        return;
                    }

                    Clicked = true;

                    View loadProgress = LayoutInflater.Inflate(Resource.Layout.loading_progress, null);

                    // Without connectivity the lock is released at once, so the user can retry
                    // after reconnecting.
                    if (!Helper.HasInternetConnectivity)
                    {
                        Toast(Resources.GetString(Resource.String.InternetConnectionCheck), ToastType.Error);
                        Clicked = false;
                        return;
                    }

                    try
                    {

                        decimal curAmount = decimal.Parse(amountLbl.Text.Split(' ')[0]);
                        // Cart entries are matched by item id, since one item can have several
                        // entries in the cart.
                        List<OrderItemModel> ItemsInCart = Helper.globalCartItemsList.Where(i => i.ItemId == Helper.LastSelectedMenuItem.Id).ToList();
                        if (ItemsInCart != null && ItemsInCart.Count > 0)
                        {
                            OrderItemModel item = ItemsInCart.FirstOrDefault();
                            // For random-weight items the amounts of all matching entries are
                            // summed. With Max 5 and entries of 2 and 2, adding 1.5 gives 5.5 and
                            // is refused, while adding 1 gives exactly 5 and is allowed.
                            if (item.HasRandomWeight)
                            {
                                decimal currentAmount = (decimal)0;
                                foreach (OrderItemModel i in ItemsInCart)
                                {
                                    currentAmount += i.Amount;
                                }
                                if (currentAmount >= item.MaxQuantity || (currentAmount + curAmount) > item.MaxQuantity)
                                {
                                    string maxDisplay = item.HasRandomWeight ? item.MaxQuantity + " " + item.WeightDescriptor : item.MaxQuantity.ToString();

                                    Toast(string.Format(Resources.GetString(Resource.String.TooManyItemsInCart), Helper.LastSelectedMenuItem.MaxQuantity), ToastType.Error);
                                    Clicked = false;
                                    return;
                                }
                            }
                            else
                            {
                                // For fixed-weight items only the first matching entry is checked:
                                // it is refused if it is already at the maximum, or, below, if the
                                // new amount would take it past the maximum. With Max 10 and 8 in
                                // the cart, adding 3 gives 11 and is refused.
                                if (item.Amount >= item.MaxQuantity)
                                {
                                    string maxDisplay = item.HasRandomWeight ? item.MaxQuantity + " " + item.WeightDescriptor : item.MaxQuantity.ToString();

                                    Toast(string.Format(Resources.GetString(Resource.String.TooManyItemsInCart), Helper.LastSelectedMenuItem.MaxQuantity), ToastType.Error);
                                    Clicked = false;
                                    return;
                                }
                            }

                            if (item.Amount + curAmount > item.MaxQuantity && !item.HasRandomWeight)
                            {
                                Toast(string.Format(Resources.GetString(Resource.String.TooManyItemsInCart), Helper.LastSelectedMenuItem.MaxQuantity), ToastType.Error);
                                Clicked = false;
                                return;
                            }
                        }

                        // The three counters go back to 0 before either the extras screen or
                        // AddToCart runs.
                        Helper.CurReq = 0;
                        Helper.CurSide = 0;
                        Helper.CurAdd = 0;
                        // Null option lists are replaced with empty ones, so the
                        // Requirements.Count check below and anything reading these lists later do
                        // not meet null.
                        if (Helper.LastSelectedMenuItem.Requirements == null)
                        {
                            Helper.LastSelectedMenuItem.Requirements = new List<MenuItem.OptionItem>();
                        }

                        if (Helper.LastSelectedMenuItem.Sides == null)
                        {
                            Helper.LastSelectedMenuItem.Sides = new List<MenuItem.OptionItem>();
                        }

                        if (Helper.LastSelectedMenuItem.AddOns == null)
                        {
                            Helper.LastSelectedMenuItem.AddOns = new List<MenuItem.OptionItem>();
                        }

                        //set order item amount
                        Helper.OrderItem.Amount = decimal.Parse(amountLbl.Text.Split(' ')[0]);
                        // The amount is already on Helper.OrderItem. Items with requirements go on
                        // to ProcessExtrasActivity, and all others are added to the cart directly.
                        if (Helper.LastSelectedMenuItem.Requirements.Count > 0)
                        {
                            Intent nextScreen = new Intent(this, typeof(User.ProcessExtrasActivity));
                            StartActivity(nextScreen);
                        }
                        else
                        {
                            AddToCart();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure is reported to App Center and shown as one generic cart-add
                        // error toast.
                        Crashes.TrackError(ex);
                        Toast(Resources.GetString(Resource.String.CartAddFailure), ToastType.Error);
                    }

                    // Paths that reach this point release the lock through the timer. The early
                    // returns above release it themselves.
                    GeneralTimer timer = new GeneralTimer(500, 500);
                    timer.Finish += () =>
                    {
                        Clicked = false;
                        return true;
                    };
                    timer.Start();
                };
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// The system back key is routed through the same layered handling as the app's own back
        /// actions.
        /// </summary>
        public override void OnBackPressed()
        {
            HandleBackButton();
        }

        /// <summary>
        /// Handles the back button on various pages of the app
        /// </summary>
        private void HandleBackButton()
        {
            try
            {
                // Back does nothing while the loading indicator is visible or PreventLeave is set.
                // Otherwise it closes the first open layer in this order: side menu, add sheet,
                // cart, full-page popup. With none of these open, the activity finishes, unless
                // BackButtonOverride is set, in which case that action runs instead.
                if (ProgressBar.Visibility == ViewStates.Gone && !PreventLeave)
                {
                    if (menu.AnimatedOpened)
                    {
                        menu.AnimatedOpened = false;
                    }
                    else if (AddItemPopup.Visibility == ViewStates.Visible)
                    {
                        HideAddPopup();
                    }
                    else if (CartView.Visibility == ViewStates.Visible)
                    {
                        HideCart();
                    }
                    else if (FullPagePopup.Visibility == ViewStates.Visible)
                    {
                        HideFullPagePopup();
                    }
                    else if (BackButtonOverride == null)
                    {
                        Finish();
                    }
                    else
                    {
                        BackButtonOverride?.Invoke();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported to App Center and otherwise ignored, so a back press never
                // crashes the activity.
                Crashes.TrackError(ex);
            }
        }
        #endregion
        #region Loading
        /// <summary>
        /// Controls whether the base activity should show it's loading indicator
        /// </summary>
        public void StartLoading()
        {
            // Brought to the front so the indicator draws above any open sheet or popup.
            ProgressBar.BringToFront();
            ProgressBar.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Controls whether the base activity should hide it's loading indicator
        /// </summary>
        public void StopLoading()
        {
            ProgressBar.Visibility = ViewStates.Gone;
        }
        #endregion
        #region Toast
        /// <summary>
        /// Toast Implemented for custom toast with resources
        /// </summary>
        /// <param name="textResource">Resource Id of string resource to be toasted</param>
        /// <param name="type">Toast type</param>
        public void Toast(int textResource, ToastType type)
        {
            try
            {
                // Error and Success use the custom red or green layouts through General.ShowToast.
                // Any other type falls back to a plain long system toast. Exceptions are
                // swallowed.
                View layout = null;
                if (type == ToastType.Error)
                {
                    layout = LayoutInflater.Inflate(Resource.Layout.toastfalse, null);
                }
                else if (type == ToastType.Success)
                {
                    layout = LayoutInflater.Inflate(Resource.Layout.toasttrue, null);
                }
                else
                {
                    Android.Widget.Toast.MakeText(this, Resources.GetString(textResource), ToastLength.Long).Show();
                    return;
                }
                Helpers.General.ShowToast(Resources.GetString(textResource), layout, this, 125);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Toast Implemented for custom toast with marker
        /// </summary>
        /// <param name="text">Text to be toasted</param>
        /// <param name="type">Type of toast</param>
        public void Toast(string text, ToastType type)
        {
            try
            {
                // Same routing as the resource overload, but it shows the given text as is, such
                // as a server message.
                View layout = null;
                if (type == ToastType.Error)
                {
                    layout = LayoutInflater.Inflate(Resource.Layout.toastfalse, null);
                }
                else if (type == ToastType.Success)
                {
                    layout = LayoutInflater.Inflate(Resource.Layout.toasttrue, null);
                }
                else
                {
                    Android.Widget.Toast.MakeText(this, text, ToastLength.Long).Show();
                    return;
                }
                Helpers.General.ShowToast(text, layout, this, 125);
            }
            catch
            {
            }
        }
        #endregion
        #region Alert
        /// <summary>
        /// Alert Implemented for custom alert with resources
        /// </summary>
        /// <param name="title">Title of alert</param>
        /// <param name="messageResource">Resource Id of string resource to be toasted</param>
        public void Alert(string title, int messageResource, string okMessage = "ok")
        {
            // Resolves the message resource and passes it to the string overload, which shows
            // every alert.
            Alert(title, Resources.GetString(messageResource), okMessage);
        }

        /// <summary>
        /// Alert Implemented for custom alert with resources
        /// </summary>
        /// <param name="titleResource">Resource Id of string resource used for title of alert</param>
        /// <param name="messageResource">Resource Id of string resource to be toasted</param>
        public void Alert(int titleResource, int messageResource, string okMessage = "ok")
        {
            // Resolves both title and message resources before delegating to the string overload.
            Alert(Resources.GetString(titleResource), Resources.GetString(messageResource), okMessage);
        }

        /// <summary>
        /// Alert Implemented for custom alert with string
        /// </summary>
        /// <param name="title">Title of alert</param>
        /// <param name="message">Text to be toasted</param>
        public void Alert(string title, string message, string okMessage = "ok")
        {
            try
            {
                // Acr.UserDialogs takes the message first, then the title, then the OK label,
                // which is "ok" unless the caller gives one. Failures are only reported to App
                // Center.
                UserDialogs.Instance.Alert(message, title, okMessage);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        #endregion
    }
}
