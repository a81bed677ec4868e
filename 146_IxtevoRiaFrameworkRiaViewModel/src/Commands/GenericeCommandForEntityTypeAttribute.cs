/*
 * Tags a class, possibly several times, with an entity type's full name and an optional stereotype
 * name, and reads those tags back from a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class GenericeCommandForEntityTypeAttribute : Attribute
	{
		public string EntityTypeFullName { get; private set; }

		public string StereoTypeName { get; private set; }

		/// <summary>
		/// The entity type's full name, as a named attribute argument.
		/// </summary>
		public string Id { get { return EntityTypeFullName; } set { EntityTypeFullName = value; } }

		public GenericeCommandForEntityTypeAttribute() { }

		public GenericeCommandForEntityTypeAttribute(string entityTypeFullName)
		{
			// A null or empty name throws ArgumentException. Only the parameterless constructor
			// leaves the name null, to be set through Id.
			if (string.IsNullOrEmpty(entityTypeFullName))
				throw new ArgumentException();

			EntityTypeFullName = entityTypeFullName;
		}

		/// <summary>
		/// A null type passes a null name on, so it also ends in ArgumentException.
		/// </summary>
		public GenericeCommandForEntityTypeAttribute(Type entityType) : this(entityType?.FullName) { }

		public GenericeCommandForEntityTypeAttribute(string entityTypeFullName, string stereoTypeName) : this(entityTypeFullName)
		{
			StereoTypeName = stereoTypeName;
		}

		public static IEnumerable<GenericeCommandForEntityTypeAttribute> GetFromType(Type type)
		{
			if (type == null) { throw new ArgumentNullException("type"); }
			// Passing false returns only attributes declared on this type itself, not those on its
			// base classes.
			return type.GetCustomAttributes(typeof(GenericeCommandForEntityTypeAttribute), false).Cast<GenericeCommandForEntityTypeAttribute>();
		}
	}
}
