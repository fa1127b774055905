/*
 * Turns the checkout objects into JSON strings with Android's org.json classes: toJson flattens a
 * PurchaseData and its items, and returnedJson flattens a PurchaseReturnedData. Key names come
 * from ConstantUtil. Both methods log a JSONException and return null instead of throwing, so
 * callers must check for null.
 */
using System;
using Android.Util;
using AthMovil.Checkout.Objects;
using Org.Json;

namespace AthMovil.Checkout.Utils
{
	public class JsonUtil
	{
		public static string toJson(PurchaseData purchaseData)
		{
			try
			{
				JSONObject jsonObject = new JSONObject();
				// Values go in as strings, and org.json drops any key whose value is null, so
				// unset fields are simply absent from the output.
				jsonObject.Put(ConstantUtil.PURCHASE_JSON_BUSINESS_TOKEN_KEY, purchaseData.BusinessToken);
				jsonObject.Put(ConstantUtil.PURCHASE_JSON_SUBTOTAL__KEY, purchaseData.Subtotal);
				jsonObject.Put(ConstantUtil.PURCHASE_JSON_TAX_KEY, purchaseData.Tax);
				jsonObject.Put(ConstantUtil.PURCHASE_JSON_TOTAL_KEY, purchaseData.Total);
				jsonObject.Put(ConstantUtil.PAYMENT_JSON_METADATA_1, purchaseData.Metadata1);
				jsonObject.Put(ConstantUtil.PAYMENT_JSON_METADATA_2, purchaseData.Metadata2);
				JSONArray jsonArray = new JSONArray();
				// A null Items list throws NullReferenceException here, which the JSONException
				// handler does not catch; an empty list yields an empty array.
				foreach (ItemsSelected item in purchaseData.Items)
				{
					JSONObject jsonObject2 = new JSONObject();
					jsonObject2.Put(ConstantUtil.PURCHASE_JSON_ITEM_NAME_KEY, item.Name);
					jsonObject2.Put(ConstantUtil.PURCHASE_JSON_ITEM_DESCRIPTION_KEY, item.Description);
					jsonObject2.Put(ConstantUtil.PURCHASE_JSON_ITEM_PRICE_KEY, item.Price);
					jsonObject2.Put(ConstantUtil.PURCHASE_JSON_ITEM_QUANTITY_KEY, item.Quantity);
					jsonArray.Put(jsonObject2);
				}
				// The array is attached after the loop, so item order in the output matches the
				// list order.
				jsonObject.Put(ConstantUtil.PURCHASE_JSON_ITEM_LIST_KEY, jsonArray);
				return jsonObject.ToString();
			}
			catch (JSONException e)
			{
				Log.Error("JSON Convert Error", e.Message);
				return null;
			}
		}

		public static string returnedJson(PurchaseReturnedData purchaseInfo)
		{
			try
			{
				JSONObject jsonObject = new JSONObject();
				jsonObject.Put(ConstantUtil.RETURNED_JSON_COMPLETION_KEY, purchaseInfo.Completed);
				jsonObject.Put(ConstantUtil.RETURNED_JSON_STATUS_KEY, purchaseInfo.Status);
				jsonObject.Put(ConstantUtil.CART_REFERENCE_ID_KEY, purchaseInfo.CartReferenceId);
				jsonObject.Put(ConstantUtil.RETURNED_JSON_DAILY_TRANSACTION_ID_KEY, purchaseInfo.DailyTransactionId);
				jsonObject.Put(ConstantUtil.RETURNED_JSON_TRANSACTION_REFERENCE_KEY, purchaseInfo.TransactionReference);
				return jsonObject.ToString();
			}
			catch (JSONException e)
			{
				Log.Error("JSON Convert Error", e.Message);
				return null;
			}
		}
	}
}
