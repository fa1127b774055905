/*
 * Shows an animated letter intro when the app is launched or opened from a link, then decides
 * which screen comes next and hands off to it. OnCreate stores any payment result passed in the
 * intent, or else the path of the opening link, and binds the letter views. Every OnResume replays
 * the intro through SlideFade and Spring, and only after the last letter settles does it run
 * InitApp. InitApp works on background tasks and posts view, permission and payment work back with
 * RunOnUiThread. It sends signed-in users to StartActivity after loading their data and everyone
 * else to HomeActivity, always through FadeOut. OnPause sets _stopped so a pass that finishes
 * while paused skips the handoff.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AthMovil.Checkout.Objects;
using CaldeTo.Core.Client;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.Shared;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using Activity = Android.App.Activity;
using Uri = Android.Net.Uri;

namespace CaldeTo.Droid
{
    /// <summary>
    /// Marked as the launcher and registered for browsable VIEW links on the http scheme, so the
    /// screen opens both from the home screen and from matching web links; the path of such a link
    /// is kept in Helper.Redirect.
    /// </summary>
    [Activity(Label = "@string/app_name",  MainLauncher = true, 
        Theme = "@style/SplashTheme", Icon = "@drawable/app_icon")]
    [IntentFilter(new[] { Intent.ActionView }, 
        Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault },
        DataScheme = "http", DataHost = "caldeto.example", DataPath = "/apps")] 
    public class SplashActivity : Activity
    {
        // Payment result JSON from the "paymentResult" extra. When it is non-empty, InitApp takes
        // the payment route. It is set to null when that route fails, so the rerun falls through
        // to the cart route.
        private string _tempJson;
        // The letter views are revealed by SlideFade in the order e, c, bigO, n, o; bigOFilled and
        // circle stay out of the way until FadeOut swaps them in.
        private CustomImageView e;
        private CustomImageView c;
        private CustomImageView bigO;
        private CustomImageView n;
        private CustomImageView o;
        private CustomImageView bigOFilled;
        // Scaled up in FadeOut to cover the screen, which needs clipping switched off on its
        // ancestors.
        private View circle;
        // Set in OnPause and cleared only after the intro finishes on the next OnResume. Each
        // handoff checks it, so no activity is started while this screen is paused.
        private bool _stopped;
        // Shared by both retry catches in InitApp and never reset, so an activity instance reruns
        // InitApp at most twice after failures. Traced: 0 → 1 → 2, and the third failure shows its
        // message instead.
        private int _retry;
        private bool _initiating;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A non-empty Helper.Sound is consumed once. The chaching resource plays only for that
            // exact name, but the value is cleared for any name, so a recreated splash won't see
            // it again.
            if (!string.IsNullOrEmpty(Helper.Sound))
            {
                if (Helper.Sound == "chaching.mp3")
                {
                    var player = MediaPlayer.Create(this, Resource.Raw.chaching);
                    player.Start();
                }
                Helper.Sound = null;
            }

            // Below API 26 (Android O) the screen is pinned to portrait in code; on newer versions
            // the orientation is left untouched here.
            if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.O)
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            // A payment result handed back in this extra takes priority: when it is present, the
            // link redirect below is not recorded.
            _tempJson = Intent.GetStringExtra("paymentResult");

            if (string.IsNullOrEmpty(_tempJson))
            {
                // Only the path of the opening link is kept, with the custom-scheme or web prefix
                // stripped. A launch without data leaves Helper.Redirect null through the
                // null-conditional chain.
                Helper.Redirect = Intent?.Data?.ToString().Replace("caldeto://", "").Replace("http://caldeto.example/", "");
            }

            // Both registrations come before any view or dialog use, so helpers that need the
            // current activity or show dialogs resolve to this screen.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            UserDialogs.Init(this);

            SetContentView(Resource.Layout.SplashScreenLayout);
                
            // These lookups must follow SetContentView; OnResume and FadeOut animate these fields.
            e = FindViewById<CustomImageView>(Resource.Id.e);
            c = FindViewById<CustomImageView>(Resource.Id.c);
            bigO = FindViewById<CustomImageView>(Resource.Id.bigO);
            n = FindViewById<CustomImageView>(Resource.Id.n);
            o = FindViewById<CustomImageView>(Resource.Id.o);
            bigOFilled = FindViewById<CustomImageView>(Resource.Id.bigOFilled);
            circle = FindViewById<View>(Resource.Id.circle);
                
        }

        // Reveals the letters one after another. Each letter is made visible and slid in, and only
        // when its slide ends does it spring and the next letter start, so each spring overlaps
        // the following slide. Indexes 0 to 4 are used, so the array needs at least five entries
        // and any extras are ignored. The callback runs once, after the fifth letter's spring
        // ends.
        private void SlideFade(CustomImageView[] letters, Action callback)
        {
            var animation1 = AnimationUtils.LoadAnimation(this, Resource.Animation.leftToRightSingle);

            animation1.AnimationEnd += (sender1, e1) =>
            {
                Spring(letters[0]);

                var animation2 = AnimationUtils.LoadAnimation(this, Resource.Animation.leftToRightSingle);

                animation2.AnimationEnd += (sender2, e2) =>
                {

                    Spring(letters[1]);

                    var animation3 = AnimationUtils.LoadAnimation(this, Resource.Animation.leftToRightSingle);

                    animation3.AnimationEnd += (sender3, e3) =>
                    {
                        Spring(letters[2]);

                        var animation4 = AnimationUtils.LoadAnimation(this, Resource.Animation.leftToRightSingle);

                        animation4.AnimationEnd += (sender4, e4) =>
                        {
                            Spring(letters[3]);

                            var animation5 = AnimationUtils.LoadAnimation(this, Resource.Animation.leftToRightSingle);

                            animation5.AnimationEnd += (sender5, e5) =>
                            {
                                Spring(letters[4], callback);
                            };

                            letters[4].Alpha = 1;
                            letters[4].StartAnimation(animation5);
                        };

                        letters[3].Alpha = 1;
                        letters[3].StartAnimation(animation4);
                    };

                    letters[2].Alpha = 1;
                    letters[2].StartAnimation(animation3);
                };

                letters[1].Alpha = 1;
                letters[1].StartAnimation(animation2);
            };

            // Alpha is set to 1 just before each slide, so a letter shows at the moment its
            // animation starts.
            letters[0].Alpha = 1;
            letters[0].StartAnimation(animation1);
        }

        // Bounces a view 10 px down and back on translationY over 200 ms with deceleration, then
        // calls the optional callback. SlideFade passes a callback only for the last letter.
        private void Spring(CustomImageView letterView, Action callback = null)
        {
            var a1 = ObjectAnimator.OfFloat(letterView, "translationY", 0, 10, 0);

            a1.SetInterpolator(new DecelerateInterpolator(this, null));
            a1.SetDuration(200);
            a1.Start();
            a1.AnimationEnd += (sender, e) =>
            {
                callback?.Invoke();
            };
        }

        // Marks the screen as stopped so a pending InitApp pass doesn't start the next activity;
        // OnResume clears the flag after the intro replays.
        protected override void OnPause()
        {
            base.OnPause();
            _stopped = true;
        }

        // Runs the exit animation on the UI thread and then calls the callback. The four small
        // letters move to the horizontal centre together: on a 1080 px wide display a 100 px
        // letter goes to x = 540 − 50 = 490. bigO is not moved. Any exception inside is swallowed,
        // and then the callback is not reached.
        private void FadeOut(Action callback)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    var metrics = Resources.DisplayMetrics;

                    var objectAnimator1 = ObjectAnimator.OfFloat(e, "x", metrics.WidthPixels / 2 - e.Width / 2);
                    objectAnimator1.SetDuration(200);
                    objectAnimator1.Start();

                    var objectAnimator2 = ObjectAnimator.OfFloat(c, "x", metrics.WidthPixels / 2 - c.Width / 2);
                    objectAnimator2.SetDuration(200);
                    objectAnimator2.Start();

                    var objectAnimator4 = ObjectAnimator.OfFloat(n, "x", metrics.WidthPixels / 2 - n.Width / 2);
                    objectAnimator4.SetDuration(200);
                    objectAnimator4.Start();

                    var objectAnimator5 = ObjectAnimator.OfFloat(o, "x", metrics.WidthPixels / 2 - o.Width / 2);
                    objectAnimator5.SetDuration(200);

                    // Only o's animator drives the next step; this works because all four letters
                    // share the same 200 ms duration and end together.
                    objectAnimator5.AnimationEnd += (sender, e2) =>
                    {
                        // Once centred, the letters and the outline O are hidden and the filled O
                        // and circle are shown in their place.
                        e.Visibility = ViewStates.Gone;
                        c.Visibility = ViewStates.Gone;
                        o.Visibility = ViewStates.Gone;
                        n.Visibility = ViewStates.Gone;
                        
                        bigO.Visibility = ViewStates.Gone;
                        
                        bigOFilled.Visibility = ViewStates.Visible;
                        bigOFilled.Alpha = 1;

                        circle.Visibility = ViewStates.Visible;
                        circle.Alpha = 1;
                        // The circle grows far beyond its own bounds, so clipping is switched off
                        // up its parent chain; otherwise its container's edges would cut it off.
                        setAllParentsClip(circle, false);

                        var circleAnimation = new AnimatorSet();
                        // Both axes scale by MainApplication.ScreenHeight over 1000 ms, and the
                        // handoff callback runs when the set ends.
                        var scaleXAnimation = ObjectAnimator.OfFloat(circle, "scaleX", MainApplication.ScreenHeight);
                        var scaleYAnimation = ObjectAnimator.OfFloat(circle, "scaleY", MainApplication.ScreenHeight);
                        circleAnimation.SetDuration(1000);
                        circleAnimation.PlayTogether(scaleXAnimation , scaleYAnimation);

                        circleAnimation.AnimationEnd += (sender3, e3) =>
                        {
                            callback?.Invoke();
                        };

                        circleAnimation.Start();
                    };

                    objectAnimator5.Start();
                }
                catch (Exception)
                {
                }

            });
        }

        // Turns clipping on or off for a view and its ancestors. The view's own outline clipping
        // is set first. The loop then starts at its parent and applies the settings to the parent
        // of each step, stopping at a step that has no parent. Errors, such as a view with no
        // parent, are swallowed.
        private void setAllParentsClip(View ogView, bool enabled) 
        {
            try
            {
                ogView.ClipToOutline = enabled;

                for (var v = ogView.Parent; v.Parent != null; v = v.Parent)
                {
                    // ViewGroup is tested first because every ViewGroup is also a View and needs
                    // the group-level child and padding flags; other Views get outline clipping
                    // only.
                    if (v.Parent is ViewGroup)
                    {
                        var parent = (v.Parent as ViewGroup);
                        parent.SetClipChildren(enabled);
                        parent.SetClipToPadding(enabled);
                    }
                    else if (v.Parent is View)
                    {
                        var parent = (v.Parent as View);
                        parent.ClipToOutline = enabled;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // Every resume replays the intro from the start and only then clears _stopped and runs
        // InitApp, so coming back to a paused splash redoes the whole startup.
        protected override void OnResume()
        {
            base.OnResume();

            SlideFade(new[] {e,c, bigO,n,o}, () =>
            {
                _stopped = false;
                InitApp();
            });
        }

        // Picks the next screen and prepares shared state. Work starts on the thread pool, and
        // anything touching views, permissions or the payment result is posted back with
        // RunOnUiThread. There are three routes: signed in with a payment result, signed in
        // without one, and not signed in. Each ends in FadeOut, then StartActivity and Finish,
        // unless _stopped is set.
        private void InitApp()
        {
            _initiating = true;

            // Push registration runs as its own task, and each call, retries included, queues it
            // again. Its failure is only reported and never blocks navigation.
            Task.Run(async () =>
            {
                try
                {
                    MainApplication.SendPushRegistrationToServer();
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            });

            Task.Run(async () =>
            {
                try
                {
                    Intent newIntent = null;

                    // The signed-in routes need a service that exists and reports IsAuthenticated;
                    // anything else falls to the branch that opens HomeActivity.
                    if (Helper._fenvolixService != null && Helper._fenvolixService.IsAuthenticated)
                    {

                        if (!string.IsNullOrEmpty(_tempJson))
                        {
                            // The payment route runs entirely on the UI thread because it shows
                            // toasts and inflates views between awaits.
                            RunOnUiThread(async () =>
                            {
                                try
                                {
                                    try
                                    {
                                        // Location permission is checked and, if not granted,
                                        // requested without waiting for the answer. Errors here
                                        // are ignored so they can't stop the startup.
                                        var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                                        if (status != PermissionStatus.Granted)
                                        {
                                            Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // The pending-payment flag is cleared before the result is
                                    // parsed, so it is off even when parsing or reporting fails.
                                    Helper.PendingAthMovilPayment = false;
                                    var purchaseReturnedData = JsonConvert.DeserializeObject<PurchaseReturnedData>(_tempJson);

                                    // Only a Success status reports the order; any other status
                                    // shows the error toast and continues to loading and
                                    // navigation.
                                    if (purchaseReturnedData.GetStatus == PurchaseReturnedData.AMStatus.Success)
                                    {
                                        try
                                        {
                                            Toast.MakeText(this, Resources.GetString(Resource.String.ath_done_message),
                                                ToastLength.Long).Show();
                                        }
                                        catch(Exception ex)
                                        {
                                            Crashes.TrackError(ex);
                                        }

                                        // CartReferenceId holds the order id and confirmation code
                                        // joined by a comma: "123,ABC" gives OrderId "123" and
                                        // ConfirmationCode "ABC". A value with no comma throws
                                        // here and lands in the catch below.
                                        var approvalObject = new ApprovalObject
                                        {
                                            ConfirmationCode = purchaseReturnedData.CartReferenceId.Split(',')[1],
                                            ReferenceNumber = purchaseReturnedData.TransactionReference,
                                            TransactionId = purchaseReturnedData.DailyTransactionId,
                                            PaymentType = PaymentType.ATHMovil,
                                            OrderId = purchaseReturnedData.CartReferenceId.Split(',')[0],
                                            Status = OrderStatus.Accepted
                                        };

                                        // Helper.CheckoutOrder picks between completing payment
                                        // for a checkout and updating an existing order. It is
                                        // reset before sending, so it is off whether or not the
                                        // request succeeds.
                                        if (Helper.CheckoutOrder)
                                        {
                                            Helper.CheckoutOrder = false;
                                            var response = await Helper._fenvolixService.SendAsync<CompleteOrderPaymentRequest, Order>(new CompleteOrderPaymentRequest(approvalObject));

                                            if (response.IsSuccessStatusCode)
                                            {
                                                var view = LayoutInflater.Inflate(Resource.Layout.OrderConfirmationToast, null);
                                                General.ShowToast(Resources.GetString(Resource.String.ath_done), view, this);
                                                // A successful report clears the stored coupon and
                                                // its flag; on failure they are kept.
                                                Helper.Coupon = null;
                                                Helper.CouponApplies = false;
                                            }
                                            else
                                            {
                                                var view = LayoutInflater.Inflate(Resource.Layout.ErrorRegisterToast, null);
                                                General.ShowToast(Resources.GetString(Resource.String.ath_error), view, this);
                                            }
                                        }
                                        else
                                        {
                                            var response = await Helper._fenvolixService.SendAsync<UpdateOrderRequest, Order>(new UpdateOrderRequest(approvalObject));

                                            if (response.IsSuccessStatusCode)
                                            {
                                                var view = LayoutInflater.Inflate(Resource.Layout.OrderConfirmationToast, null);
                                                General.ShowToast(Resources.GetString(Resource.String.ath_done), view, this);
                                                Helper.Coupon = null;
                                                Helper.CouponApplies = false;
                                            }
                                            else
                                            {
                                                var view = LayoutInflater.Inflate(Resource.Layout.ErrorRegisterToast, null);
                                                General.ShowToast(Resources.GetString(Resource.String.ath_error), view, this);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            Toast.MakeText(this, Resources.GetString(Resource.String.ath_error_message),
                                                ToastLength.Long).Show();
                                        }
                                        catch(Exception ex)
                                        {
                                            Crashes.TrackError(ex);
                                        }
                                    }

                                    // The same loading as the cart route: cards and the favourite
                                    // store are fetched. Then the default locale becomes the
                                    // profile's preferred language with country US, and resources
                                    // are reconfigured so the next screen loads strings in that
                                    // language.
                                    Helper.Cards = await DataServices.FetchStartCards();
                                    Helper.FavoriteStore = await DataServices.GetStore(Helper._fenvolixService.CurrentState.Profile.FavStoreId);
                                    Java.Util.Locale.Default = new Java.Util.Locale(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString(), "US");
                                    Resources.Configuration.Locale = Java.Util.Locale.Default;
                                    Resources.UpdateConfiguration(Resources.Configuration, Resources.DisplayMetrics);

                                    newIntent = new Intent(this, typeof(StartActivity));
                                    General.LoadOrder();

                                    // ClearTop removes activities above an existing StartActivity,
                                    // and NoHistory keeps the started activity out of history once
                                    // the user leaves it.
                                    newIntent.AddFlags(ActivityFlags.ClearTop);
                                    newIntent.AddFlags(ActivityFlags.NoHistory);

                                    if (!_stopped)
                                    {
                                        // MainApplication.Startup is turned off only when the
                                        // handoff actually starts. While paused, navigation is
                                        // skipped and the next OnResume reruns InitApp.
                                        MainApplication.Startup = false;
                                        FadeOut(() =>
                                        {
                                            try
                                            {
                                                // Finish follows StartActivity so this splash
                                                // doesn't stay behind the new screen; errors in the
                                                // handoff are dropped.
                                                StartActivity(newIntent);
                                                Finish();
                                            }
                                            catch(Exception)
                                            {
                                            }
                                        });
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Clearing _tempJson before the rerun makes the next pass take
                                    // the cart route instead of processing the same payment result
                                    // again. This path doesn't use up _retry.
                                    Crashes.TrackError(ex);
                                    _tempJson = null;
                                    _initiating = false;
                                    InitApp();
                                }
                            });
                        }
                        else
                        {
                            // Runs on the pool thread; an exception here goes to the outer catch
                            // and its retry count.
                            await General.LoadCart();

                            // A stored session that the service refused ends in the cart load:
                            // MainApplication has opened the sign-in screen, which takes over.
                            if (!Helper._fenvolixService.IsAuthenticated)
                            {
                                return;
                            }

                            // Either the connectivity plugin or Helper.HasInternetConnectivity
                            // reporting a connection is enough; with no plugin instance, only the
                            // helper flag counts.
                            var isConnected = (CrossConnectivity.Current != null && CrossConnectivity.Current.IsConnected) || Helper.HasInternetConnectivity;

                            // Being offline only shows a toast. The route still continues, and any
                            // fetch that fails below goes to the retry catch.
                            if (!isConnected)
                            {
                                RunOnUiThread(() =>
                                {
                                    try
                                    {
                                        var toastView = LayoutInflater.Inflate(Resource.Layout.ErrorRegisterToast, null);
                                        General.ShowToast(Resources.GetString(Resource.String.no_internet_connection), toastView, this);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                });
                            }

                            // Failures in this posted lambda aren't seen by the outer catch, so it
                            // has its own catch with the same retry handling.
                            RunOnUiThread(async () =>
                            {
                                try
                                {
                                    var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                                    if (status != PermissionStatus.Granted)
                                    {
                                        Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Helper.Cards = await DataServices.FetchStartCards();
                                    Helper.FavoriteStore = await DataServices.GetStore(Helper._fenvolixService.CurrentState.Profile.FavStoreId);
                                    Java.Util.Locale.Default = new Java.Util.Locale(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString(), "US");
                                    Resources.Configuration.Locale = Java.Util.Locale.Default;
                                    Resources.UpdateConfiguration(Resources.Configuration, Resources.DisplayMetrics);

                                    newIntent = new Intent(this, typeof(StartActivity));
                                    General.LoadOrder();

                                    newIntent.AddFlags(ActivityFlags.ClearTop);
                                    newIntent.AddFlags(ActivityFlags.NoHistory);

                                    if (!_stopped)
                                    {
                                        MainApplication.Startup = false;
                                        FadeOut(() =>
                                        {
                                            try
                                            {
                                                StartActivity(newIntent);
                                                Finish();
                                            }
                                            catch(Exception)
                                            {
                                            }
                                        });
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Same rule as the outer catch, counted in the same _retry: up
                                    // to two reruns, then the exception message is shown as a
                                    // toast and no navigation happens.
                                    Crashes.TrackError(ex);

                                    if (_retry >= 2)
                                    {
                                        try
                                        {
                                            var toastView = LayoutInflater.Inflate(Resource.Layout.ErrorRegisterToast, null);
                                            General.ShowToast(ex.Message, toastView, this);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    else
                                    {
                                        _retry++;
                                        _initiating = false;
                                        InitApp();
                                    }
                                }
                            });
                        }
                        
                    }
                    else
                    {
                        // Without a signed-in session the locale is fixed to Spanish (es) with
                        // country US, and the user goes to HomeActivity without any data being
                        // loaded first.
                        Java.Util.Locale.Default = new Java.Util.Locale("es", "US");
                        Resources.Configuration.Locale = Java.Util.Locale.Default;
                        Resources.UpdateConfiguration(Resources.Configuration, Resources.DisplayMetrics);

                        newIntent = new Intent(this, typeof(HomeActivity));

                        newIntent.AddFlags(ActivityFlags.ClearTop);
                        newIntent.AddFlags(ActivityFlags.NoHistory);

                        // If the screen was paused meanwhile, the route stops here; the next
                        // OnResume runs the intro and InitApp again.
                        if (_stopped)
                        {
                            return;
                        }

                        FadeOut(() =>
                        {
                            try
                            {
                                StartActivity(newIntent);
                                Finish();
                            }
                            catch (Exception)
                            {
                            }
                        });
                    }

                    _initiating = false;
                }
                catch (Exception ex)
                {
                    // Catches failures in the background part of InitApp, including the cart load.
                    // With _retry at 0 or 1 it is increased and InitApp runs again from this
                    // thread; on the third failure the message is shown on the UI thread instead.
                    Crashes.TrackError(ex);

                    if (_retry >= 2)
                    {
                        RunOnUiThread(() =>
                        {
                            try
                            {
                                var toastView = LayoutInflater.Inflate(Resource.Layout.ErrorRegisterToast, null);
                                General.ShowToast(ex.Message, toastView, this);
                            }
                            catch (Exception)
                            {
                            }
                        });
                    }
                    else
                    {
                        try
                        {
                            _retry++;
                            _initiating = false;
                            InitApp();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            });
        }
    }
}
