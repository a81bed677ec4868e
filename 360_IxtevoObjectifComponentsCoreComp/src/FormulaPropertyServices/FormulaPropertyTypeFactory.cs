/*
 * Builds, once in the static constructor, a registry from the full type name of each exported
 * non-abstract IFormulaPropertyType class in the components directories to its type info.
 * TryGetFormulaPropertyType creates a new instance on every call, so each caller can Init its own
 * copy with its own configuration. A lock guards all access to the registry.
 */
using System;
using System.Collections.Generic;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices
{
	public static class FormulaPropertyTypeFactory
	{
		private static readonly ILog Logger
			= LogManager.GetLogger(typeof(FormulaPropertyTypeFactory));

		private static readonly object _knownPropertyTypesLockObject = new();
		private static readonly Dictionary<String, TypeInfo> _knownPropertyTypesByFullName = new Dictionary<String, TypeInfo>();

		// Init
		static FormulaPropertyTypeFactory()
		{
			try
			{
				InitFormulaPropertyTypeFactory();
			}
			catch (Exception exc)
			{
				// A failed scan is only logged, leaving the registry empty or partial, so later
				// lookups return false instead of throwing.
				Logger.Error(exc);
			}
		}

		public static IEnumerable<String> AvailablePropertyTypeFullNames
		{
			get
			{
				lock (_knownPropertyTypesLockObject)
				{
					return _knownPropertyTypesByFullName.Keys;
				}
			}
		}

		/// <summary>
		/// Calling this empty method runs the static constructor if it has not run yet, which lets
		/// the assembly scan happen at a chosen time.
		/// </summary>
		public static void ForceInitialize()
		{
		}

		private static void InitFormulaPropertyTypeFactory()
		{
			var formulaPropertyTypeInfos = AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(IFormulaPropertyType) }, AssemblySearchOption.ComponentsDirectories);
			foreach (var info in formulaPropertyTypeInfos)
			{
				// Each class is instantiated here only to read its runtime type name; a later
				// class with the same full name replaces the earlier entry.
				var formulaPropertyType = (IFormulaPropertyType)info.InvokeDefaultConstructor();
				var formulaPropertyTypeFullName = formulaPropertyType.GetType().FullName;
				lock (_knownPropertyTypesLockObject)
				{
					_knownPropertyTypesByFullName[formulaPropertyTypeFullName] = info;
				}
			}
		}

		public static Boolean TryGetFormulaPropertyType(string propertyTypeTypeFullName, out IFormulaPropertyType propertyType)
		{
			propertyType = null;
			lock (_knownPropertyTypesLockObject)
			{
				if (_knownPropertyTypesByFullName.TryGetValue(propertyTypeTypeFullName, out var info))
				{
					propertyType = (IFormulaPropertyType)info.InvokeDefaultConstructor();
				}
			}

			return propertyType != null;
		}
	}
}
