/*
 * Handles enumerable properties by working on the collection object itself. New items come from
 * the first of the given factories that can build the collection's element type. Additions and
 * removals go straight through the non-generic IList interface, and collections that do not
 * implement it are left unchanged.
 */
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PropertyProcessors
{
	public class DirectEnumerablePropertyProcessor : IEnumerablePropertyProcessor
	{
		private readonly List<GenericFactories.IGenericFactory> _genericFactories;

		public DirectEnumerablePropertyProcessor(IEnumerable<GenericFactories.IGenericFactory> genericFactoriesForItemCreation)
		{
			// Copied to a list so the order of the factories, which decides which one wins, stays
			// fixed.
			_genericFactories = genericFactoriesForItemCreation.ToList();
		}

		public object CreateItemForEnumerableProperty(object propertyOwner, string propertyName, Type propertyType)
		{
			var itemType = GetItemTypeOfEnumerable(propertyType);

			object item = null;

			foreach (var factory in _genericFactories)
			{
				item = factory.CreateInstanceOfType(itemType);
				if (item != null)
					break;
			}

			return item;
		}

		private Type GetItemTypeOfEnumerable(Type enumerableType)
		{
			var itemType = typeof (object);

			// A type that is itself IEnumerable<T> reports T directly, since GetInterfaces does
			// not list the type itself.
			if (enumerableType.IsGenericType && enumerableType.GetGenericTypeDefinition() == typeof (IEnumerable<>))
				return enumerableType.GetGenericArguments()[0];

			// Otherwise the last implemented IEnumerable<T> found wins; for example List<string>
			// yields string, and a non-generic collection falls back to object.
			foreach (var implementedInterfaceType in enumerableType.GetInterfaces())
			{
				if (implementedInterfaceType.IsGenericType &&
				    implementedInterfaceType.GetGenericTypeDefinition() == typeof (IEnumerable<>))
					itemType = implementedInterfaceType.GetGenericArguments()[0];
			}

			return itemType;
		}

		public void AddItemsToEnumerableProperty(object propertyOwner, string propertyName, IEnumerable<object> propertyValue, IEnumerable<object> itemsToAdd)
		{
			// Materialized once so the Any check and the loop do not enumerate the source twice.
			itemsToAdd = itemsToAdd.ToList();

			if (propertyOwner == null || String.IsNullOrEmpty(propertyName) || !itemsToAdd.Any())
				return;

			var editablePropertyValue = propertyValue as System.Collections.IList;
			if (editablePropertyValue != null)
				itemsToAdd.ForEach(item => editablePropertyValue.Add(item));
		}

		public void RemoveItemsFromEnumerableProperty(object propertyOwner, string propertyName, IEnumerable<object> propertyValue, IEnumerable<object> itemsToRemove)
		{
			itemsToRemove = itemsToRemove.ToList();

			if (propertyOwner == null || String.IsNullOrEmpty(propertyName) || !itemsToRemove.Any())
				return;

			var editablePropertyValue = propertyValue as System.Collections.IList;
			// IList.Remove removes only the first equal occurrence and does nothing when the item
			// is absent.
			if (editablePropertyValue != null)
				itemsToRemove.ForEach(editablePropertyValue.Remove);
		}
	}
}
