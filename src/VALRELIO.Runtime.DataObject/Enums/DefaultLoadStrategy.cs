/*
 * Singleton ILoadStrategy whose only job is to resolve an enum runtime type from its metadata name
 * through BusinessClassLoader.GetEnumRuntimeType.
 */
using System;
using VALRELIO.Runtime.Core.Loaders;

namespace VALRELIO.Runtime.DataObject.Enums
{
	internal class DefaultLoadStrategy : ILoadStrategy
	{
		public static readonly DefaultLoadStrategy Instance = new DefaultLoadStrategy();

		private DefaultLoadStrategy()
		{
		}

		#region ILoadStrategy 成员

		public Type GetEnumType(string metadataName)
		{
			return BusinessClassLoader.GetEnumRuntimeType(metadataName);
		}

		#endregion
	}
}
