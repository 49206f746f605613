/*
 * Key class for entities whose key is a long; the name-based factory in AbstractKey returns this
 * class for both int and long values.
 */
using System;
using System.Runtime.Serialization;

namespace VALRELIO.Runtime.DataObject.Entity
{
    #region LongKey
    /// <summary>
    /// 此实体主键类限long数据类型的主键使用
    /// </summary>
	[Serializable()]
    public class LongKey : SingleKey<long>
    {
        #region Constructors
		public LongKey(string entityName) : base(entityName) { }
		public LongKey(string entityName, long value) : base(entityName, value) {}
		protected LongKey(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion //Constructors
    }
    #endregion //LongKey
}
