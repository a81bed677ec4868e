using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common
{
	public static class EntityHelper
	{
		/// <summary>
		/// Finds an extension method for a context object and calls it.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="contextObject">The context object.</param>
		/// <param name="propertyName">Name of the property.</param>
		internal static object TryGetValueOnExtensionMethod(RiaSession session, object contextObject,
				string propertyName)
		{
			MethodInfo extensionMethod =
				TryGetExtensionMethod(contextObject.GetType(), propertyName);
			// The element is passed both as the target and as the first argument, the way a static
			// extension method is called through reflection, followed by the session.
			return extensionMethod.Invoke(contextObject, new object[] { contextObject, session });
		}

		/// <summary>
		/// Finds an extension method given the type of the extended object and the method name.
		/// </summary>
		/// <param name="contextObjectType">the type of the extended object</param>
		/// <param name="methodName">the method name</param>
		/// <returns>the method</returns>
		internal static MethodInfo TryGetExtensionMethod(Type contextObjectType, string methodName)
		{
			// Registered extension methods are looked up by the full type name of the context
			// object, so methods registered for a base type or an interface are not found here.
			List<MethodInfo> methodNames = EntityService.GetKnownEntityWrapperExtensions()
				.FirstOrDefault(kv => kv.Key == contextObjectType.FullName).Value;
			if (methodNames == null)
			{
				// Both failures throw, so callers get an exception rather than a null method.
				throw new Exception($"Collection not found: {methodName}");
			}

			MethodInfo foundMethodName = methodNames.FirstOrDefault(mi => mi.Name == methodName);
			if (foundMethodName == null)
			{
				throw new Exception($"Collection not found: {methodName}");
			}
			return foundMethodName;
		}
	}
}
