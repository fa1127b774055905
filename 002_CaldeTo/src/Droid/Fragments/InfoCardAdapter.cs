/*
 * Shows info cards in a RecyclerView as image tiles with a title and description, in English or
 * Spanish depending on the profile's preferred language. Each holder keeps the click handler it
 * was last given. Binding detaches that handler before attaching a new one that captures the
 * current card, so a recycled row fires only for the card it now shows. A tap records a
 * DynamicCardClicked interaction with the card id, then opens a full-page popup, using the HTML
 * popup when the card has an HTML body.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using System.Collections.ObjectModel;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;
using Android.App;
using Android.Webkit;

namespace CaldeTo.Droid.Fragments
{
    public class InfoCardViewHolder
        : RecyclerView.ViewHolder
    {
        public TextView title;
        public TextView desc;

        public RelativeLayout cont;
        public CustomImageViewAsync image;
        public RelativeLayout opacity;

        /// <summary>
        /// The handler currently attached to cont, kept so the next bind can remove it.
        /// </summary>
        public EventHandler clickHandler;

        public InfoCardViewHolder(View view) : base(view)
        {
            title = view.FindViewById<TextView>(Resource.Id.titleLbl);
            desc = view.FindViewById<TextView>(Resource.Id.descriptionLbl);
            cont = view.FindViewById<RelativeLayout>(Resource.Id.cont);
            image = view.FindViewById<CustomImageViewAsync>(Resource.Id.imageView);
            opacity = view.FindViewById<RelativeLayout>(Resource.Id.opacity);
        }
    }

    public class InfoCardAdapter
        : RecyclerView.Adapter
    {
        SyvatorActivity _context;
        /// <summary>
        /// Read by position when binding; its Count is ItemCount.
        /// </summary>
        ObservableCollection<CardObject> Cards;

        public InfoCardAdapter(
            SyvatorActivity context,
            ObservableCollection<CardObject> cards
        )
        {
            _context = context;
            Cards = cards;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.single_info_card_item_layout, parent, false);

            InfoCardViewHolder vh = new InfoCardViewHolder(v);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A holder of any other type gives null and fails on first use.
            var vh = holder as InfoCardViewHolder;

            var _card = Cards[position];

            // The card's Opacity, cast to float, sets the alpha of the overlay drawn over the
            // image.
            vh.opacity.Alpha = (float)_card.Opacity;

            // The image is downsampled to half the screen width, so a 1080-pixel screen requests
            // 540.
            ImageService
                .Instance
                .LoadUrl(_card.ImageUrl)
                .DownSample(MainApplication.ScreenWidth / 2)
                .Into(vh.image);

            // Fresh layout params are made on every bind: width wraps content and height is 0.65
            // of the screen width, so 1080 gives 702 pixels.
            FrameLayout.LayoutParams layoutParamsFilter = new FrameLayout.LayoutParams(
                        ViewGroup.LayoutParams.WrapContent, // width
                        ViewGroup.LayoutParams.WrapContent);    // height

            layoutParamsFilter.Height = (int)(MainApplication.ScreenWidth * 0.65);

            vh.cont.LayoutParameters = layoutParamsFilter;

            // The old handler has to be removed before vh.clickHandler is replaced, or the
            // reference to it is lost and it stays attached.
            if (vh.clickHandler != null)
                vh.cont.Click -= vh.clickHandler;

            // English text is used only when PreferredLanguage is en; any other value falls
            // through to the Spanish fields below.
            if (Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en)
            {
                vh.title.Text = _card.TitleEng;
                vh.desc.Text = _card.DescriptionEng;

                vh.clickHandler = (object sender, EventArgs e) =>
                {
                    var interactionType = InteractionType.DynamicCardClicked;
                    Dictionary<string, string> data = new Dictionary<string, string>();
                    // The interaction payload holds only the card id, and the third argument is
                    // passed as null.
                    data.Add("InfoCardId", _card.Id);
                    DataServices.RegisterInteraction(interactionType, data, null);

                    // The HTML popup takes priority, and the return keeps the plain popup from
                    // opening as well.
                    if (_card.HasHtmlBody)
                    {
                        _context.ShowFullPagePopupHtml(
                        _card.ImageUrl,
                        _card.TitleEng,
                        _card.DescriptionEng,
                        _card.HtmlBodyEng,
                        _card.Opacity,
                        _card.ActionName,
                        _card.Action);
                        return;
                    }

                    _context.ShowFullPagePopup(
                        _card.ImageUrl,
                        _card.TitleEng,
                        _card.DescriptionEng,
                        _card.BodyEng,
                        _card.Opacity,
                        _card.ActionName,
                        _card.Action);
                };
                vh.cont.Click += vh.clickHandler;

                // Returning here keeps the Spanish binding below from overwriting the English text
                // and handler.
                return;
            }

            // Spanish is used for every language other than en.
            vh.title.Text = _card.TitleSpa;
            vh.desc.Text = _card.DescriptionSpa;

            vh.clickHandler = (object sender, EventArgs e) =>
            {
                var interactionType = InteractionType.DynamicCardClicked;
                
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("InfoCardId", _card.Id);
                DataServices.RegisterInteraction(interactionType, data, null);

                // As in the English branch, the HTML body wins and the plain popup is skipped.
                if (_card.HasHtmlBody)
                {
                    _context.ShowFullPagePopupHtml(
                    _card.ImageUrl,
                    _card.TitleSpa,
                        _card.DescriptionSpa,
                        _card.HtmlBodySpa,
                        _card.Opacity,
                        _card.ActionName,
                        _card.Action);
                    return;
                }

                _context.ShowFullPagePopup(
                    _card.ImageUrl,
                    _card.TitleSpa,
                    _card.DescriptionSpa,
                    _card.BodySpa,
                    _card.Opacity,
                    _card.ActionName,
                    _card.Action);
            };
            vh.cont.Click += vh.clickHandler;
        }

        public override int ItemCount => Cards.Count;
    }

    
}
