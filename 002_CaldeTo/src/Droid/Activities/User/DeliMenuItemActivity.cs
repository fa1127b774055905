/*
 * Shows one deli menu item, read from Helper.LastSelectedMenuItem when the screen is created, and
 * lets the user open the add sheet for it. The constructor titles the bar with the store's short
 * name. OnCreate fills the labels and the picture, then wires the add button, which passes that
 * same item to ShowItemAddPopup.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Detail of the deli menu item in Helper.LastSelectedMenuItem, which the deli menu lists set
    /// before starting it: name, description, price and picture, and the add-to-cart sheet.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliMenuItemActivity : SyvatorActivity
    {
        MenuItem _item;

        public DeliMenuItemActivity()
        {
            ShowBackButton = true;
            ShowTopBar = true;
            ShowProfile = false;
            try
            {
                // With no store selected, this read throws; the error is recorded and the bar
                // keeps its default title.
                BarTitleString = Helper.LastSelectedBusiness.ShortName;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // The add button uses this field, so changing Helper.LastSelectedMenuItem after
                // creation does not change what this screen adds.
                _item = Helper.LastSelectedMenuItem;

                var contentView = LayoutInflater.Inflate(Resource.Layout.deli_menu_item, null, false);
                ContentView.AddView(contentView);

                // A null or empty Brand leaves a leading space that Trim removes: Brand null and
                // Name "Ham" give "Ham".
                FindViewById<TextView>(Resource.Id.DeliFoodItemNameText).Text = (_item.Brand + " " + _item.Name).Trim();
                FindViewById<TextView>(Resource.Id.DeliFoodItemDescriptionText).Text = _item.Description;
                // Only the first pricing is shown, as currency in the current culture. An item
                // with no pricings throws here; the error is recorded and the add button stays
                // unwired.
                FindViewById<TextView>(Resource.Id.DeliFoodItemPriceText).Text = _item.ItemPricings[0].Price.ToString("C");

                var itemImage = FindViewById<CustomImageViewAsync>(Resource.Id.DeliFoodItemImage);
                itemImage.DataLocationUri = _item.ImageUrl;
                ImageService.Instance.LoadUrl(_item.ImageUrl).LoadingPlaceholder("basket").Into(itemImage);

                FindViewById<Button>(Resource.Id.addButton).Click += (sender, e) =>
                {
                    ShowItemAddPopup(_item);
                };
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
