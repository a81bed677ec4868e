using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	/// <summary>
	/// Validations for IElements which are only fired when an IElement is being manipulated. This enhancement reduces the impact on performance.
	/// </summary>
	public class IElementValidationExtension : EntityExtensionBase<IElement>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.Validation;
		}

		// ReSharper disable once InconsistentNaming
		public override string OnValidate(NHibernate.ISession session, IElement element)
		{
			string errors = "";
			if (!element.IsEntityDeleted)
			{
				if (element.Name == null)
				{
					errors += "Name must not be null.\n";
				}
				else if (element.Name.Length > 255)
				{
					errors += "_MESSAGE_|CoreComponent_Validation_NameTooLong_255";
				}
			}

			// On deletion, looks for documents in the same project or organization whose context
			// element is this element.
			if (element.IsEntityDeleted)
			{
				//If it cannot be determined, that this iElement is deleted, then we may not
				//fire any validation.
				try
				{
					var session2 = session.GetRiaSession();
					IElement contextProjectOrOrganization;
					if (element.TryGetElementContext(session2, null, out contextProjectOrOrganization))
					{
						// The LIKE prefix on HierarchicalOwnerId limits the query to the context's
						// subtree.
						foreach (var documentReference in session.CreateCriteria<Document>().Add(Restrictions.Like("HierarchicalOwnerId", contextProjectOrOrganization.HierarchicalOwnerId + "%")).Add(Restrictions.Eq("ContextElement", element)).List<Document>())
						{
							// Documents inside the deleted element's own subtree, and elements in
							// a pattern, do not block the deletion.
							if (!documentReference.IsEntityDeleted && !documentReference.HierarchicalOwnerId.StartsWith(element.HierarchicalOwnerId) && !element.IsInPattern(session2))
							{
								errors += String.Format("_MESSAGE_|CoreComponent_Validation_ReferencingElement|{0}|{1}|{2}", element.Name, element.GetQualifiedTechnicalName<Project>("/"), documentReference.GetQualifiedTechnicalName<Project>("/"));
							}
						}
					}
				}
				catch (Exception) { }
			}
			return errors;
		}
	}
}
