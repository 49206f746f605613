/*
 * Entity primary keys pair an entity's full type name with one key value, and a static factory
 * turns a raw value into a concrete key. CreateEntityKey with key metadata can first convert the
 * value to the key property's runtime type, then passes it to the name-based overload, which picks
 * a key class from the value's type code. CheckKeyType accepts the same three type codes the
 * factory can build: Int32, Int64 and String. A value that passes the check can therefore be
 * turned into a key. This base writes and reads only the entity name during serialization, and
 * derived keys append their own value.
 */
namespace VALRELIO.Runtime.DataObject.Entity
{
    using System;
    using System.Data;
    using System.Runtime.Serialization;
    using VALRELIO.Runtime.Common.Logging;
    using VALRELIO.Runtime.Metadata.Model;
    using VALRELIO.Runtime.Metadata.Model.Entity;
    using IEntityInfo = VALRELIO.Runtime.Metadata.Model.Entity.IEntityInfo;


    #region AbstractKey

    /// <summary>
    /// 表示抽象的实体主键类
    /// </summary>
    /// <remarks>
    /// 定义(派生)主键类，需做到：<br />
    /// 	1)使用 SerializableAttribute 进行标记以支持主键的序列化和反序列化 <br />
    /// 	2)实现接口成员 <br />
    /// 		a)重写方法GetValue()以返回主键值 <br />
    /// 		b)重写方法SetValue(object value)以接受外部输入的主键值
    /// </remarks>
    /// <example>
    /// 假设XYZ.Products.StudentEti是一个实体类型的名称，
    /// 则为该实体类型定义(派生)主键类的示例如下：
    /// <code>
    /// [Serializable()]
    /// public class StudentEtiKey : VALRELIO.Runtime.DataObject.Entity.AbstractKey {
    /// 	#region Constructors
    /// 	public StudentEtiKey() : base(StudentEtiKey.EntityTypeName) { }
    /// 	public StudentEtiKey(int value) : base(StudentEtiKey.EntityTypeName) {
    /// 		_key = value;
    /// 	}
    /// 	#endregion //Constructors
    /// 
    /// 	#region Overridden
    /// 	protected override object GetValue() {
    /// 		return _key;
    /// 	}
    /// 
    /// 	protected override void SetValue(object value) {
    /// 		_key = Convert.ToInt32(value);
    /// 	}
    /// 	#endregion //Overridden
    /// 
    /// 	#region Fields
    /// 	private int _key;
    /// 	private static readonly string EntityTypeName = "XYZ.Products.StudentEti";
    /// 	#endregion //Fields
    /// }
    /// </code>
    /// </example>
    /// <seealso cref="VALRELIO.Runtime.DataObject.Entity.IEntityKey" />
    public abstract class AbstractKey : IEntityKey, ISerializable
    {
        #region Fields

        /// <summary>
        /// Shared by all key instances; here it only writes the warning lines that come just before
        /// a thrown exception.
        /// </summary>
        private static readonly IGTPLog logger = VALRELIOLogManager.GetLogger<AbstractEntity>();
        /// <summary>
        /// Set by the constructors; there is no setter here, so only derived classes can change it
        /// afterwards.
        /// </summary>
        protected string _entityName;
        #endregion //Fields

        #region Abstract

        /// <summary>
        /// 在派生类中实现：获取主键值
        /// </summary>
        protected abstract object GetValue();
        /// <summary>
        /// 在派生类中实现：接受用户输入的主键值
        /// </summary>
        protected abstract void SetValue(object value);
        #endregion //Abstract

        #region Constructors

        /// <summary>
        /// Rejects a null or empty name before storing it, so every key built this way has a
        /// non-empty entity name; deserialization takes its own path and does not repeat the check.
        /// </summary>
        public AbstractKey(string entityName)
        {
            if (string.IsNullOrEmpty(entityName))
            {
                logger.WriteTraceLog(LogLevel.WARN, "传入的实体的类型名称为空或null");
                throw new VALRELIODataException(DataErrorCode.TYPE_NAME_IS_NULL_OR_EMPTY, typeof(string).FullName);
            }
            _entityName = entityName;
        }
        #endregion //Constructors

        #region IEntityKey Members

        /// <summary>
        /// 获取实体类型名称
        /// </summary>
        public string EntityName
        {
            get { return _entityName; }
        }

        /// <summary>
        /// 获取或设置实体主键值
        /// </summary>
        public object Value
        {
            // Both accessors go through the abstract hooks, so the derived class decides how the
            // value is stored and how a written value is converted.
            get { return GetValue(); }
            set { SetValue(value); }
        }
        #endregion //IEntityKey Members

