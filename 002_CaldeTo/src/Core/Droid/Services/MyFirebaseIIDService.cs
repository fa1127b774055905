/*
 * Only an empty constructor is declared; the type keeps no state, has no service attribute, and
 * takes no part in token or message handling.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Client.Utilities;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid;

namespace CaldeTo.Core.Droid.Services
{
	public class MyFirebaseIIDService
	{
		public MyFirebaseIIDService()
		{
		}
	}
}
