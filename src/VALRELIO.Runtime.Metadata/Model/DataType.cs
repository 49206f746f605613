/*
 * Pairs a basic data type with an optional metadata name. It maps the basic kinds to CLR types and
 * gives a type name: the metadata name when one is set, otherwise the CLR full name.
 */
using System;

namespace VALRELIO.Runtime.Metadata.Model
{
    /// <summary>
    /// 基本数据类型
    /// </summary>
    public enum BasicDataType
    {
        /// <summary>
        /// Unknown is zero, so default(BasicDataType) is Unknown.
        /// </summary>
        Unknown,
        Boolean,
        Character,
        Int32,
        Int64,
        Double,
        String,
        Binary,
        DateTime,
        Entity,
        Enum,
        Dto,
        QueryEntity,
        Model
    }

    /// <summary>
    /// 属性的数据类型
    /// </summary>
    public class DataType
    {
        private readonly BasicDataType _basicType;
        private readonly string _typeName;

        /// <param name="basicType">基本数据类型</param>
        /// <param name="typeName">实体、枚举、DTO、查询实体或模型的元数据名称</param>
        public DataType(BasicDataType basicType, string typeName)
        {
            _basicType = basicType;
            _typeName = typeName;
        }

        public BasicDataType BasicType
        {
            get { return _basicType; }
        }

        /// <summary>
        /// 引用类型的元数据名称，基本类型的运行期类型全名
        /// </summary>
        public string BasicRuntimeTypeName
        {
            get
            {
                // A non-empty type name wins even on a basic kind. (Int64, null) gives
                // "System.Int64", (Enum, "Demo.OrderStatus") gives "Demo.OrderStatus", and (Enum,
                // null) gives null.
                if (!string.IsNullOrEmpty(_typeName) || BasicRuntimeType == null)
                {
                    return _typeName;
                }
                return BasicRuntimeType.FullName;
            }
        }

        /// <summary>
        /// 基本类型的运行期类型，引用类型为null
        /// </summary>
        public Type BasicRuntimeType
        {
            get
            {
                // Unknown and the reference kinds (Entity, Enum, Dto, QueryEntity, Model) fall to
                // the default case and give null.
                switch (_basicType)
                {
                    case BasicDataType.Boolean:
                        return typeof(bool);
                    case BasicDataType.Character:
                        return typeof(char);
                    case BasicDataType.Int32:
                        return typeof(int);
                    case BasicDataType.Int64:
                        return typeof(long);
                    case BasicDataType.Double:
                        return typeof(double);
                    case BasicDataType.String:
                        return typeof(string);
                    case BasicDataType.Binary:
                        // Binary maps to a byte array.
                        return typeof(byte[]);
                    case BasicDataType.DateTime:
                        return typeof(DateTime);
                    default:
                        return null;
                }
            }
        }
    }
}
