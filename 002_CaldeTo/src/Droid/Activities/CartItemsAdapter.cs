/*
 * Binds entries of the shared Helper.globalCartItemsList to cart rows, filling labels, an image
 * and a nested list of instruction, sides and add-ons. The note button edits the item's special
 * instruction. The plus and minus buttons change Amount by one pound or by StepAmount and refresh
 * totals through the activity, then save the cart and send interaction and cloud cart requests on
 * a worker thread. A holder's Clicked flag, cleared by ClearClickedLater, drops taps during the
 * 500 ms after one is handled. Deleting an item needs a dialog choice and then rebinds every row.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;using FFImageLoading;
using FFImageLoading.Transformations;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Droid.Fragments;
using System.Threading.Tasks;
using CaldeTo.Droid.Helpers;
using System.Collections.ObjectModel;
using FFImageLoading.Work;
using Android.OS;
using Android.Text;
using Android.Graphics;
using Android.Util;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities {
	public class CartItemsAdapter : RecyclerView.Adapter {
		/// <summary>
		/// Activity that supplies fonts, toasts, string resources, cart totals and the cart badge.
		/// </summary>
		SyvatorActivity _context;
		/// <summary>
		/// Keyed by holder instance; an entry is overwritten on each bind and never removed, so it
		/// holds one handler per holder ever bound.
		/// </summary>
		private readonly Dictionary<CartItemViewHolder, EventHandler> _noteHandlers = new Dictionary<CartItemViewHolder, EventHandler>();

		public CartItemsAdapter(SyvatorActivity context) => _context = context;

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
			// attachToRoot is false because RecyclerView attaches the row itself; parent is passed
			// only so the layout params of the row apply.
			var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cartItemRow, parent, false);
			var vh = new CartItemViewHolder(itemView);
			return vh;
			}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {

            try
			{
                var vh = holder as CartItemViewHolder;
                // Position indexes the global list directly, so the list and ItemCount must agree;
                // an out-of-range index throws and is caught at the end of this method.
                var item = Helper.globalCartItemsList[position];

                // The holder is pointed at the item bound now, so sides, add-ons and labels all
                // come from the current item.
                vh._item = item;
				
                // A fresh, empty options adapter per bind keeps a recycled holder from showing the
                // options of its previous item.
                vh.optionsAdapter = new CartItemOptionAdapter(_context, new ObservableCollection<(string, decimal, string)>());

                var layoutManager = new LinearLayoutManager(_context, LinearLayoutManager.Vertical, false);
                vh.optionsLayout.SetLayoutManager(layoutManager);
                vh.optionsLayout.SetAdapter(vh.optionsAdapter);

                vh.noteBtn.Typeface = _context.FontAwesomeFont;
                vh.noteBtn.Text = FontAwesome.FAStickyNoteO;
                vh.noteBtn.Visibility = ViewStates.Visible;
                // The handler from the previous bind is removed before the new one is added, so a
                // recycled holder runs one handler per tap.
                if (_noteHandlers.TryGetValue(vh, out var oldNoteHandler))
                    vh.noteBtn.Click -= oldNoteHandler;
                // The prompt is prefilled with the current instruction; OK stores the trimmed text
                // on the captured item, and Cancel leaves it as it was. The options list shows the
                // new text only after the row is bound again.
                EventHandler noteHandler = async (sender, e) => {
                    if (vh.noteBtn.Visibility == ViewStates.Visible){
                        var result = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(new Acr.UserDialogs.PromptConfig()
                            .SetTitle(_context.Resources.GetString(Resource.String.other_instruction))
                            .SetText(item.SpecialInstruction)
                            .SetCancelText(_context.Resources.GetString(Resource.String.app_cancel)));

                        if (result.Ok){
                            item.SpecialInstruction = result.Text.Trim();
                            vh._item = item;
                        }
                    }
				};
                // Stored so the next bind of this holder can detach this handler.
                _noteHandlers[vh] = noteHandler;
                vh.noteBtn.Click += noteHandler;

                // The plus and minus handlers look up the current cart entry by this text, so it
                // must hold the ItemId.
                vh.id.Text = item.ItemId;
                vh.nameLbl.Text = item.Brand;
                vh.descriptionLbl.Text = item.Name + " " + item.Description;
                vh.priceLbl.Text = item.Price.ToString("C");
                // Up to five decimals with trailing zeros dropped: 2.50 shows "2.5" and 3 shows
                // "3". Both buttons parse this text back to get the current quantity.
                vh.amountLbl.Text = item.Amount.ToString("0.#####");

                ImageService.Instance.LoadUrl(item.ItemImage)
                    .LoadingPlaceholder("basket", ImageSource.Filepath)
                    .Into(vh.imageView);
                vh.imageView.DataLocationUri = item.ItemImage;
                
                // Rows of the options list come in order: instruction, sides, then add-ons; only
                // add-ons carry a price.
                if (!string.IsNullOrEmpty(item.SpecialInstruction)){
                    vh.optionsAdapter.Options.Add((item.SpecialInstruction, 0m, ""));
				}

                if (vh._item.Sides != null && vh._item.Sides.Count > 0){
                    foreach (var side in vh._item.Sides){
                        vh.optionsAdapter.Options.Add((side.Name, 0m, side.ItemImage));
					}
				}

                if (vh._item.AddOns != null && vh._item.AddOns.Count > 0){
                    foreach (var addOn in vh._item.AddOns){
                        vh.optionsAdapter.Options.Add((addOn.Name, addOn.Price, addOn.ItemImage));
					}
				}

                // One refresh after all entries are added, rather than one per entry.
                vh.optionsAdapter.NotifyDataSetChanged();

                vh.plusButton.Visibility = ViewStates.Visible;
                vh.minusButton.Visibility = ViewStates.Visible;

                vh.plusButton.Typeface = _context.FontAwesomeFont;
                vh.minusButton.Typeface = _context.FontAwesomeFont;
                vh.plusButton.Text = FontAwesome.FAPlus;
                vh.minusButton.Text = FontAwesome.FAMinus;

                vh.plusButton.Click += (sender, e) => {
					// Falls back to the item captured at bind when no entry has this ItemId.
					OrderItemModel tempItem = Helper.globalCartItemsList.FirstOrDefault(i => i.ItemId == vh.id.Text);
					if (tempItem == null)
						tempItem = item;

					if (vh.Clicked)
						return;

					vh.Clicked = true;
					// Offline taps change nothing but still start the 500 ms wait before Clicked
					// clears.
					if (!Helper.HasInternetConnectivity) {
						_context.Toast(Resource.String.global_no_internet_connection, ToastType.Error);
						ClearClickedLater(vh);
						return;
					}

					// The first space-separated token of the label is parsed with the current
					// culture, so the displayed value, not Amount, is the starting point.
					var newQuantity = decimal.Parse(vh.amountLbl.Text.Split(' ')[0]);

					bool quantityIsOverRange;
					// Example: a pound item at 5 with MaxQuantity 5.7 becomes 6, which exceeds
					// floor 5, so it is rejected; an item with StepAmount 0.5 at 2.5 and
					// MaxQuantity 3 becomes 3.0, which is allowed.
					if (tempItem.HasRandomWeight && tempItem.WeightType == RandomWeightType.LB) {
						newQuantity += 1.0m;
						quantityIsOverRange = newQuantity > Math.Floor(tempItem.MaxQuantity);
                    }
                    else {
						newQuantity += tempItem.StepAmount;
						quantityIsOverRange = newQuantity > Math.Floor(tempItem.MaxQuantity);
					}

					//If the new quantity is over the max quantity
					if (quantityIsOverRange) {
						// For pound items the toast shows the floored maximum, 5.7 as 5, and
						// MaxQuantity is restored right after.
						var max = tempItem.MaxQuantity;
						if (tempItem.HasRandomWeight && tempItem.WeightType == RandomWeightType.LB)
							tempItem.MaxQuantity = Math.Floor(tempItem.MaxQuantity);

						_context.Toast(string.Format(_context.Resources.GetString(Resource.String.exceed_max_quantity_cart), tempItem.MaxQuantity), ToastType.Info);
						tempItem.MaxQuantity = max;
                    }
                    else {
						vh.amountLbl.Text = newQuantity.ToString("0.#####");
						tempItem.Amount = newQuantity;

                        _context.UpdateCartTotals();

						//Update quantity in db
						Task.Run(async () => {

							// The save and the requests run off the UI thread; connectivity is
							// checked again below because it may have changed since the tap.
							General.SaveCart();

							//Quantity increase - log interaction
							var interaction = new MenuItemInteraction() {
								Type = InteractionType.AddToCart,
								MenuItemId = tempItem.ItemId
							};

							if (Helper.HasInternetConnectivity) {
								try {
									await Helper._fenvolixService.SendAsync(new CreateMenuItemInteractionRequest(interaction));
									// The cloud cart is sent the step of this tap, not the new
									// total: one pound for pound-weighed items, else StepAmount.
									await Helper._fenvolixService.SendAsync(new AddCloudCartItemRequest(Helper.LastSelectedBusiness.Id, tempItem.ItemId, tempItem.HasRandomWeight && tempItem.WeightType == RandomWeightType.LB ? 1.0m : tempItem.StepAmount));

									//Facebook
                                    try {
                                        // A failure while logging this event ends the task
                                        // silently, while a failure in either request above is
                                        // tracked and skips the event.
                                        var logger = Xamarin.Facebook.AppEvents.AppEventsLogger.NewLogger(_context);
                                        var bundle = new Bundle();
                                        bundle.PutString("ItemId", tempItem.ItemId);
                                        bundle.PutString("StoreId", Helper.LastSelectedBusiness.Id);
                                        bundle.PutString("UserId", Helper._fenvolixService.CurrentState.Profile.Id);
                                        bundle.PutString("ItemName", tempItem.Brand + " " + tempItem.Name + " " + tempItem.Description);
                                        bundle.PutString("StoreName", Helper.LastSelectedBusiness.Name);
                                        logger.LogEvent(Xamarin.Facebook.AppEvents.AppEventsConstants.EventNameAddedToCart, bundle);
									}
									catch(Exception) {
                                        return;
									}
								}
								catch (Exception ex) {
									Crashes.TrackError(ex);
									return;
                                }
							
                            }
						});
					}

					// Runs on every path past the guards, including a rejected over-maximum tap.
					_context.UpdateCartTotals();

					vh._item = tempItem;
                    ClearClickedLater(vh);
				};

                // Unlike plus, Clicked is set before the cart entry is looked up.
                vh.minusButton.Click += (sender, e) => {
					if (vh.Clicked)
						return;

					vh.Clicked = true;
					OrderItemModel tempItem = Helper.globalCartItemsList.FirstOrDefault(i => i.ItemId == vh.id.Text);
					if (tempItem == null)
						tempItem = item;

					if (!Helper.HasInternetConnectivity) {
						_context.Toast(Resource.String.global_no_internet_connection, ToastType.Error);
						ClearClickedLater(vh);
						return;
					}
					// Example: a pound item at 1 goes to 0, below 1, so it is removed; an item
					// with StepAmount 1 and MinQuantity 1 at 1 goes to 0, below MinQuantity, and
					// is removed too.
					var isRemoving = false;
					var newQuantity = decimal.Parse(vh.amountLbl.Text.Split(' ')[0]);
					if (tempItem.HasRandomWeight && tempItem.WeightType == RandomWeightType.LB) {
						newQuantity -= 1.0m;
						isRemoving = newQuantity < 1.0m;
                    }
                    else {
						newQuantity -= tempItem.StepAmount;
						isRemoving = newQuantity < tempItem.MinQuantity;
					}

					if (isRemoving) {
						var builder = new AlertDialog.Builder(_context);

						//create a new TextView to set the typeface 
						var title = new TextView(_context);
						//set the typeface to bold 
						title.SetTypeface(title.Typeface, TypefaceStyle.Bold);
						//optional to make the title more grabbing for attention 
						title.SetTextSize(ComplexUnitType.Sp, 18);
						// Padding values are in pixels.
						title.SetPadding(10, 10, 10, 10);
						title.Text = _context.Resources.GetString(Resource.String.delete_item);
						builder.SetCustomTitle(title);

						// Index 0 (go back) does nothing; only index 1 deletes.
						builder.SetItems(new string[] { _context.Resources.GetString(Resource.String.app_goback), _context.Resources.GetString(Resource.String.app_delete) }, (sender2, e2) => {
							if (e2.Which == 1) {
								// Removal is by reference first; if that instance is not in the
								// list, the first entry with the same ItemId is removed instead.
								var removed = Helper.globalCartItemsList.Remove(tempItem);

								if (!removed) {
									var wrapped = Helper.globalCartItemsList.Where(i => i.ItemId == tempItem.ItemId).FirstOrDefault();
									removed = Helper.globalCartItemsList.Remove(wrapped);
								}

								_context.HandleCartBadge();
								Task.Run(async () => {
									try {
										General.SaveCart();

										//Remove Item - log interaction
										var interaction = new MenuItemInteraction() {
											Type = InteractionType.RemoveFromCart,
											MenuItemId = tempItem.ItemId
										};

										if (Helper.HasInternetConnectivity) {
											await Helper._fenvolixService.SendAsync(new CreateMenuItemInteractionRequest(interaction));
											// The second argument is true here and false for a
											// one-step decrease.
											await Helper._fenvolixService.SendAsync(new RemoveCloudCartItemRequest(tempItem.ItemId, true));
										}
									}
									catch (Exception ex) {
										Crashes.TrackError(ex);
									}
								});

								_context.UpdateCartTotals();
								// Every row is rebound because positions after the removed item
								// shift.
								NotifyDataSetChanged();
							}
						});
						// While the dialog is open, the label and Amount keep the old quantity.
						builder.Create().Show();
					}
					else {
						vh.amountLbl.Text = newQuantity.ToString("0.#####");
						tempItem.Amount = newQuantity;
						_context.UpdateCartTotals();
						Task.Run(async () => {
							General.SaveCart();

							//Quantity decrease - log interaction
							var interaction = new MenuItemInteraction() {
								Type = InteractionType.RemoveFromCart,
								MenuItemId = tempItem.ItemId
							};

							if (Helper.HasInternetConnectivity) {
								try {
									await Helper._fenvolixService.SendAsync(new CreateMenuItemInteractionRequest(interaction));
									await Helper._fenvolixService.SendAsync(new RemoveCloudCartItemRequest(tempItem.ItemId, false));
								}
								catch (Exception ex) {
									Crashes.TrackError(ex);
                                }
                            }
                        });
                    }

                    // Runs straight after the dialog is shown, before any choice is made.
                    _context.UpdateCartTotals();

                    vh._item = tempItem;
                    ClearClickedLater(vh);
				};

			} catch (Exception ex) {
				// A failure here is reported, and the row keeps whatever fields were set before
				// it.
				Crashes.TrackError(ex);
			} //end try/catch		
        }

		/// <summary>
		/// Clears the holder's Clicked 500 ms later on a worker thread, which spaces out taps.
		/// </summary>
		static void ClearClickedLater(CartItemViewHolder vh) {
			// Clicked is written from a worker thread while the UI thread reads it.
			Task.Run(() => {
				System.Threading.Thread.Sleep(500);
				vh.Clicked = false;
			});
		}

		/// <summary>
		/// Read live from the global list, so changes to it need a notify call to keep rows and
		/// count in step.
		/// </summary>
		public override int ItemCount => Helper.globalCartItemsList.Count;
	}
}
