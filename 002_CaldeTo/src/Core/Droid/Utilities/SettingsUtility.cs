/*
 * Typed key-value settings on MainApplication._settingsService. Every value is kept as a string,
 * plain for strings and JSON for everything else, and Read reverses that by casting or
 * deserializing. IsPrimitive decides which path a type takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using CaldeTo.Core.Client.Services;
using CaldeTo.Core.Client.Utilities;
using CaldeTo.Droid;
using Newtonsoft.Json;

namespace CaldeTo.Core.Droid.Utilities
{
	public class SettingsUtility : ISettingsUtility
	{
		readonly Type[] _primitives =
			{
				typeof(string), typeof(char), typeof(bool), typeof(byte), typeof(short),
				typeof(int), typeof(long), typeof(float), typeof(double), typeof(decimal),
				typeof(sbyte), typeof(ushort), typeof(uint), typeof(ulong)
			};

		public bool Exists(string key, SettingsStrategy strategy = SettingsStrategy.Roam)
		{
			var o = MainApplication._settingsService.GetValueOrDefault(key, (string)null);
			return o != null;
		}

		public T Read<T>(string key, T otherwise, SettingsStrategy strategy = SettingsStrategy.Roam)
		{
			try
			{
				if (!MainApplication._settingsService.Contains(key))
				{
					return otherwise;
				}


				object o = MainApplication._settingsService.GetValueOrDefault(key, (string)null);

				// For string, the cast returns the stored text. For other primitives, the cast
				// from string throws and falls through to JSON; for example, stored "42" read as
				// int gives 42.
				if (IsPrimitive(typeof(T)))
				{
					try
					{
						return (T)o;
					}
					catch (Exception e)
					{
					}
				}
				var s = o.ToString();
				return Deserialize<T>(s);
			}
			catch (Exception e)
			{
				// Any failure, such as text that is not valid JSON for T, returns the fallback.
				return otherwise;
			}
		}

		public void Remove(string key, SettingsStrategy strategy = SettingsStrategy.Roam)
		{
			MainApplication._settingsService.Remove(key);
		}


		/// <summary>
		/// Strings are stored as they are, everything else as JSON; a null primitive value
		/// throws inside the try and is not stored.
		/// </summary>
		public void Write<T>(string key, T value, SettingsStrategy strategy = SettingsStrategy.Roam)
		{
			if (IsPrimitive(typeof(T)))
			{
				try
				{
					var text = value.ToString();
					// Non-string primitives are stored as JSON, e.g. 42 as "42" and true as
					// "true", which Read's JSON path parses back.
					MainApplication._settingsService.AddOrUpdateValue(key, value is string ? text : Serialize(value));
				}
				catch
				{
				}
			}
			else
			{                                                            
				var s = Serialize(value);
				var result = MainApplication._settingsService.AddOrUpdateValue(key, s);
			}
		}

		T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		bool IsPrimitive(Type type)
		{
			// Accepts the listed types, the Nullable forms of those that are value types, and
			// nullable enums. A plain enum is not matched and goes through JSON as its number; for
			// example, DayOfWeek? counts as primitive but DayOfWeek does not.
			var nullPrimitives = _primitives
				.Where(t => t.GetTypeInfo().IsValueType)
				.Select(t => typeof(Nullable<>).MakeGenericType(t));

			var args = _primitives
				.Concat(nullPrimitives)
				.ToList();

			if (args.Any(x => x.GetTypeInfo().IsAssignableFrom(type.GetTypeInfo())))
				return true;

			var underlyingNullableType = Nullable.GetUnderlyingType(type);

			return underlyingNullableType != null && underlyingNullableType.GetTypeInfo().IsEnum;
		}

		string Serialize<T>(T item)
		{
			return JsonConvert.SerializeObject(item);
		}
	}
}
