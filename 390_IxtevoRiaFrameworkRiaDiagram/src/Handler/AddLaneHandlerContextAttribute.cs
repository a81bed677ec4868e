/*
 * Attribute that tags a handler class with the full type name of a context view model and the name
 * of its owner collection. Several may sit on one class, and GetFromType reads them back from a
 * handler type.
 */
using System;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
	/// <summary>
	/// Context information for a Add*Lane handler.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class AddLaneHandlerContextAttribute : Attribute
	{
		public string ContextViewModelTypeFullName
		{
			get { return _contextViewModelTypeFullName; }
		}

		public string OwnerCollectionName
		{
			get { return _ownerCollectionName; }
		}

		public AddLaneHandlerContextAttribute(string contextViewModelTypeFullName, string ownerCollectionName)
		{
			// Only null is rejected; empty strings are stored as given.
			if (contextViewModelTypeFullName == null)
			{
				throw new ArgumentNullException("contextViewModelTypeFullName");
			}
			if (ownerCollectionName == null)
			{
				throw new ArgumentNullException("ownerCollectionName");
			}
			_contextViewModelTypeFullName = contextViewModelTypeFullName;
			_ownerCollectionName = ownerCollectionName;
		}

		public static AddLaneHandlerContextAttribute[] GetFromType(Type addHandlerType)
		{
			if (addHandlerType == null)
			{
				throw new ArgumentNullException("addHandlerType");
			}
			// With inherit set to false, this returns only attributes declared on this exact type,
			// which matches Inherited = false. The result is an empty array, not null, when the
			// type has none.
			return (AddLaneHandlerContextAttribute[])addHandlerType.GetCustomAttributes(typeof(AddLaneHandlerContextAttribute), false);
		}

		private readonly string _contextViewModelTypeFullName;
		private readonly string _ownerCollectionName;
	}
}
