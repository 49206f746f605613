/*
 * Adds typed get and set helpers to IEntity, all reading and writing through the entity's string
 * indexer. The value-type getters go through GetField, which maps a null property to default(T)
 * and otherwise converts with Convert.ChangeType. The string, entity and binary getters use the
 * stored object directly, by cast or by as.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Runtime.DataObject.Extensions
{
	public static class EntityExtensions
	{
		public static IList<V> GetList<V>(this IEntity en, string propertyName) where V : IEntity
		{
			// Casts the non-generic list to IList<V>; if the stored list does not implement
			// IList<V>, this throws InvalidCastException.
			return (IList<V>) en.GetList(propertyName);
		}

		#region Entity field accessors

		public static object Get(this IEntity en, string propertyName)
		{
			return en[propertyName];
		}

		public static void Set(this IEntity en, string propertyName, object value)
		{
			en[propertyName] = value;
		}

		internal static T GetField<T>(this IEntity en, string propertyName)
		{
			object obj = en[propertyName];
			if(obj == null)
			{
				// A null value gives the type default: GetInteger returns 0, GetBoolean false and
				// GetDateTime DateTime.MinValue.
				return default(T);
			}

			// Convert.ChangeType converts between IConvertible types: a stored long 5 becomes int
			// 5 and a string "12" becomes 12, but a long 3000000000 read through GetInteger throws
			// OverflowException, and a non-convertible value throws InvalidCastException.
			return (T) Convert.ChangeType(obj, typeof(T));
		}

		internal static void SetField<T>(this IEntity en, string propertyName, T value)
		{
			// The value is boxed and stored as its own type; no conversion happens on the write
			// side.
			en[propertyName] = value;
		}


        public static string GetString(this IEntity en, string propertyName)
        {
            // A direct cast: null passes through, while a non-string value throws
            // InvalidCastException instead of being converted.
            return (string)en[propertyName];
        }

        public static void SetString(this IEntity en, string propertyName, string value)
        {
            en[propertyName] = value;
        }

        public static IEntity GetEntity(this IEntity en, string propertyName)
        {
            // Uses as, so a value of another type reads as null, just like an unset property.
            return en[propertyName] as IEntity;
        }

        public static void SetEntity(this IEntity en, string propertyName, IEntity entity)
        {
            en[propertyName] = entity;
        }

        public static T GetEntity<T>(this IEntity en, string propertyName) where T : class, IEntity
        {
            return en[propertyName] as T;
        }

        public static void SetEntity<T>(this IEntity en, string propertyName, T entity) where T : class, IEntity
        {
            en[propertyName] = entity;
        }

		public static bool GetBoolean(this IEntity en, string propertyName)
		{
			return en.GetField<bool>(propertyName);
		}

		public static void SetBoolean(this IEntity en, string propertyName, bool value)
		{
			en.SetField(propertyName, value);
		}

		public static char GetChar(this IEntity en, string propertyName)
		{
			// Through Convert.ChangeType, a stored string converts only if it has exactly one
			// character.
			return en.GetField<char>(propertyName);
		}

		public static void SetChar(this IEntity en, string propertyName, char value)
		{
			en.SetField(propertyName, value);
		}

		public static double GetDouble(this IEntity en, string propertyName)
		{
			return en.GetField<double>(propertyName);
		}

		public static void SetDouble(this IEntity en, string propertyName, double value)
		{
			en.SetField(propertyName, value);
		}

		public static float GetFloat(this IEntity en, string propertyName)
		{
			return en.GetField<float>(propertyName);
		}

		public static void SetFloat(this IEntity en, string propertyName, float value)
		{
			en.SetField(propertyName, value);
		}

		public static decimal GetDecimal(this IEntity en, string propertyName)
		{
			return en.GetField<decimal>(propertyName);
		}

		public static void SetDecimal(this IEntity en, string propertyName, decimal value)
		{
			en.SetField(propertyName, value);
		}

		public static int GetInteger(this IEntity en, string propertyName)
		{
			return en.GetField<int>(propertyName);
		}

		public static void SetInteger(this IEntity en, string propertyName, int value)
		{
			en.SetField(propertyName, value);
		}

		public static long GetLong(this IEntity en, string propertyName)
		{
			return en.GetField<long>(propertyName);
		}

		public static void SetLong(this IEntity en, string propertyName, long value)
		{
			en.SetField(propertyName, value);
		}

		public static short GetShort(this IEntity en, string propertyName)
		{
			return en.GetField<short>(propertyName);
		}

		public static void SetShort(this IEntity en, string propertyName, short value)
		{
			en.SetField(propertyName, value);
		}

		public static DateTime GetDateTime(this IEntity en, string propertyName)
		{
			return en.GetField<DateTime>(propertyName);
		}

		public static void SetDateTime(this IEntity en, string propertyName, DateTime value)
		{
			en.SetField(propertyName, value);
		}

		public static byte[] GetBinary(this IEntity en, string propertyName)
		{
			// As with GetEntity, a stored value that is not a byte array reads as null.
			return en[propertyName] as byte[];
		}

		public static void SetBinary(this IEntity en, string propertyName, byte[] value)
		{
			en[propertyName] = value;
		}

		#endregion
	}
}
