/*
 * Holds a set of enum values of one VALRELIOEnum subtype, exposed both through generic members and
 * through non-generic IGTPEnumList members, which cast their argument to T and forward. Storage is
 * a HashSet, so duplicates are dropped and item order is not guaranteed. Values lists each item's
 * Value string, and ToString joins the items with Splitter. Serialization stores the set itself
 * under "InnerList".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALRELIO.Runtime.DataObject
{
	[Serializable]
	public class VALRELIOEnumList<T> : Enums.IGTPEnumList, Enums.IGTPEnumList<T>, IEnumerable<T>, ISerializable, IConvertible where T :Enums.VALRELIOEnum
	{
		/// <summary>
		/// Being a static field of a generic class, each element type T gets its own Splitter,
		/// separate from StringList.Splitter.
		/// </summary>
		public static string Splitter = ",";

		private HashSet<T> _innerList = new HashSet<T>();

		public VALRELIOEnumList()
		{
		}

		public List<string> Values
		{
			get
			{
				// Builds a new list on each read, so adding to the returned list does not change
				// this set.
				List<string> values = new List<string>();

				foreach (T item in _innerList)
				{
					values.Add(item.Value);
				}

				return values;
			}
		}

		public Enums.IGTPEnumList Add(T item)
		{
			// Adding an item already present leaves the set unchanged; the list itself is returned
			// so calls can be chained.
			_innerList.Add(item);
			return this;
		}

		public bool Contains(T item)
		{
			return _innerList.Contains(item);
		}

		public bool Remove(T item)
		{
			return _innerList.Remove(item);
		}

		#region IConvertible 成员

		TypeCode IConvertible.GetTypeCode()
		{
			throw new NotImplementedException();
		}

		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		char IConvertible.ToChar(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		short IConvertible.ToInt16(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		int IConvertible.ToInt32(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		long IConvertible.ToInt64(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		float IConvertible.ToSingle(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		double IConvertible.ToDouble(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		string IConvertible.ToString(IFormatProvider provider)
		{
			// Joins each item's ToString result, not its Value, with Splitter, the same as the
			// public ToString.
			return string.Join(Splitter,_innerList); 
		}

		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region ISerializable 成员

		protected VALRELIOEnumList(SerializationInfo info, StreamingContext context)
		{
			// Reads back the HashSet<T> that GetObjectData stores under the same "InnerList" name.
			_innerList = (HashSet<T>)info.GetValue("InnerList", typeof(HashSet<T>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("InnerList", _innerList);
		}

		#endregion

		#region IGTPEnumList 成员

		List<string> Enums.IGTPEnumList.Values
		{
			get { return Values; }
		}

		Enums.IGTPEnumList Enums.IGTPEnumList.Add(Enums.VALRELIOEnum item)
		{
			// Passing an enum that is not a T throws InvalidCastException here and in the Contains
			// and Remove forwards below.
			return Add((T)item);
		}

		public override string ToString() {
			return string.Join(Splitter,_innerList);
		}

		string Enums.IGTPEnumList.ToString()
		{
			return ToString();
		}

		bool Enums.IGTPEnumList.Contains(Enums.VALRELIOEnum item)
		{
			return Contains((T)item);
		}

		bool Enums.IGTPEnumList.Remove(Enums.VALRELIOEnum item)
		{
			return Remove((T)item);
		}

		#endregion

		#region IEnumerable<T> 成员

		public System.Collections.Generic.IEnumerator<T> GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		#endregion

		#region IEnumerable 成员

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}
}
