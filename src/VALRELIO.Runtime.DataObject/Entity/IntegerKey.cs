/*
 * Key class for entities whose key is an int; it only adds constructors to the generic
 * single-value key.
 */
using System;
using System.Runtime.Serialization;
namespace VALRELIO.Runtime.DataObject.Entity
{
    #region IntegerKey
    /// <summary>
    /// 此实体主键类限int数据类型的主键使用
    /// </summary>
	[Serializable()]
    public class IntegerKey : SingleKey<int>
    {
        #region Constructors
		public IntegerKey(string entityName) : base(entityName) { }
		public IntegerKey(string entityName, int value) : base(entityName, value) {}
		/// <summary>
		/// Lets the serialization runtime rebuild an IntegerKey from the base classes' entries.
		/// </summary>
		protected IntegerKey(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion //Constructors
    }
    #endregion //IntegerKey
}
