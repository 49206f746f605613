/*
 * A BusinessClassLoader with no assembly behind it: entity and enum type lookups and service
 * lookups return null, while metadata stream and service interface lookups throw
 * InvalidOperationException. DefaultEnumType exposes the VALRELIOEnum base type.
 */
using System;
using System.IO;
using VALRELIO.Runtime.Common;
using VALRELIO.Runtime.Core.Loaders;

namespace VALRELIO.Runtime.DataObject
{
	internal class NoAssemblyClassLoader : BusinessClassLoader
	{
		static Type _defaultEnumType = typeof(Enums.VALRELIOEnum);

		public static Type DefaultEnumType
		{
			get { return _defaultEnumType; }
		}

		public NoAssemblyClassLoader()
		{ }

		protected override Stream GetMetadataStreamInternal(string resourceFileName)
		{
			throw new InvalidOperationException();
		}

		protected override object GetServiceInternal(Type serviceInterfaceType)
		{
			return null;
		}

		protected override Type GetServiceInterfaceTypeInternal(string metadataName)
		{
			throw new InvalidOperationException();
		}

		protected override Type GetEntityRuntimeTypeInternal(string metadataName)
		{
			return null;
		}

		protected override Type GetEnumRuntimeTypeInternal(string metadataName)
		{
			return null;
		}
	}
}