        #region ISerializable Members
        /// <summary>
        /// Restores only the entity name; the deserialization constructors of derived classes chain
        /// here and then read their own value.
        /// </summary>
        protected AbstractKey(SerializationInfo info, StreamingContext context)
        {
            _entityName = info.GetString("EntityName");
        }

        /// <summary>
        /// 将主键数据写入序列化信息
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The "EntityName" entry name must match the one read back by the deserialization
            // constructor above.
            info.AddValue("EntityName", _entityName);
        }
        #endregion //ISerializable Members


        /// <summary>
        /// Null keys are rejected before keyInfo is read. With implicitCast true, a value whose
        /// type differs from the key property's basic runtime type is converted first, e.g. the
        /// string "42" for a long key becomes 42L, and Convert.ChangeType throws if that fails.
        /// With implicitCast false the value is passed on unchanged and must already have a
        /// supported type.
        /// </summary>
        public static AbstractKey CreateEntityKey(IEntityKeyInfo keyInfo, object key, bool implicitCast)
        {
            if (key == null)
            {
                logger.WriteTraceLog(LogLevel.WARN, "实体主键值不能为null");
                throw new VALRELIODataException(DataErrorCode.ENTITY_KEY_VALUE_IS_NULL);
            }

            IEntityInfo entityInfo = keyInfo.Entity;
            IPropertyInfo propInfo = keyInfo.KeyProperty;
            Type expectedKeyType = propInfo.DataType.BasicRuntimeType;
            if (implicitCast && !expectedKeyType.IsInstanceOfType(key))
            {
                key = Convert.ChangeType(key, expectedKeyType);
            }

            return CreateEntityKey(entityInfo.FullName, key);
        }


        /// <summary>
        /// Picks the key class from the value's type code. Int32 is widened to long, so 7 and 7L
        /// both give a LongKey holding 7, and an IntegerKey is never produced here. A string gives
        /// a StringKey, and any other type is logged and rejected.
        /// </summary>
        internal static AbstractKey CreateEntityKey(string entityName, object key)
        {
            if (key == null)
            {
                logger.WriteTraceLog(LogLevel.WARN, "实体主键值不能为null");
                throw new VALRELIODataException(DataErrorCode.ENTITY_KEY_VALUE_IS_NULL);
            }

            Type type = key.GetType();
            TypeCode code = Type.GetTypeCode(type);
            switch (code)
            {
                case TypeCode.Int32:
                case TypeCode.Int64:
                    long longValue = Convert.ToInt64(key);
                    return new LongKey(entityName, longValue);

                case TypeCode.String:
                    return new StringKey(entityName, (string)key);

                default:
                    logger.WriteTraceLog(LogLevel.WARN, "不支持的实体主键值或类型" + key.ToString());
                    throw new VALRELIODataException(DataErrorCode.NOT_SUPPORTED_ENTITY_KEY_OR_TYPE, key);
            }
        }

        /// <summary>
        /// Throwing form of the check: it throws for null or unsupported values instead of
        /// returning false.
        /// </summary>
        public static void CheckKeyType(object key)
        {
            CheckKeyType(key, true);
        }
        /// <summary>
        /// A null value is logged in either mode; with throwOnFailure false it returns false rather
        /// than throwing.
        /// </summary>
        public static bool CheckKeyType(object key, bool throwOnFailure)
        {
            if (key == null)
            {
                logger.WriteTraceLog(LogLevel.WARN, "实体主键值不能为null");
                if (throwOnFailure)
                {
                    throw new VALRELIODataException(DataErrorCode.ENTITY_KEY_VALUE_IS_NULL);
                }

                return false;
            }

            Type type = key.GetType();
            return CheckKeyType(type, throwOnFailure);
        }

        /// <summary>
        /// Only Int32, Int64 and String pass, so a short or a Guid type returns false, or is logged
        /// and throws when throwOnFailure is true. An enum type reports its underlying type code,
        /// so an int-based enum type passes.
        /// </summary>
        public static bool CheckKeyType(Type keyType, bool throwOnFailure)
        {
            TypeCode code = Type.GetTypeCode(keyType);
            if (code == TypeCode.Int32 || code == TypeCode.Int64 || code == TypeCode.String)
            {
                return true;
            }

            if (throwOnFailure)
            {
                logger.WriteTraceLog(LogLevel.WARN, "不支持的实体主键值或类型：" + keyType.FullName);
                throw new VALRELIODataException(DataErrorCode.NOT_SUPPORTED_ENTITY_KEY_OR_TYPE, keyType.FullName);
            }
            return false;
        }
    }
    #endregion //AbstractKey
}
