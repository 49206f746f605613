/*
 * Builds and caches runtime enum items from enum metadata, then resolves names or values to those
 * items, either singly or as comma-separated lists. GetEnumItems fills the cache once per type
 * name. It reads the definition through IMetadataHelper, finds the runtime class through
 * ILoadStrategy, and either reuses that class's public static fields or constructs items by
 * reflection. Parse, ValueOf and their list and array variants all read from that cache. Composite
 * types combine several items with the | operator, and an empty composite input yields the none
 * item built by GetNoneEnum. Failures are logged and raised as VALRELIODataException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALRELIO.Runtime.Metadata.Model.Enums;
using VALRELIO.Runtime.Common.Logging;

namespace VALRELIO.Runtime.DataObject.Enums
{
    /// <summary>
    /// 枚举项工厂类
    /// </summary>
    public static class EnumFactory
    {
        /// <summary>
        /// Cache of name-to-item dictionaries per enum type name. A dictionary is stored only after
        /// it is fully built, so the lock-free TryGetValue readers never see a partial one. An
        /// exception during building leaves nothing cached, and the next call retries.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<string, VALRELIOEnum>>
            instances = new ConcurrentDictionary<string, IDictionary<string, VALRELIOEnum>>();

        private static readonly IGTPLog logger = VALRELIOLogManager.GetLogger(typeof(EnumFactory));

        /// <summary>
        /// Source of enum definitions: Parse and ValueOf query it directly to learn IsComposite,
        /// and GetEnumItems queries it on a cache miss.
        /// </summary>
        private static IMetadataHelper _helper = MetadataHelper.Instance;

        /// <summary>
        /// Maps a metadata name to a runtime class; TryGetClass reads it through the LoadStrategy
        /// property.
        /// </summary>
        private static ILoadStrategy _loadStrategy = DefaultLoadStrategy.Instance;

        internal static ILoadStrategy LoadStrategy
        {
            get { return _loadStrategy; }
        }

        /// <summary>
        /// 根据元数据类型名称，返回运行时类型
        /// </summary>
        /// <param name="typeName">元数据类型名称</param>
        /// <returns>GTP类型系统运行时类型</returns>
        public static Type GetRuntimeClass(string typeName)
        {
            CheckEnumTypeName(typeName);

            Type typeClz = TryGetClass(typeName);

            // TryGetClass already substitutes a default enum type when the strategy finds none, so
            // this VALRELIOEnum fallback is reached only if that default is null too.
            if (typeClz == null)
            {
                typeClz = typeof(VALRELIOEnum);
            }

            return typeClz;
        }


        /// <summary>
        /// Returns the cached dictionary for typeName, building it under a lock on a miss. The
        /// check is repeated inside the lock so that concurrent first callers build it only once.
        /// typeName is not validated here.
        /// </summary>
        public static IDictionary<string, VALRELIOEnum> GetEnumItems(string typeName)
        {
            IDictionary<string, VALRELIOEnum> items;

            if (!instances.TryGetValue(typeName, out items) || items == null)
            {
                lock (instances)
                {
                    if (!instances.TryGetValue(typeName, out items) || items == null)
                    {
                        // SortedList keeps items ordered by key, so items.Values enumerates in
                        // name order rather than definition order; ValueOf and ValueOfBasicEnums
                        // return the first match in that order.
                        items = new SortedList<string, VALRELIOEnum>();

                        IEnumInfo definition = _helper.GetEnumInfo(typeName);
                        // A missing definition is an error, unlike a missing runtime class, which
                        // falls back to a default type.
                        if (definition == null)
                        {
                            logger.WriteTraceLog(LogLevel.Error, "未找到类型为[" + typeName + "]的枚举");
                            throw new VALRELIODataException(DataErrorCode.CAN_NOT_FIND_ENUM, typeName);
                        }

                        Type enumType = TryGetClass(typeName);

                        // Only a runtime class other than VALRELIOEnum itself takes the reflection
                        // path; otherwise plain VALRELIOEnum items are created that carry the type
                        // name.
                        bool hasActualRuntimeClass = (enumType != null) && (enumType != typeof(VALRELIOEnum));

                        // A dedicated runtime class must derive from VALRELIOEnum, because every
                        // item is cast to it.
                        if (hasActualRuntimeClass && !typeof(VALRELIOEnum).IsAssignableFrom(enumType))
                        {
                            logger.WriteTraceLog(LogLevel.Error, "未找到类型为[" + enumType.FullName + "]的元数据类型");
                            throw new VALRELIODataException(DataErrorCode.TYPE_IS_NOT_METADATA_OBJECT, enumType.FullName);
                        }

                        foreach (IEnumItemInfo item in definition.Items)
                        {
                            if (hasActualRuntimeClass)
                            {
                                // A public static field declared directly on the class with the
                                // item's name supplies a predefined instance, so the cache shares
                                // that object; inherited fields are not considered.
                                FieldInfo itemField = enumType.GetField(item.Name,
                                    BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static);
                                VALRELIOEnum enumItem = null;

                                if (itemField == null)
                                {
                                    // Without such a field, an instance is created through a
                                    // public constructor taking the name, the value and the
                                    // composite flag.
                                    enumItem = (VALRELIOEnum)Activator.CreateInstance(enumType,
                                        new object[] { item.Name, item.Value, definition.IsComposite });
                                }
                                else
                                {
                                    enumItem = (VALRELIOEnum)itemField.GetValue(null);
                                }

                                // Keyed by the instance's own Name, which comes from the field's
                                // object and can differ from item.Name. A duplicate key throws and
                                // aborts the whole build.
                                items.Add(enumItem.Name, enumItem);
                            }
                            else
                            {
                                VALRELIOEnum enumItem = new VALRELIOEnum(typeName, item.Name, item.Value, definition.IsComposite);

                                if (enumItem == null)
                                {
                                    logger.WriteTraceLog(LogLevel.Error,
                                        string.Format("枚举类型[{0}]的枚举项[{1}]为null", typeName, item.Name));
                                }

                                items.Add(item.Name, enumItem);
                            }
                        }

                        // IDictionary.Add throws on an existing key, but the recheck under the
                        // lock guarantees this key is still absent.
                        instances.Add(typeName, items);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Maps a comma-separated name list to items in input order, silently skipping unknown
        /// names and keeping duplicates; entries are not trimmed. Example: "A,,B,X" splits to A, B
        /// and X, and the items for A and B are returned when X is unknown.
        /// </summary>
        public static VALRELIOEnum[] ParseBasicEnums(string typeName, string namesStr)
        {
            CheckEnumTypeName(typeName);

            var items = GetEnumItems(typeName);

            // Split is called on namesStr directly, so namesStr must not be null.
            var names = namesStr.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            var result = new List<VALRELIOEnum>();

            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];

                if (items.ContainsKey(name))
                {
                    result.Add(items[name]);
                }
            }

            return result.ToArray();
        }

        /// <summary> 
        /// 根据名称解析为GTP的枚举项
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="name">原始查询值</param>
        /// <returns></returns>
        public static VALRELIOEnum Parse(string typeName, string name)
        {
            CheckEnumTypeName(typeName);
            // The definition is fetched here only to decide compositeness. When it is missing, the
            // type counts as non-composite and GetEnumItems then throws CAN_NOT_FIND_ENUM.
            var definition = _helper.GetEnumInfo(typeName);
            var isComposited = definition != null && definition.IsComposite;
            // Composite input may be null or empty, which yields the none item, so only
            // non-composite names are checked.
            if (!isComposited)
            {
                CheckEnumName(name);
            }

            IDictionary<string, VALRELIOEnum> items = GetEnumItems(typeName);

            if (isComposited)
            {
                // Null becomes empty so that splitting yields no names.
                name = name ?? string.Empty;

                var enumNames = name.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                VALRELIOEnum result = null;
                // Each name must exist, and its item is combined into result with VALRELIOEnum's |
                // operator, starting from null. Example: "A,B" computes null | A, then that result
                // | B.
                foreach (string enumName in enumNames)
                {
                    if (items.ContainsKey(enumName))
                    {
                        result |= items[enumName];
                    }
                    else
                    {
                        throw new VALRELIODataException(DataErrorCode.CAN_NOT_FIND_ENUM_BY_ITEM_NAME, typeName, enumName);
                    }
                }

                // When the input has no names, such as "" or ",", result is still null here, and
                // GetNoneEnum's item is returned instead.
                if (result == null)
                {
                    result = GetNoneEnum(typeName);
                }

                return result;
            }

            // Non-composite case: an exact key lookup, where an unknown name throws rather than
            // returning null.
            if (items.ContainsKey(name))
            {
                return items[name];
            }
            else
            {
                throw new VALRELIODataException(DataErrorCode.CAN_NOT_FIND_ENUM_BY_ITEM_NAME, typeName, name);
            }
        }

        /// <summary>
        /// Value-based counterpart of ParseBasicEnums: each comma-separated value maps to the first
        /// item, in name order, whose Value equals it, and unmatched values are skipped.
        /// </summary>
        public static VALRELIOEnum[] ValueOfBasicEnums(string typeName, string valuesStr)
        {
            CheckEnumTypeName(typeName);

            var items = GetEnumItems(typeName);

            var values = valuesStr.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            var result = new List<VALRELIOEnum>();

            for (int i = 0; i < values.Length; i++)
            {
                string value = values[i];

                // Linear scan for each input value, so the cost grows with the number of values
                // times the number of items.
                foreach (var item in items.Values)
                {
                    if (item.Value.Equals(value))
                    {
                        result.Add(item);
                        break;
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// 根据值解析为GTP的枚举项
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="value">原始查询值</param>
        /// <returns></returns>
        public static VALRELIOEnum ValueOf(string typeName, string value)
        {
            // Resolves a value string to an item; it mirrors Parse but matches on Value instead of
            // on the dictionary key.
            CheckEnumTypeName(typeName);

            var definition = _helper.GetEnumInfo(typeName);
            var isComposited = definition != null && definition.IsComposite;
            if (!isComposited)
            {
                // Non-composite values must be non-empty; composite values may be empty.
                CheckEnumValue(value);
            }

            IDictionary<string, VALRELIOEnum> items = GetEnumItems(typeName);

            // A type whose definition lists no items yields null here instead of an exception,
            // even for an unknown value.
            if (items == null || items.Count == 0)
            {
                return null;
            }

            if (isComposited)
            {
                value = value ?? string.Empty;

                var enumValueStrs = value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                VALRELIOEnum result = null;
                foreach (string enumValueStr in enumValueStrs)
                {
                    bool valueIsEquals = false;
                    // Unlike ValueOfBasicEnums there is no break, so every item sharing this value
                    // is combined into result.
                    foreach (VALRELIOEnum enumItem in items.Values)
                    {
                        if (enumItem.Value.Equals(enumValueStr))
                        {
                            result |= enumItem;
                            valueIsEquals = true;
                        }
                    }
                    // A value that matches no item throws.
                    if (!valueIsEquals)
                    {
                        throw new VALRELIODataException(DataErrorCode.CAN_NOT_FIND_ENUM_BY_ITEM_VALUE, typeName, enumValueStr);
                    }
                }

                // No values at all (null, "" or only commas) leave result null, and the none item
                // is returned.
                if (result == null)
                {
                    result = GetNoneEnum(typeName);
                }

                return result;
            }
            // Returns the first item in name order whose Value equals the input; when several
            // items share a value, the later ones are never returned.
            foreach (var item in from enumItem in items.Values
                                 where enumItem.Value.Equals(value)
                                 select enumItem)
            {
                return item;
            }

            // Non-composite input that matches no value throws.
            throw new VALRELIODataException(DataErrorCode.CAN_NOT_FIND_ENUM_BY_ITEM_VALUE, typeName, value);
        }

        /// <summary>
        /// Creates the item for an empty composite selection through a non-public instance
        /// constructor. Because only NonPublic is requested, a public constructor with the same
        /// arguments is not found.
        /// </summary>
        private static VALRELIOEnum GetNoneEnum(string typeName)
        {
            var type = GetRuntimeClass(typeName);

            object[] param = null;

            // Plain VALRELIOEnum is constructed with the type name and null; a dedicated class is
            // constructed with null alone.
            if (type == typeof(VALRELIOEnum))
            {
                param = new object[]{
                        typeName,null
                    };
            }
            else
            {
                param = new object[]{
                        null
                    };
            }

            return (VALRELIOEnum)Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, param, null);
        }

        /// <summary>
        /// Resolves the runtime class through the load strategy and falls back to
        /// NoAssemblyClassLoader.DefaultEnumType with a warning. The result is not cached here, so
        /// the strategy is asked on every call.
        /// </summary>
        private static Type TryGetClass(string enumFullName)
        {
            Type clz = LoadStrategy.GetEnumType(enumFullName);

            if (clz == null)
            {
                clz = NoAssemblyClassLoader.DefaultEnumType;

                logger.WriteTraceLog(LogLevel.Warn, String.Format("枚举[{0}]没有运行期类型，使用通用类型GTPEnum", enumFullName));
            }

            return clz;
        }

        /// <summary>
        /// Like the other check helpers, this logs at Error and throws a VALRELIODataException with
        /// its own code; IsNullOrEmpty lets whitespace-only strings pass.
        /// </summary>
        internal static void CheckEnumName(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                logger.WriteTraceLog(LogLevel.Error, "传入的枚举名称为nul");
                throw new VALRELIODataException(DataErrorCode.ENUM_ITEM_NAME_IS_NULL, typeof(string).FullName);
            }
        }

        /// <summary>
        /// GetEnumItems and GetList do not call this; ValueOfList and ParseList reach it only
        /// through ValueOf or Parse, after GetList has run.
        /// </summary>
        internal static void CheckEnumTypeName(string typeName)
        {
            if (String.IsNullOrEmpty(typeName))
            {
                logger.WriteTraceLog(LogLevel.Error, "传入的实体的类型名称为空或null");
                throw new VALRELIODataException(DataErrorCode.TYPE_NAME_IS_NULL_OR_EMPTY, typeof(string).FullName);
            }
        }

        internal static void CheckEnumValue(string value)
        {

            if (String.IsNullOrEmpty(value))
            {
                logger.WriteTraceLog(LogLevel.Error, "传入的枚举值为null");
                throw new VALRELIODataException(DataErrorCode.ENUM_ITEM_VALUE_IS_NULL, typeof(string).FullName);
            }
        }

        /// <summary>
        /// Builds a typed list and appends the ValueOf result for each comma-separated piece, so
        /// any unmatched piece throws. Each piece is resolved alone, so a composite type gets one
        /// entry per piece rather than a single combined item.
        /// </summary>
        public static IGTPEnumList ValueOfList(string typeName, string value)
        {
            var result = GetList(typeName);

            string[] values = value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in values)
            {
                VALRELIOEnum enumItem = ValueOf(typeName, s);
                result.Add(enumItem);
            }

            return result;
        }

        /// <summary>
        /// Same as ValueOfList, but each piece is resolved by name through Parse.
        /// </summary>
        public static IGTPEnumList ParseList(string typeName, string value)
        {
            var result = GetList(typeName);

            string[] values = value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in values)
            {
                VALRELIOEnum enumItem = Parse(typeName, s);
                result.Add(enumItem);
            }

            return result;
        }

        /// <summary>
        /// Creates an empty VALRELIOEnumList closed over the class from TryGetClass, using its
        /// parameterless constructor. For a type the strategy cannot resolve, the list is built
        /// over NoAssemblyClassLoader.DefaultEnumType. The as cast yields null if that closed type
        /// does not implement IGTPEnumList.
        /// </summary>
        public static IGTPEnumList GetList(string typeName)
        {
            Type clz = typeof(VALRELIOEnumList<>);

            Type runtimeType= TryGetClass(typeName); 

            Type type = clz.MakeGenericType(runtimeType);

            object listObject = Activator.CreateInstance(type);

            return listObject as IGTPEnumList;
        }
    }
}
