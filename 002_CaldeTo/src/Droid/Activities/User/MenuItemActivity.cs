/*
 * Shows the detail screen for the menu item held in the shared Helper.LastSelectedMenuItem, with
 * the top bar titled by the last selected business. OnCreate chooses a layout by the item's
 * template and records a MenuItem interaction. It then fills the labels, image, instructions box,
 * related-items list and add button. Tapping the image opens MenuItemImageActivity, which reads
 * the same shared item. Related items load on a background task and replace a placeholder adapter.
 * OnResume passes the item captured in OnCreate to InitOrderItem, and OnStop and OnResume toggle
 * _left.
 */
using System;
using Android.OS;
using Android.App;
using Android.Graphics;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using CaldeTo.Droid.Helpers;
using Android.Content;
using CaldeTo.Core.Helpers;
using Android.Runtime;
using Android.Graphics.Drawables;
using Android.Views;
using FFImageLoading.Transformations;
using CaldeTo.Droid.Fragments;
using RoundedCornersTransformation = FFImageLoading.Transformations.RoundedCornersTransformation;
using FFImageLoading;
using System.Collections.Generic;
using CaldeTo.Core.Client.Models;
using System.Collections.ObjectModel;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Helpers;
using CaldeTo.Core.Data;
using System.Threading.Tasks;
using FFImageLoading.Work;

namespace CaldeTo.Droid.Activities.User {
    [Activity(Label = "Syvator ToGo")]
    public class MenuItemActivity : SyvatorActivity {
        /// <summary>
        /// Reference to the shared selected item, taken in OnCreate. Android calls OnResume only
        /// after OnCreate, so InitOrderItem receives the value set there; the related-items query
        /// and the add popup also use it.
        /// </summary>
        private MenuItem _item;
        /// <summary>
        /// Set to true in OnStop and back to false in OnResume.
        /// </summary>
        private bool _left;
        /// <summary>
        /// Kept as a field so the add-button handler reads the text as it is at click time, not at
        /// setup time.
        /// </summary>
        private EditText instructionsInput;
        public Button AddButton { get; set; }

        /// <summary>
        /// The title is read when the activity is constructed. If no business is selected, the
        /// exception goes to AppCenter Crashes and the title stays unset.
        /// </summary>
        public MenuItemActivity() {
            Android.Util.Log.Info("CHECK-TAG", "Initializing Activity");
            this.ShowBackButton = true;
            this.ShowTopBar = true;
            this.ShowProfile = false;
            try {
                this.BarTitleString = CaldeTo.Core.Helpers.Helper.LastSelectedBusiness.ShortName;
            } catch (System.Exception error) {
                Crashes.TrackError(error);
            }
        }

        protected override void OnStop() {
            try {
                base.OnStop();
                _left = true;
            } catch (System.Exception error) {
                Crashes.TrackError(error);
            }
        }

