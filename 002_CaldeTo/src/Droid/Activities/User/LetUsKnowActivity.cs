using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Feedback on the order in the "OrderId" extra, opened from a "deli/letusknow/ID" redirect: a
    /// rating and a comment, sent with SendOrderFeedbackRequest. The service's answer, or its
    /// refusal, is shown as a toast.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class LetUsKnowActivity : SyvatorActivity
    {
        /// <summary>
        /// The ratings from worst to best, with their texts.
        /// </summary>
        static readonly (FeedbackRating Rating, int Text)[] Ratings =
        {
            (FeedbackRating.Bad, Resource.String.feedback_bad),
            (FeedbackRating.Soso, Resource.String.feedback_soso),
            (FeedbackRating.Good, Resource.String.feedback_good),
            (FeedbackRating.Great, Resource.String.feedback_great),
            (FeedbackRating.Amazing, Resource.String.feedback_amazing)
        };

        FeedbackRating _rating = FeedbackRating.Good;

        public LetUsKnowActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.title_let_us_know;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_let_us_know, null, false);
            ContentView.AddView(view);

            var ratingLbl = FindViewById<TextView>(Resource.Id.feedbackRating);
            var comment = FindViewById<EditText>(Resource.Id.feedbackComment);

            ratingLbl.SetText(Ratings.First(r => r.Rating == _rating).Text);
            ratingLbl.Click += (sender, e) =>
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetItems(Ratings.Select(r => Resources.GetString(r.Text)).ToArray(), (sender2, e2) =>
                {
                    _rating = Ratings[e2.Which].Rating;
                    ratingLbl.SetText(Ratings[e2.Which].Text);
                });
                builder.Create().Show();
            };

            FindViewById<Button>(Resource.Id.sendFeedbackButton).Click += async (sender, e) => await SendFormAsync(() =>
            {
                return new SendOrderFeedbackRequest(new ServiceFeedbackBindingModel
                {
                    OrderId = Intent.GetStringExtra("OrderId"),
                    Rating = _rating,
                    Comment = comment.Text.Trim(),
                    FeedbackStatus = FeedbackStatus.Submitted
                });
            });
        }
    }
}
