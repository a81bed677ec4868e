/*
 * Attribute that ties a handler class to a diagram view model type, by full name, and to the owner
 * collection that new regions go into. A class may carry several, and GetFromType collects them.
 */
using System;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
	/// <summary>
	/// Context information (diagram type) for a AddRegionHandler.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class AddRegionHandlerDiagramContextAttribute : Attribute
	{
		public string DiagramViewModelTypeFullName
		{
			get { return _diagramViewModelTypeFullName; }
		}

		public string OwnerCollectionName
		{
			get { return _ownerCollectionName; }
		}

		public AddRegionHandlerDiagramContextAttribute(string diagramViewModelTypeFullName, string ownerCollectionName)
		{
			// Names are only checked for null, so an empty string is accepted.
			if (diagramViewModelTypeFullName == null)
			{
				throw new ArgumentNullException("diagramViewModelTypeFullName");
			}
			if (ownerCollectionName == null)
			{
				throw new ArgumentNullException("ownerCollectionName");
			}
			_diagramViewModelTypeFullName = diagramViewModelTypeFullName;
			_ownerCollectionName = ownerCollectionName;
		}

		public static AddRegionHandlerDiagramContextAttribute[] GetFromType(Type addHandlerType)
		{
			if (addHandlerType == null)
			{
				throw new ArgumentNullException("addHandlerType");
			}
			// Subclasses of the handler do not see these attributes, because the lookup skips
			// inherited ones. A type without any yields an empty array.
			return (AddRegionHandlerDiagramContextAttribute[])addHandlerType.GetCustomAttributes(typeof(AddRegionHandlerDiagramContextAttribute), false);
		}

		private readonly string _diagramViewModelTypeFullName;
		private readonly string _ownerCollectionName;
	}
}
