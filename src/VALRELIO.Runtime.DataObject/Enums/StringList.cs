/*
 * Holds an ordered list of strings that round-trips through one delimited string: FullString joins
 * the items with Splitter, and the string constructor or ValueOf splits it again. Add and the list
 * constructor reject any item containing Splitter, which keeps the split yielding the same items.
 * Of its IConvertible members only ToString answers, with FullString. Serialization stores the
 * items as a List<string> under "InnerList".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALRELIO.Runtime.DataObject
{
	[Serializable]
	[System.Diagnostics.DebuggerDisplay(@" FullString: {FullString}")]
	public class StringList : System.Collections.Generic.IEnumerable<string>, ISerializable, IConvertible
	{
		/// <summary>
		/// Public, static and writable, so changing it affects joining, splitting and item checks
		/// for every StringList at once, including lists already built.
		/// </summary>
		public static string Splitter = ",";

		private readonly IList<string> _innerList;

		public IList<string> List
		{
			get { return _innerList; }
		}

		public StringList()
		{
			_innerList = new List<string>();
		}

		/// <summary>
		/// Keeps the caller's list object rather than a copy, so later changes made directly to
		/// that list show through and are not checked.
		/// </summary>
		public StringList(IList<string> list)
		{
			foreach (var item in list)
			{
				Check(item);
			}
			_innerList = list;
		}

		public StringList(string fullStr)
		{
			// Empty pieces are dropped: "a,,b," gives the items a and b, and FullString then
			// returns "a,b"; an empty string gives an empty list.
			_innerList = new List<string>(fullStr.Split(new string[] { Splitter }, StringSplitOptions.RemoveEmptyEntries));
		}

		public string FullString
		{
			get { return string.Join(Splitter, _innerList); }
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
			return FullString;
		}

		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region ISerializable 成员

		protected StringList(SerializationInfo info, StreamingContext context)
		{
			_innerList = (List<string>)info.GetValue("InnerList", typeof(List<string>));
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Writes a fresh List<string> because the deserializing constructor casts the stored
			// value to List<string>, while _innerList may be any IList<string> handed to the
			// constructor.
			info.AddValue("InnerList", new List<string>(_innerList));
		}

		#endregion

		public static StringList ValueOf(string fullStr)
		{
			return new StringList(fullStr);
		}

		public override string ToString()
		{
			return FullString;
		}

		public StringList Add(string item)
		{
			Check(item);
			_innerList.Add(item);
			return this;
		}

		private void Check(string item)
		{
			// An item such as "a,b" is refused because splitting FullString would then yield two
			// items instead of one.
			if (item.Contains(Splitter))
			{
				throw new VALRELIODataException(DataErrorCode.INVALID_STRINGLIST_ITEM);
			}
		}

		public bool Contains(string item)
		{
			return _innerList.Contains(item);
		}

		#region IEnumerable<string> 成员

		public IEnumerator<string> GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		#endregion

		#region IEnumerable 成员

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		#endregion
	}
}
