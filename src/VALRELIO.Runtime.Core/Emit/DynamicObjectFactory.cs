/*
 * Generates dynamic types for a key once, caches them and creates objects from them. GetPair looks
 * up or generates the Pair under a lock. CreateObject takes the first type of that pair and
 * invokes the instance constructor whose parameters match ArgumentTypes, public or not.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace VALRELIO.Runtime.Core.Emit
{
    /// <summary>
    /// 动态对象工厂：每个键只生成一次类型，并通过其构造函数创建对象
    /// </summary>
    public abstract class DynamicObjectFactory
    {
        /// <summary>
        /// Keys are compared by their Equals and GetHashCode; a null key makes the dictionary
        /// throw.
        /// </summary>
        private readonly Dictionary<object, Pair> _pairs = new Dictionary<object, Pair>();

        protected abstract DynamicAssemblyGenerator Generator { get; }

        protected abstract Type[] ArgumentTypes { get; }

        public Pair GetPair(object key)
        {
            // The lock covers generation too, so concurrent callers for one key wait and share a
            // single Pair, and generation for different keys is serialized.
            lock (_pairs)
            {
                Pair pair;
                if (!_pairs.TryGetValue(key, out pair))
                {
                    pair = new Pair(Generator.TypeGenerator.Generate(key));
                    _pairs.Add(key, pair);
                }
                return pair;
            }
        }

        public object CreateObject(object key, object[] args)
        {
            // Only the first generated type is instantiated. args must match ArgumentTypes in
            // count, order and type.
            Type type = GetPair(key).DynamicTypes[0];
            ConstructorInfo constructor = type.GetConstructor(
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, ArgumentTypes, null);
            return constructor.Invoke(args);
        }

        /// <summary>
        /// 键对应的动态类型
        /// </summary>
        public class Pair
        {
            private readonly Type[] _dynamicTypes;

            public Pair(Type[] dynamicTypes)
            {
                _dynamicTypes = dynamicTypes;
            }

            public Type[] DynamicTypes
            {
                get { return _dynamicTypes; }
            }
        }
    }
}
