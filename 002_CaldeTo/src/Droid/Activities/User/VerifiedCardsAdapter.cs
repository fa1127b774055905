/*
 * Shows the user's saved payment methods as RecyclerView rows and turns a tap on a row into a
 * payment choice on the shared order in Helper.finalOrder. OnCreateViewHolder inflates a row,
 * CardViewHolder caches its views, and OnBindViewHolder fills them and attaches click and remove
 * handlers whose behaviour depends on which constructor built the adapter. In self-checkout a tap
 * goes straight to SelfCheckoutActivity.SelectedPayment. Otherwise the special row ids "-1" to
 * "-4", payment options and plain cards each set PaymentType, sometimes after EBT dialogs, and
 * then either close the screen or call CheckOuts. CheckOuts may send the order in a
 * GetOrderOutsRequest before opening OutsActivity or OverviewActivity, and DeleteCard removes a
 * card and reopens the list. The code shares Helper.finalOrder, Helper.globalCartItemsList,
 * Helper.LastSelectedCard and General.AskEbtBalance with the rest of the app.
 */
using System;
using AndroidX.RecyclerView.Widget;
using System.Collections.ObjectModel;
using Android.Views;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Core.Client.Enums;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using CaldeTo.Droid.Helpers;
using CaldeTo.Core.Data;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Activities.User
{
    public class VerifiedCardsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Activity used for resources, fonts, toasts, dialogs and navigation. Both constructors
        /// set it, so it is never left unset by them.
        /// </summary>
        private SyvatorActivity _context;
        /// <summary>
        /// When true, a successful selection calls _context.Finish() instead of CheckOuts. With the
        /// "-1" row it also triggers the minimum cash message.
        /// </summary>
        bool _returnToOverView;
        /// <summary>
        /// Together with _returnToOverView, decides whether rows built by the payment-methods
        /// constructor react to taps at all. If both are false, no card click handler is attached.
        /// </summary>
        bool _partOfTransaction;
        /// <summary>
        /// Set only by the self-checkout constructor. When it is non-null, it takes precedence over
        /// both flags in OnBindViewHolder's click routing.
        /// </summary>
        SelfCheckoutActivity _checkoutContext;

        /// <summary>
        /// Rows are read by index from this collection in OnBindViewHolder, and ItemCount reports
        /// its size, treating null as zero rows.
        /// </summary>
        public ObservableCollection<UserCard> Cards { get; set; }

        /// <summary>
        /// Payment-methods screen constructor. It leaves _checkoutContext null, so taps follow the
        /// order-building branch, and the EBT balance dialogs can cast _context back to
        /// PaymentMethodsActivity.
        /// </summary>
        public VerifiedCardsAdapter(ObservableCollection<UserCard> cards, PaymentMethodsActivity context, bool partOfTransaction, bool returnToOverView)
        {
            Cards = cards;
            _context = context;
            _partOfTransaction = partOfTransaction;
            _returnToOverView = returnToOverView;
            _context = context;
        }

        /// <summary>
        /// Self-checkout constructor. It forces _partOfTransaction to true and _returnToOverView to
        /// false. Because _checkoutContext is non-null, every tap on a valid card is handed to
        /// SelectedPayment.
        /// </summary>
        public VerifiedCardsAdapter(ObservableCollection<UserCard> cards, SelfCheckoutActivity context)
        {
            Cards = cards;
            _checkoutContext = context;
            _partOfTransaction = true;
            _returnToOverView = false;
            _context = context;
        }

        /// <summary>
        /// viewType is ignored, so every row uses the same verified_card_row layout. The row is
        /// inflated with attachToRoot false because RecyclerView attaches the view itself.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.verified_card_row, parent, false);
            var viewHolder = new CardViewHolder(view);
            return viewHolder;
        }

        /// <summary>
        /// Fills a possibly recycled holder for Cards[position] and replaces its click handlers.
        /// The whole body sits in a try with an empty catch, so any exception, for example from
        /// int.Parse on a non-numeric expiry, ends binding for that row with no message.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var viewHolder = holder as CardViewHolder;
                var item = Cards[position];
                // Returns early if the holder is not a CardViewHolder or the row is null. The
                // holder then keeps whatever an earlier bind left in it.
                if (viewHolder == null || item == null)
                    return;

                // Keeps the bound card on the holder so the row carries its data alongside its
                // views.
                viewHolder.card = item;

                // Uses the FontAwesome font on the remove button so the FATrash string renders as
                // a trash icon.
                viewHolder.removeBtn.Typeface = _context.FontAwesomeFont;
                viewHolder.removeBtn.Text = FontAwesome.FATrash;
                bool isExpired = false;
                if (item.Brand != "ATHMovil" && item.Brand != "EBT" && item.Brand != "PayPal" && item.Id != "-4"
                    && string.IsNullOrEmpty(item.PaymentOptionId))
                {
                    // int.Parse throws on empty or non-numeric text. The outer catch then stops
                    // the bind for this row.
                    int month = int.Parse(item.ExpMonth);
                    int year = int.Parse(item.ExpYear);
                    // A card counts as expired once its expiry month is over, by the device
                    // clock. For example, 03/2024 is still valid on 31 March 2024.
                    // ExpYear must hold the full year, since it is compared with
                    // DateTime.Now.Year.
                    if ((DateTime.Now.Year == year && month < DateTime.Now.Month) || DateTime.Now.Year > year)
                    {
                        isExpired = true;
                    }
                    // Funding values other than credit, debit or prepaid leave the label empty.
                    string funType = "";
                    if (item.Funding == CardFundingType.credit)
                        funType = _context.Resources.GetString(Resource.String.card_funding_credit);
                    else if (item.Funding == CardFundingType.debit)
                        funType = _context.Resources.GetString(Resource.String.card_funding_debit);
                    else if (item.Funding == CardFundingType.prepaid)
                        funType = _context.Resources.GetString(Resource.String.card_funding_prepaid);
                    viewHolder.fundingLbl.Text = funType;
                }
                else
                {
                    // Non-card rows clear both labels so a recycled holder does not keep a card's
                    // funding or expiry text.
                    viewHolder.fundingLbl.Text = "";
                    viewHolder.expLbl.Text = "";
                }

                // The mask is only ever made visible here. An expired card shows it, and the click
                // handlers below refuse to select that card.
                if (isExpired)
                {
                    viewHolder.expiredMask.Visibility = ViewStates.Visible;
                }

                // For a brand not listed in the switch, iconName stays empty and the label falls
                // back to item.Name.
                String iconName = "";
                String brandName = item.Name;
                switch (item.Brand)
                {
                    case "Visa":
                        iconName = "cards_visa";
                        brandName = "Visa";
                        break;
                    case "MasterCard":
                        iconName = "cards_mastercard";
                        brandName = "MasterCard";
                        break;
                    case "American Express":
                        iconName = "cards_americanexpress";
                        brandName = "Amex";
                        break;
                    case "Diners Club":
                        iconName = "cards_dinersclub";
                        brandName = "Diners Club";
                        break;
                    case "Discover":
                        iconName = "cards_discovernetwork";
                        brandName = "Discover";
                        break;
                    case "ATHMovil":
                        iconName = "athm_logo_card";
                        brandName = "ATH Movil";
                        break;
                    case "EBT":
                        iconName = "ebt_logo";
                        brandName = _context.Resources.GetString(Resource.String.payment_method_EBT);
                        break;
                    case "PayPal":
                        iconName = "paypal_logo";
                        brandName = "PayPal";
                        break;
                    case "Cash on Delivery":
                        iconName = "cod";
                        brandName = "Cash on Delivery";
                        break;
                }

                // Rows without a PaymentOptionId use a bundled icon picked by brand. Payment
                // options instead load their picture from item.ImageUrl.
                if (string.IsNullOrEmpty(item.PaymentOptionId))
                {
                    FFImageLoading.ImageService.Instance.LoadCompiledResource(iconName).Into(viewHolder.imageView);
                }
                else
                {
                    FFImageLoading.ImageService.Instance.LoadUrl(item.ImageUrl).Into(viewHolder.imageView);
                }
                // For wallet, EBT, cash-on-delivery and payment-option rows the label shows the
                // brand name. Plain cards show four circle glyphs, then the last four digits and
                // the expiry, for example "•••• 4242" and "Exp 7/2026".
                if (item.Brand == "ATHMovil" || item.Brand == "EBT" || item.Brand == "PayPal" || item.Id == "-4"
                    || !string.IsNullOrEmpty(item.PaymentOptionId))
                {
                    viewHolder.nameLbl.Text = brandName;
                }
                else
                {
                    viewHolder.nameLbl.Typeface = _context.FontAwesomeFont;
                    viewHolder.nameLbl.Text = FontAwesome.FACircle + FontAwesome.FACircle + FontAwesome.FACircle +
                        FontAwesome.FACircle + " " + item.Last4;
                    viewHolder.expLbl.Text = _context.GetString(Resource.String.payment_exp) + " " + item.ExpMonth + @"/" + item.ExpYear;
                }

                // A recycled holder still has the handler from its previous row. Removing it first
                // stops one tap from firing handlers for several cards.
                if (viewHolder.CardClickHandler != null)
                    viewHolder.cardContainer.Click -= viewHolder.CardClickHandler;
                viewHolder.CardClickHandler = null;
                // Self-checkout routing wins over the flags. Expired cards only show an error, and
                // valid ones are passed to SelectedPayment after the interaction is logged.
                if (_checkoutContext != null)
                {
                    viewHolder.cardContainer.Clickable = true;
                    viewHolder.CardClickHandler = (sender, e) =>
                    {
                        // isExpired is captured at bind time, so the check uses the expiry
                        // computed when the row was last bound.
                        if (isExpired)
                        {
                            _context.Toast(_context.Resources.GetString(Resource.String.card_expired), ToastType.Error);
                            return;
                        }
                        DataServices.RegisterInteraction(Core.Client.Enums.InteractionType.PaymentSelected);
                        _checkoutContext.SelectedPayment(item);
                    };
                    viewHolder.cardContainer.Click += viewHolder.CardClickHandler;
                }
                else if (_returnToOverView || _partOfTransaction)
                {
                    viewHolder.cardContainer.Clickable = true;
                    // Payment-methods routing by row: "-1" cash, "-2" or a food-only payment
                    // option for EBT, "-3" PayPal, "-4" cash on delivery, any other payment
                    // option, and otherwise a saved card. Each path ends in CheckOuts, or in
                    // Finish when _returnToOverView is set.
                    viewHolder.CardClickHandler = (sender, e) =>
                    {
                        if (isExpired)
                        {
                            _context.Toast(_context.Resources.GetString(Resource.String.card_expired), ToastType.Error);
                            return;
                        }

                        DataServices.RegisterInteraction(Core.Client.Enums.InteractionType.PaymentSelected);
                        if (item.Id == "-1")
                        {
                            // Only eat-in orders reached during checkout are checked against the
                            // minimum for cash.
                            if (!_returnToOverView && Helper.finalOrder.Type == OrderType.EatIn)
                            {
                                // Total is built per cart line: the rounded line price plus each
                                // applicable tax, each rounded to cents with midpoint away from
                                // zero. For example, Amount 2 at Price 0.30 under the State rule
                                // with StateTaxPct 0.105 gives 0.60 + 0.06 = 0.66.
                                var total = 0M;
                                foreach (var i in Helper.globalCartItemsList)
                                {
                                    total += Math.Round((i.Amount * i.Price), 2, MidpointRounding.AwayFromZero);
                                    if (i.TaxRule == ApplicableTax.Both)
                                    {
                                        total += Math.Round((i.Amount * i.Price * (decimal)i.StateTaxPct), 2, MidpointRounding.AwayFromZero);
                                        total += Math.Round((i.Amount * i.Price * (decimal)i.MunTaxPct), 2, MidpointRounding.AwayFromZero);
                                    }
                                    else if (i.TaxRule == ApplicableTax.Municipal)
                                    {
                                        total += Math.Round((i.Amount * i.Price * (decimal)i.MunTaxPct), 2, MidpointRounding.AwayFromZero);
                                    }
                                    else if (i.TaxRule == ApplicableTax.State)
                                    {
                                        total += Math.Round((i.Amount * i.Price * (decimal)i.StateTaxPct), 2, MidpointRounding.AwayFromZero);
                                    }
                                }


                                // Totals under 1 are rejected with the formatted total in the
                                // toast, for example 0.66, and the order is left unchanged. A
                                // total of exactly 1.00 passes.
                                if (total < 1)
                                {
                                    Toast.MakeText(_context, string.Format(_context.Resources.GetString(Resource.String.card_minimum_pickup_amount), total.ToString("C")), ToastLength.Long).Show();
                                    return;
                                }
                            }
                            else if (_returnToOverView)
                            {
                                try
                                {
                                    Toast.MakeText(_context, _context.Resources.GetString(Resource.String.card_minimum_cash_amount), ToastLength.Long).Show();
                                }
                                catch(Exception ex)
                                {
                                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                                }
                            }
                            try
                            {
                                // Records cash and this row's id on the shared order that later
                                // screens and CheckOuts read.
                                Helper.finalOrder.PaymentType = PaymentType.Cash;
                                Helper.finalOrder.CardId = item.Id;
                            }
                            catch (Exception ex)
                            {

                            }
                            // LastSelectedCard is set on every successful path so other screens
                            // can tell which payment row was chosen.
                            Helper.LastSelectedCard = item;
                            if (!_returnToOverView)
                            {
                                CheckOuts();
                            }
                            else
                                _context.Finish();
                        }
                        else if (item.Id == "-2" || (!string.IsNullOrEmpty(item.PaymentOptionId) &&
                            !item.AllowNonFoodProducts))
                        {
                            // Collects the cart lines not marked isEBT. For example, a cart of EBT
                            // bread plus non-EBT soap yields just the soap line.
                            var nonEbtItems = new ObservableCollection<OrderItemModel>();
                            foreach (var i in Helper.globalCartItemsList)
                            {
                                if (!i.isEBT)
                                {
                                    nonEbtItems.Add(i);
                                }
                            }

                            // With no non-EBT items the choice goes ahead at once. The "-2" row
                            // becomes PaymentType.Ebt, and a payment option uses its own
                            // item.Type.
                            if (nonEbtItems.Count == 0)
                            {
                                if (item.Id == "-2")
                                {
                                    try
                                    {
                                        Toast.MakeText(_context, _context.Resources.GetString(Resource.String.card_only_ebt_items), ToastLength.Long).Show();
                                    }
                                    catch (Exception ex)
                                    {
                                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                                    }
                                    Helper.finalOrder.PaymentType = PaymentType.Ebt;
                                }
                                else
                                {
                                    Helper.finalOrder.PaymentType = item.Type;
                                }

                                Helper.LastSelectedCard = item;
                                Helper.finalOrder.CardId = item.Id;
                                // The balance question appears only for the "-2" row, and only
                                // when the business profile enables balance checks and the user
                                // has not turned the question off.
                                if (item.Id == "-2" && Helper._fenvolixService.CurrentState.Profile.CheckEBTBalance && General.AskEbtBalance)
                                {
                                    // Each dialog uses a bold 18sp TextView as its custom title
                                    // and a two-entry yes/no list. The list index, not the label,
                                    // drives the handlers.
                                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(_context);
                                    {
                                        TextView textView = new TextView(_context);
                                        textView.SetTypeface(textView.Typeface, TypefaceStyle.Bold);
                                        textView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                                        textView.SetPadding(10, 10, 10, 10);
                                        textView.Text = _context.Resources.GetString(Resource.String.ebt_balance_question);
                                        builder.SetCustomTitle(textView);
                                        builder.SetItems(new[] { _context.Resources.GetString(Resource.String.dialog_yes), 
                                            _context.Resources.GetString(Resource.String.dialog_no) },
                                            async (ebtBalanceSender, ebtBalanceE) =>
                                            {                                                
                                                // Which is the index into the items array, so 0 is
                                                // the first entry, "yes".
                                                if (ebtBalanceE.Which == 0)
                                                {
                                                    // Passed to ShowEbtBalancePopup so checkout
                                                    // continues only after the balance popup has
                                                    // finished. _context is a PaymentMethodsActivity
                                                    // here, because this branch is reached only from the
                                                    // payment-methods constructor.
                                                    Action onComplete = () =>
                                                    {
                                                        if (!_returnToOverView)
                                                        {
                                                            CheckOuts();
                                                        }
                                                        else
                                                            _context.Finish();
                                                    };
                                                    (_context as PaymentMethodsActivity).ShowEbtBalancePopup(onComplete);
                                                }
                                                else
                                                {
                                                    // Answering "no" to the balance check asks a second
                                                    // yes/no question. Either answer continues the flow,
                                                    // and only "yes" changes the stored preference.
                                                    Android.App.AlertDialog.Builder dialogBuilder = new Android.App.AlertDialog.Builder(_context);
                                                    {
                                                        TextView foodItemsTextView = new TextView(_context);
                                                        foodItemsTextView.SetTypeface(foodItemsTextView.Typeface, TypefaceStyle.Bold);
                                                        foodItemsTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                                                        foodItemsTextView.SetPadding(10, 10, 10, 10);
                                                        foodItemsTextView.Text = _context.Resources.GetString(Resource.String.ebt_food_only);
                                                        dialogBuilder.SetCustomTitle(foodItemsTextView);
                                                        dialogBuilder.SetItems(new[] { _context.Resources.GetString(Resource.String.dialog_yes ), 
                                            _context.Resources.GetString(Resource.String.dialog_no) },
                                                            async (dontAskAgainSender, dontAskAgainE) =>
                                                            {
                                                                // Choosing the first entry, "yes", stores the choice
                                                                // so the balance question is not asked again.
                                                                if (dontAskAgainE.Which == 0)
                                                                {
                                                                    General.AskEbtBalance = false;
                                                                }
                                                                if (!_returnToOverView)
                                                                {
                                                                    CheckOuts();
                                                                }
                                                                else
                                                                    _context.Finish();
                                                            });
                                                        dialogBuilder.Create().Show();
                                                    }
                                                }
                                            });
                                        // The payment type and card id are already on the order
                                        // before this dialog opens, so dismissing it leaves EBT
                                        // selected without moving on.
                                        builder.Create().Show();
                                    }
                                }
                                else
                                {
                                    // No balance question applies, so continue exactly as the
                                    // other selection paths do.
                                    if (!_returnToOverView)
                                    {
                                        CheckOuts();
                                    }
                                    else
                                        _context.Finish();
                                }
                                // Stops here so the non-EBT question below is not shown for an
                                // all-EBT cart.
                                return;
                            }
                            
                            {
                                // The cart has non-EBT lines, so the user must decide what happens
                                // to them before EBT can be selected.
                                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(_context);
                                {
                                    TextView textView = new TextView(_context);
                                    textView.SetTypeface(textView.Typeface, TypefaceStyle.Bold);
                                    textView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                                    textView.SetPadding(10, 10, 10, 10);
                                    textView.Text = _context.Resources.GetString(Resource.String.non_ebt_items_question);
                                    builder.SetCustomTitle(textView);
                                    builder.SetItems(new[] { _context.Resources.GetString(Resource.String.dialog_yes), 
                                            _context.Resources.GetString(Resource.String.dialog_no) },
                                        async (sender2, e2) =>
                                        {
                                            // Only the entry at index 1 acts. Index 0 leaves the
                                            // cart and the order untouched, and the dialog just
                                            // closes.
                                            if (e2.Which == 1)
                                            {
                                                // The removed lines are parked in
                                                // Helper.savedForLater. Each is taken out of the
                                                // cart, and ItemsInCart drops by its Amount, so a
                                                // non-EBT line with Amount 2 lowers the count by 2.
                                                Helper.savedForLater = nonEbtItems;
                                                foreach (var i in nonEbtItems)
                                                {
                                                    Helper.globalCartItemsList.Remove(i);
                                                    Helper.ItemsInCart -= i.Amount;
                                                }
                                                // Unlike the all-EBT path, this balance question
                                                // does not check for the "-2" id, so food-only
                                                // payment options can get it too.
                                                if (Helper._fenvolixService.CurrentState.Profile.CheckEBTBalance && General.AskEbtBalance)
                                                {
                                                    Android.App.AlertDialog.Builder builder2 = new Android.App.AlertDialog.Builder(_context);
                                                    {
                                                        TextView textView2 = new TextView(_context);
                                                        textView2.SetTypeface(textView2.Typeface, TypefaceStyle.Bold);
                                                        textView2.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                                                        textView2.SetPadding(10, 10, 10, 10);
                                                        textView2.Text = _context.Resources.GetString(Resource.String.ebt_balance_question);
                                                        builder2.SetCustomTitle(textView2);
                                                        builder2.SetItems(new[] { _context.Resources.GetString(Resource.String.dialog_yes),
                                                            _context.Resources.GetString(Resource.String.dialog_no) },
                                                            async (ebtBalanceSender, ebtBalanceE) =>
                                                            {
                                                                if (ebtBalanceE.Which == 0)
                                                                {
                                                                    // After the balance popup the row is recorded as
                                                                    // PaymentType.Ebt, even for a payment option, and
                                                                    // the flow continues.
                                                                    Action onComplete = () =>
                                                                    {
                                                                        try
                                                                        {
                                                                            Toast.MakeText(_context, _context.Resources.GetString(Resource.String.card_only_ebt_items), ToastLength.Long).Show();
                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                                                                        }
                                                                        Helper.finalOrder.PaymentType = PaymentType.Ebt;
                                                                        Helper.LastSelectedCard = item;
                                                                        Helper.finalOrder.CardId = item.Id;
                                                                        if (!_returnToOverView)
                                                                        {
                                                                            CheckOuts();
                                                                        }
                                                                        else
                                                                            _context.Finish();                                                                        
                                                                    };
                                                                    (_context as PaymentMethodsActivity).ShowEbtBalancePopup(onComplete);
                                                                }
                                                                else
                                                                {
                                                                    // Either answer records EBT and continues. Index 0
                                                                    // also sets AskEbtBalance to false so neither
                                                                    // balance question appears next time.
                                                                    Android.App.AlertDialog.Builder dialogBuilder = new Android.App.AlertDialog.Builder(_context);
                                                                    {
                                                                        TextView foodItemsTextView = new TextView(_context);
                                                                        foodItemsTextView.SetTypeface(foodItemsTextView.Typeface, TypefaceStyle.Bold);
                                                                        foodItemsTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                                                                        foodItemsTextView.SetPadding(10, 10, 10, 10);
                                                                        foodItemsTextView.Text = _context.Resources.GetString(Resource.String.ebt_food_only);
                                                                        dialogBuilder.SetCustomTitle(foodItemsTextView);
                                                                        dialogBuilder.SetItems(new[] { _context.Resources.GetString(Resource.String.dialog_yes ),
                                            _context.Resources.GetString(Resource.String.dialog_no) },
                                                                            async (dontAskAgainSender, dontAskAgainE) =>
                                                                            {
                                                                                try
                                                                                {
                                                                                    Toast.MakeText(_context, _context.Resources.GetString(Resource.String.card_only_ebt_items), ToastLength.Long).Show();
                                                                                }
                                                                                catch (Exception ex)
                                                                                {
                                                                                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                                                                                }
                                                                                Helper.finalOrder.PaymentType = PaymentType.Ebt;
                                                                                Helper.LastSelectedCard = item;
                                                                                Helper.finalOrder.CardId = item.Id;
                                                                                if (dontAskAgainE.Which == 0)
                                                                                {
                                                                                    General.AskEbtBalance = false;
                                                                                }
                                                                                if (!_returnToOverView)
                                                                                {
                                                                                    CheckOuts();
                                                                                }
                                                                                else
                                                                                    _context.Finish();
                                                                            });
                                                                        dialogBuilder.Create().Show();
                                                                    }
                                                                }
                                                            });
                                                            builder2.Create().Show();
                                                    }
                                                }
                                                else
                                                {
                                                    // Balance checks are off, or the user declined them
                                                    // earlier, so EBT is recorded straight away and the
                                                    // flow continues.
                                                    Helper.finalOrder.PaymentType = PaymentType.Ebt;
                                                    Helper.LastSelectedCard = item;
                                                    Helper.finalOrder.CardId = item.Id;
                                                    if (!_returnToOverView)
                                                    {
                                                        CheckOuts();
                                                    }
                                                    else
                                                        _context.Finish();
                                                }
                                            }
                                        });
                                    builder.Create().Show();
                                }
                            }
                        }
                        else if (item.Id == "-3")
                        {
                            // PayPal row: only the payment type and ids are recorded, with no cart
                            // checks.
                            Helper.finalOrder.PaymentType = PaymentType.Paypal;
                            Helper.LastSelectedCard = item;
                            Helper.finalOrder.CardId = item.Id;
                            if (!_returnToOverView)
                            {
                                CheckOuts();
                            }
                            else
                                _context.Finish();
                        }
                        else if (item.Id == "-4")
                        {
                            // Cash-on-delivery row, recorded like PayPal.
                            Helper.finalOrder.PaymentType = PaymentType.CashOnDelivery;
                            Helper.LastSelectedCard = item;
                            Helper.finalOrder.CardId = item.Id;
                            if (!_returnToOverView)
                            {
                                CheckOuts();
                            }
                            else
                                _context.Finish();
                        }
                        else if (!string.IsNullOrEmpty(item.PaymentOptionId))
                        {
                            // Any other payment option takes its PaymentType from item.Type.
                            // Food-only options were handled by the EBT branch above.
                            Helper.finalOrder.PaymentType = item.Type;
                            Helper.LastSelectedCard = item;
                            if (!_returnToOverView)
                            {
                                CheckOuts();
                            }
                            else
                                _context.Finish();
                        }
                        else
                        {
                            // Everything else is treated as a saved card and referenced by its id.
                            Helper.finalOrder.PaymentType = PaymentType.Card;
                            Helper.LastSelectedCard = item;
                            Helper.finalOrder.CardId = item.Id;
                            if (!_returnToOverView)
                            {
                                CheckOuts();
                            }
                            else
                                _context.Finish();
                        }
                    };
                    viewHolder.cardContainer.Click += viewHolder.CardClickHandler;
                }

                // The remove button is wired on every bound row, in either mode. Its old handler
                // is dropped first, for the same recycling reason as the card handler.
                viewHolder.removeBtn.Clickable = true;
                if (viewHolder.RemoveClickHandler != null)
                    viewHolder.removeBtn.Click -= viewHolder.RemoveClickHandler;
                viewHolder.RemoveClickHandler = async (sender, e) =>
                {
                    // Checks connectivity before showing the dialog, since removal needs a server
                    // call.
                    if (!Helper.HasInternetConnectivity)
                    {
                        _context.Toast(_context.Resources.GetString(Resource.String.no_internet_error), ToastType.Error);
                        return;
                    }

                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(_context);
                    {
                        TextView textView = new TextView(_context);
                        textView.SetTypeface(textView.Typeface, TypefaceStyle.Bold);
                        textView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                        textView.SetPadding(10, 10, 10, 10);
                        textView.Text = _context.Resources.GetString(Resource.String.question_remove_card);
                        builder.SetCustomTitle(textView);
                        builder.SetItems(new[] { _context.Resources.GetString(Resource.String.dialog_yes),
                            _context.Resources.GetString(Resource.String.dialog_no) },
                            
                            async (sender2, e2) =>
                            {
                                // Only the entry at index 1 starts the deactivation. It logs the
                                // interaction and awaits DeleteCard, and index 0 does nothing.
                                if (e2.Which == 1)
                                {
                                    DataServices.RegisterInteraction(Core.Client.Enums.InteractionType.RemovedPayment);
                                    await DeleteCard(item.Id);
                                }
                            });
                        builder.Create().Show();
                    }
                };
                viewHolder.removeBtn.Click += viewHolder.RemoveClickHandler;
            }
            catch { }
        }

        /// <summary>
        /// Reports 0 when Cards is null so RecyclerView can bind before a list is assigned.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (Cards != null)
                    return Cards.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Caches the row's views once per inflated row. It also keeps the current handlers so
        /// OnBindViewHolder can unsubscribe them on rebind. With a null view every field stays
        /// null.
        /// </summary>
        public class CardViewHolder : RecyclerView.ViewHolder
        {

            public UserCard card;
            public TextView fundingLbl;
            public TextView removeBtn;
            public TextView nameLbl, expLbl;
            public CustomImageViewAsync imageView;
            public View expiredMask;
            public RelativeLayout cardContainer;
            /// <summary>
            /// Kept on the holder because a lambda can only be removed from Click through the same
            /// delegate instance that was added.
            /// </summary>
            public EventHandler CardClickHandler;
            public EventHandler RemoveClickHandler;

            public CardViewHolder(View view) : base(view)
            {
                if (view != null)
                {
                    cardContainer = view.FindViewById<RelativeLayout>(Resource.Id.cardContainer);
                    imageView = view.FindViewById<CustomImageViewAsync>(Resource.Id.imageView);
                    nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbl);
                    expLbl = view.FindViewById<TextView>(Resource.Id.expLbl);
                    fundingLbl = view.FindViewById<TextView>(Resource.Id.fundingLbl);
                    removeBtn = view.FindViewById<TextView>(Resource.Id.removeBtn);
                    expiredMask = view.FindViewById(Resource.Id.expiredMask);
                }
            }
        }


        /// <summary>
        /// Moves on from payment selection. When the first location of the selected business
        /// requires it, the order is sent to the server in a GetOrderOutsRequest first. Locations
        /// must hold at least one entry.
        /// </summary>
        async void CheckOuts()
        {
            if(Helper.LastSelectedBusiness.Locations[0].ValidateOutsBeforeCheckout)
            {
                // Rebuilds the order's item list from the cart on every call, so repeated
                // selections do not pile up items.
                Helper.finalOrder.Items = new List<OrderItemModel>();
                foreach (var i in Helper.globalCartItemsList)
                {
                    // small is true for a fractional amount: for example 2.25 gives 0.25 > 0,
                    // while 3.0 gives 0.
                    bool small = i.Amount - Math.Floor(i.Amount) > 0;
                    // Weighed items and fractional amounts are copied as one line with the full
                    // amount. Whole amounts are split into single units, so Amount 3 becomes three
                    // lines of Amount 1.
                    if ((i.HasRandomWeight || !string.IsNullOrEmpty(i.WeightDescriptor)) || small)
                    {
                        Helper.finalOrder.Items.Add(new OrderItemModel
                        {
                            Amount = i.Amount,
                            StateTaxPct = i.StateTaxPct,
                            MunTaxPct = i.MunTaxPct,
                            BusinessId = i.BusinessId,
                            Description = i.Description,
                            InternalDescription = i.InternalDescription,
                            MaxQuantity = i.MaxQuantity,
                            ItemId = i.ItemId,
                            ItemImage = i.ItemImage,
                            MunicipalTax = i.MunicipalTax,
                            isEBT = i.isEBT,
                            Name = i.Name,
                            Price = i.Price,
                            PriceDescription = i.PriceDescription,
                            PriceMethod = i.PriceMethod,
                            SpecialInstruction = i.SpecialInstruction,
                            PriceMethodText = i.PriceMethodText,
                            PriceWithTax = i.PriceWithTax,
                            StateTax = i.StateTax,
                            TaxRule = i.TaxRule,
                            WeightType = i.WeightType,
                            WeightDescriptor = i.WeightDescriptor,
                            HasRandomWeight = i.HasRandomWeight,
                            IsAlcoholicBeverage = i.IsAlcoholicBeverage,
                            RequiresId = i.RequiresId,
                            Brand = i.Brand
                        });
                    }
                    else
                    {
                        // The cast drops nothing here, because this branch only sees whole
                        // amounts.
                        var count = (int)i.Amount;
                        for (var c = 0; c < count; c++)
                        {
                            Helper.finalOrder.Items.Add(new OrderItemModel
                            {
                                Amount = 1,
                                StateTaxPct = i.StateTaxPct,
                                MunTaxPct = i.MunTaxPct,
                                BusinessId = i.BusinessId,
                                Description = i.Description,
                                InternalDescription = i.InternalDescription,
                                MaxQuantity = i.MaxQuantity,
                                ItemId = i.ItemId,
                                ItemImage = i.ItemImage,
                                MunicipalTax = i.MunicipalTax,
                                isEBT = i.isEBT,
                                SpecialInstruction = i.SpecialInstruction,
                                Name = i.Name,
                                Price = i.Price,
                                PriceDescription = i.PriceDescription,
                                PriceMethod = i.PriceMethod,
                                PriceMethodText = i.PriceMethodText,
                                PriceWithTax = i.PriceWithTax,
                                StateTax = i.StateTax,
                                TaxRule = i.TaxRule,
                                WeightDescriptor = i.WeightDescriptor,
                                HasRandomWeight = i.HasRandomWeight,
                                IsAlcoholicBeverage = i.IsAlcoholicBeverage,
                                RequiresId = i.RequiresId,
                                Brand = i.Brand
                            });
                        }
                    }
                }
                try
                {
                    // The loading indicator brackets the request. If SendAsync throws, StopLoading
                    // is skipped and the catch below opens the overview.
                    _context.StartLoading();
                    var response = await Helper._fenvolixService.SendAsync<GetOrderOutsRequest, FenvolixPageData<string>>(new GetOrderOutsRequest(Helper.finalOrder));
                    _context.StopLoading();
                    // Navigation happens only for a success status with an empty Error. Any other
                    // response starts no activity.
                    if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                    {

                        // An empty result list goes straight to the overview. Otherwise the
                        // results are passed to OutsActivity as a JSON string under "outsIds".
                        if (response.DeserializedResponse.Data.Results.Count == 0)
                        {
                            Intent onlinePayment = new Intent(_context, typeof(OverviewActivity));
                            _context.StartActivity(onlinePayment);
                        }
                        else
                        {
                            Intent i = new Intent(_context, typeof(OutsActivity));
                            i.PutExtra("outsIds", JsonConvert.SerializeObject(response.DeserializedResponse.Data.Results));
                            _context.StartActivity(i);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a null response or data, falls back to the overview
                    // so the user can still continue.
                    Intent onlinePayment = new Intent(_context, typeof(OverviewActivity));
                    _context.StartActivity(onlinePayment);
                }
            }
            else
            {
                // Without server validation the overview opens directly.
                Intent onlinePayment = new Intent(_context, typeof(OverviewActivity));
                _context.StartActivity(onlinePayment);
            }
            
        }

        /// <summary>
        /// Deactivates one saved payment by id. On success, PaymentMethodsActivity is started again
        /// without animation and the current screen is finished, so the list reloads from fresh
        /// data.
        /// </summary>
        async System.Threading.Tasks.Task DeleteCard(string paymentId)
        {
            try
            {
                // An empty id is ignored without a message. A null id does not match here and is
                // passed on to the service.
                if(paymentId == string.Empty)
                    return;

                var success = await DataServices.DeactivateCustomerCard(paymentId);

                // A false result keeps the screen as it is and shows the generic error. Thrown
                // exceptions show the server error instead.
                if (success)
                {
                    _context.Toast(_context.Resources.GetString(Resource.String.card_removed), ToastType.Success);
                    Intent showPayment = new Intent(_context, typeof(PaymentMethodsActivity));
                    showPayment.AddFlags(ActivityFlags.NoAnimation);
                    _context.StartActivity(showPayment);
                    _context.Finish();
                }
                else
                    _context.Toast(_context.Resources.GetString(Resource.String.error_generic), ToastType.Error);
            }
            catch (Exception ex)
            {
                _context.Toast(_context.Resources.GetString(Resource.String.server_error), ToastType.Error);
            }
        }
    }
}
