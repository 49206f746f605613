/*
 * Key class for entities whose key is a string; the name-based factory in AbstractKey returns this
 * class for string values.
 */
using System;
using System.Runtime.Serialization;
namespace VALRELIO.Runtime.DataObject.Entity
{
    #region StringKey
    /// <summary>
    /// 此实体主键类限 string 数据类型的主键使用
    /// </summary>
	[Serializable()]
    public class StringKey : SingleKey<string>
    {
        #region Constructors
		public StringKey(string entityName) : base(entityName) { }
		public StringKey(string entityName, string value) : base(entityName, value) {}
		protected StringKey(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion //Constructors
    }
    #endregion //StringKey

}