        /// <summary>
        /// Runs after OnCreate and again each time the screen returns to the foreground, for
        /// example after the image viewer closes, so the order item is reinitialized each time.
        /// </summary>
        protected override void OnResume() {
            Android.Util.Log.Info("CHECK-TAG", "Intent On Resume");
            try {
                base.OnResume();
                _left = false;
                this.InitOrderItem(this._item);

            } catch (System.Exception error) {
                Crashes.TrackError(error);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState) {
            try {
                base.OnCreate(savedInstanceState);

                if (CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem != null) {
                    // A StepAmount of 0 is rewritten to 1 on the shared item itself, so every
                    // later reader of LastSelectedMenuItem sees 1 as well.
                    if (CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.StepAmount == 0) {
                        CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.StepAmount = 1;
                    }

                    this._item = CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem;
                } else {
                    this.Finish();
                }

                View test = null;
                // The WineBot template has its own layout. The views looked up later differ by
                // branch: WineLbl and BottlesOpenedLbl for WineBot, WinnerContainer otherwise.
                if (CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.Template == CaldeTo.Core.Client.Enums.ItemTemplate.WineBot) {
                    test = this.LayoutInflater.Inflate(Resource.Layout.content_menuitemwinebot, null, false);
                } else {
                    test = this.LayoutInflater.Inflate(Resource.Layout.content_menuitem, null, false);
                }

                ContentView.AddView(test);

                CaldeTo.Core.Client.Enums.InteractionType type = CaldeTo.Core.Client.Enums.InteractionType.MenuItem;
                // Business name, business id and item id are attached to the interaction record,
                // keyed by these fixed names.
                var props = new Dictionary<string, string>();
                props.Add("BusinessName", CaldeTo.Core.Helpers.Helper.LastSelectedBusiness.Name);
                props.Add("BusinessId", CaldeTo.Core.Helpers.Helper.LastSelectedBusiness.Id);
                props.Add("ItemId", this._item.Id);
                DataServices.RegisterInteraction(type, props, null);

                // OnCreate already runs on the UI thread, so Android runs this action right away
                // rather than queuing it. Any exception inside it reaches the catch at the end,
                // which reports it, shows an error toast and closes the screen.
                this.RunOnUiThread(async () => {
                    try {
                        if (CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.Template == CaldeTo.Core.Client.Enums.ItemTemplate.WineBot) {
                            var winelbl = this.FindViewById<TextView>(Resource.Id.WineLbl);
                            var bottlesopened = this.FindViewById<TextView>(Resource.Id.BottlesOpenedLbl);
                            bottlesopened.Text = CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.Description2;
                            winelbl.Text = CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.Description3;
                        } else {
                            var winebotrec = this.FindViewById<LinearLayout>(Resource.Id.WinnerContainer);
                            // Outside the WineBot layout, the recommendation container shows only
                            // when the item's WineBotRecommended flag is set.
                            if (CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.WineBotRecommended) {
                                winebotrec.Visibility = ViewStates.Visible;
                            } else {
                                winebotrec.Visibility = ViewStates.Gone;
                            }
                        }

                        // The loading indicator brackets the view setup. On the error path
                        // StopLoading is not reached and the screen closes instead.
                        this.StartLoading();
                        this.AddButton = this.FindViewById<Button>(Resource.Id.addButton);
                        var brandLbl = this.FindViewById<TextView>(Resource.Id.BrandLbl);
                        var nameLbl = this.FindViewById<TextView>(Resource.Id.NameLbl);
                        var priceLbl = this.FindViewById<TextView>(Resource.Id.priceLbl);
                        brandLbl.Text = CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.Brand;
                        nameLbl.Text = CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.Name + " " + CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.Description;
                        // Only the first pricing entry is shown. An empty ItemPricings list throws
                        // here and ends in the error toast.
                        priceLbl.Text = CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.ItemPricings[0].FormattedPrice;
                        if (CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.HasRandomWeight) {
                            RandomWeightType weight = CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.WeightType;
                            string scale = weight.ToString();
                            // Random-weight items get a unit suffix. Unit shows "EA" when the
                            // profile language is English and "CU" otherwise; any other weight
                            // type shows its enum name. A formatted price P with Unit in English
                            // becomes "P/EA".
                            if (CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit) {
                                scale = CaldeTo.Core.Helpers.Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? "EA" : "CU";
                            }
                            priceLbl.Text += "/" + scale;
                        }

                        // Loaded once here and handed to both adapters created below.
                        var font = Android.Graphics.Typeface.CreateFromAsset(Application.Assets, "FontAwesome.otf");

                        var imageItem = this.FindViewById<CustomImageViewAsync>(Resource.Id.itemImage);

                        // The image is a square half the screen width, so a 1080-pixel-wide screen
                        // gives a 540 by 540 image.
                        imageItem.LayoutParameters.Height = MainApplication.ScreenWidth / 2;
                        imageItem.LayoutParameters.Width = MainApplication.ScreenWidth / 2;
                        imageItem.DataLocationUri = CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.ImageThumbnail;

                        FFImageLoading.ImageService.Instance.LoadUrl(CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.ImageThumbnail)
                        .LoadingPlaceholder("placeholder_item")
                        .Into(imageItem);

                        // Local flag captured by the click closure. After a tap, further taps are
                        // ignored until the GeneralTimer, created with 1000 and 1000, clears the
                        // flag in its Finish callback, so one tap opens one viewer.
                        bool Clicked = false;

                        imageItem.Click += delegate (object sender, EventArgs e) {
                            if (Clicked) {
                                return;
                            }
                            Clicked = true;
                            Intent intent = null;

                            intent = new Intent(this, typeof(MenuItemImageActivity));
                            StartActivity(intent);

                            GeneralTimer _timer = new GeneralTimer(1000, 1000);
                            _timer.Finish += delegate () {
                                Clicked = false;
                                return true;
                            };
                            _timer.Start();

                        };



                        this.instructionsInput = this.FindViewById<EditText>(Resource.Id.instructionsInput);
                        var instructionsLbl = this.FindViewById<TextView>(Resource.Id.instructionsLbl);

                        // When instructions are not required, the input and its label are hidden.
                        // The input still exists, so the add handler reads its empty text.
                        if (!CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.RequiresInstructions) {
                            this.instructionsInput.Visibility = ViewStates.Gone;
                            instructionsLbl.Visibility = ViewStates.Gone;
                        }

                        try {
                            var itemsContainer = this.FindViewById<RecyclerView>(Resource.Id.itemList);
                            // A single blank item gives the RecyclerView an adapter and a
                            // horizontal layout manager before real data arrives. The list and its
                            // label stay invisible until related items load.
                            var dump = new System.Collections.ObjectModel.ObservableCollection<CaldeTo.Core.Client.Models.MenuItem>() { new Core.Client.Models.MenuItem() {
                            Brand = "",
                            Name = "",
                            Description = "",
                            ImageThumbnail = "",
                            ImageUrl = "",
                            ItemPricings = new List<MenuItem.ItemPricing>() {} }
                        };
                            var adapter = new MenuItemMenuItemAdapter(dump, font, false, this);
                            var layoutManager = new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false);
                            itemsContainer.SetLayoutManager(layoutManager);
                            itemsContainer.SetAdapter(adapter);
                            itemsContainer.Visibility = ViewStates.Invisible;
                            var relatedLbl = this.FindViewById<TextView>(Resource.Id.relatedLbl);
                            relatedLbl.Visibility = ViewStates.Invisible;
                            // The fetch runs off the UI thread and is not awaited. If it returns
                            // no items, the list and label simply stay invisible; failures only go
                            // to Crashes.
                            _ = Task.Run(async () => {
                                try {
                                    var relatedItems = await DataServices.RelatedItems(CaldeTo.Core.Helpers.Helper.LastSelectedBusiness.Id, this._item.Id);

                                    if (relatedItems.Count > 0) {
                                        // Adapters and views must be touched on the UI thread. The
                                        // captured adapter and layoutManager variables are
                                        // replaced, and the list and label become visible.
                                        this.RunOnUiThread(() => {
                                            try {
                                                adapter = new MenuItemMenuItemAdapter(relatedItems, font, false, this);
                                                layoutManager = new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false);
                                                itemsContainer.SetLayoutManager(layoutManager);
                                                itemsContainer.SetAdapter(adapter);
                                                itemsContainer.Visibility = ViewStates.Visible;
                                                relatedLbl.Visibility = ViewStates.Visible;
                                            } catch (Exception error) {
                                                Crashes.TrackError(error);
                                            }
                                        });
                                    }
                                } catch (Exception error) {
                                    Crashes.TrackError(error);
                                }
                            });
                        } catch (Exception error) {
                            Crashes.TrackError(error);
                        }


                        AddButton.Visibility = ViewStates.Visible;
                        // Each click shows the add popup and then appends the current input to the
                        // shared order item's SpecialInstruction. With an existing "no ice" and
                        // input "lemon", the result is "no ice, lemon"; with nothing stored, it is
                        // just "lemon". Repeated clicks append again.
                        this.AddButton.Click += (sender, e) => {
                            this.ShowAddPopup(this._item);
                            CaldeTo.Core.Helpers.Helper.OrderItem.SpecialInstruction = string.IsNullOrEmpty(CaldeTo.Core.Helpers.Helper.OrderItem.SpecialInstruction) ? instructionsInput.Text : CaldeTo.Core.Helpers.Helper.OrderItem.SpecialInstruction + ", " + instructionsInput.Text;
                        };

                        this.StopLoading();
                    } catch (System.Exception error) {
                        // Reports the error, shows MenuLoadError and closes the screen, so a
                        // half-filled detail view is not left open.
                        this.RunOnUiThread(() => {
                            Crashes.TrackError(error);
                            this.Toast(Resource.String.MenuLoadError, ToastType.Error);
                            this.Finish();
                        });
                    }
                });
            } catch (System.Exception) {
            }
        }
    }
}
