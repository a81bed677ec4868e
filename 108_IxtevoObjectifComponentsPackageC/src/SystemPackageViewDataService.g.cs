#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
	using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
	using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
	using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
	
	public class SystemPackageViewDataService : EntityAndRevisionViewDataServiceBase<SystemPackageViewData, IPackage, IPackageRevision>
	{
		
		protected override void CopyFromEntity(RiaSession session, SystemPackageViewData resultViewData, object parentEntity, IPackage sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			IEnumerable<IPackage> packages = new List<IPackage>();
			long? packagesCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("Packages").HasValue)
				{
					packages = GetItems(session, sourceEntity.Packages, "Packages", filter);
				}
				else
				{
					packagesCount = childCounts.GetChildCount("Packages");
				}
			}
			IEnumerable<PackageDiagram> packageDiagrams = new List<PackageDiagram>();
			long? packageDiagramsCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("PackageDiagrams").HasValue)
				{
					packageDiagrams = GetItems(session, sourceEntity.GetPackageDiagrams(session), "PackageDiagrams", filter);
				}
				else
				{
					packageDiagramsCount = childCounts.GetChildCount("PackageDiagrams");
				}
			}
			IEnumerable<SourceFile> sourceFiles = new List<SourceFile>();
			long? sourceFilesCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("SourceFiles").HasValue)
				{
					sourceFiles = GetItems(session, sourceEntity.SourceFiles, "SourceFiles", filter);
				}
				else
				{
					sourceFilesCount = childCounts.GetChildCount("SourceFiles");
				}
			}
			IEnumerable<BinaryFile> binaryFiles = new List<BinaryFile>();
			long? binaryFilesCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("BinaryFiles").HasValue)
				{
					binaryFiles = GetItems(session, sourceEntity.BinaryFiles, "BinaryFiles", filter);
				}
				else
				{
					binaryFilesCount = childCounts.GetChildCount("BinaryFiles");
				}
			}
			IEnumerable<PackageDiagramReference> childPackageDiagramReferences = new List<PackageDiagramReference>();
			long? childPackageDiagramReferencesCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("ChildPackageDiagramReferences").HasValue)
				{
					childPackageDiagramReferences = GetItems(session, sourceEntity.GetChildPackageDiagramReferences(session), "ChildPackageDiagramReferences", filter);
				}
				else
				{
					childPackageDiagramReferencesCount = childCounts.GetChildCount("ChildPackageDiagramReferences");
				}
			}
			IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
			Dictionary<String, Int64> additionalChildrenCounts = null;
			if (sourceEntity != null && depth > 0)
			{
				additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<SystemPackageViewData>(session, "AdditionalChildren", sourceEntity, filter);
			}
			else if (sourceEntity != null)
			{
				additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
				additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<SystemPackageViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
			}
			if (sourceEntity != null)
			{
				resultViewData.AssignedLanguage = sourceEntity.GetAssignedLanguage();
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
				}
				if (sourceEntity.DescribingDocument != null)
				{
					additionalChildren = additionalChildren.Where((KeyValuePair<object, Type> child) => { return !(child.Key is Document) || !((child.Key as Document).Id == sourceEntity.DescribingDocument.Id); });
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.TechnicalName = sourceEntity.TechnicalName;
				resultViewData.Path = sourceEntity.Path;
				resultViewData.IsRelativePath = sourceEntity.IsRelativePath;
				resultViewData.Uuid = sourceEntity.Uuid;
				resultViewData.PackageSortKind = sourceEntity.PackageSortKind;
				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
				if (depth == 0)
				{
					resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<SystemPackageViewData>(session, packagesCount, packages);
					resultViewData.PackageDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageDiagramViewData>(session, packageDiagramsCount, packageDiagrams);
					resultViewData.SourceFiles = ViewDataServiceFactory.QueryLazyViewDataCollection<SourceFileViewData>(session, sourceFilesCount, sourceFiles);
					resultViewData.BinaryFiles = ViewDataServiceFactory.QueryLazyViewDataCollection<BinaryFileViewData>(session, binaryFilesCount, binaryFiles);
					resultViewData.ChildPackageDiagramReferences = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageDiagramReferenceViewData>(session, childPackageDiagramReferencesCount, childPackageDiagramReferences);
				}
				else
				{
					resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<SystemPackageViewData>(session, packages, depth, filter, grandChildCounts);
					resultViewData.PackageDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageDiagramViewData>(session, packageDiagrams, depth, filter, grandChildCounts);
					resultViewData.SourceFiles = ViewDataServiceFactory.QueryLazyViewDataCollection<SourceFileViewData>(session, sourceFiles, depth, filter, grandChildCounts);
					resultViewData.BinaryFiles = ViewDataServiceFactory.QueryLazyViewDataCollection<BinaryFileViewData>(session, binaryFiles, depth, filter, grandChildCounts);
					resultViewData.ChildPackageDiagramReferences = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageDiagramReferenceViewData>(session, childPackageDiagramReferences, depth, filter, grandChildCounts);
				}
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts, additionalChildrenCounts);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override bool EnableCalculationOfGrandChildCountForLazyLoading { get { return true; } }

		protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
		{
			return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
		}

		protected override void CopyToEntity(RiaSession session, IPackage targetEntity, SystemPackageViewData sourceViewData)
		{
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
			}
			targetEntity.TechnicalName = sourceViewData.TechnicalName;
			targetEntity.Path = sourceViewData.Path;
			targetEntity.IsRelativePath = sourceViewData.IsRelativePath;
			EntityId existingPositionId = targetEntity.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.ElementPosition);
			if (sourceViewData.ElementPositionId == null)
			{
				targetEntity.ElementPosition = null;
			}
			else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(existingPositionId))
			{
				targetEntity.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
			}
			else if (existingPositionId == sourceViewData.ElementPositionId)
			{
				targetEntity.ElementPosition.Position = sourceViewData.Position;
				session.SaveOrUpdate(targetEntity.ElementPosition);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
			}
			session.SaveOrUpdate(targetEntity);
		}

		protected override IPackage CreateEntity(RiaSession session, Object parentEntity)
		{
			IPackage createdEntity = null;
			if (parentEntity is IPackage)
			{
				IPackage parentPackage = (IPackage)parentEntity;
				createdEntity = new IPackage();
				createdEntity.ParentAsPackage = parentPackage;
			}
			else if (parentEntity is Organization)
			{
				Organization parentOrganization = (Organization)parentEntity;
				createdEntity = new IPackage();
				createdEntity.ParentAsOrganization = parentOrganization;
			}
			else if (parentEntity is Pattern)
			{
				Pattern parentPattern = (Pattern)parentEntity;
				createdEntity = new IPackage();
				createdEntity.ParentAsPattern = parentPattern;
			}
			else if (parentEntity is Project)
			{
				Project parentProject = (Project)parentEntity;
				createdEntity = new IPackage();
				createdEntity.ParentAsProject = parentProject;
			}
			else if (parentEntity is IElement)
			{
				IElement parentElement = (IElement)parentEntity;
				createdEntity = new IPackage();
				parentElement.AddItemToOwnedElements(createdEntity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return createdEntity;
		}

		protected override IPackage CreateEntity(RiaSession session, Object parentEntity, SystemPackageViewData sourceViewData)
		{
			IPackage rslt = CreateEntity(session, parentEntity);
			if (rslt.ParentAsProject != null && parentEntity is Project)
			{
				rslt.ElementPosition = new ElementPosition();
				rslt.ElementPosition.Position = rslt.ParentAsProject.Packages.Count - 1;
			}
			return rslt;
		}

		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.SystemPackagesViewData" && extensionPointName == "RootPackages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SystemContextViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.RelationshipBrowserViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.ProcessViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProductionBrowserComponent.ProductionBrowserViewDatas.ProductionViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewDatas.PSMViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PimBrowserComponent.PimBrowserViewDatas.PIMViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementDialogData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementOrActivityDialogData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementsAndActivitiesDialogData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
			{
				foreach (Object item in GetItems(session, ((Pattern)parentEntity).PatternPackages, "PatternPackages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementsDialogData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.SpecificationBrowserComponent.SpecificationBrowserViewDatas.SpecificationViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas.SystemViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ExportPackagesDialogData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfExportDialogSelectElementsViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementOrActivityFromProjectsProjectViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementGroupItemsDialogData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementProjectViewData" && extensionPointName == "Packages" && parentEntity is Project)
			{
				foreach (Object item in GetItems(session, ((Project)parentEntity).Packages, "Packages", filter))
				{
					yield return new KeyValuePair<Object, Type>(item, typeof(SystemPackageViewData));
				}
			}
		}

		protected override void CopyFromEntityRevision(RiaSession session, SystemPackageViewData resultViewData, Object parentEntity, IPackageRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			IEnumerable<IPackageRevision> packages = new List<IPackageRevision>();
			long? packagesCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("Packages").HasValue)
				{
					packages = GetItems(session, sourceEntity.Packages, "Packages", filter);
				}
				else
				{
					packagesCount = childCounts.GetChildCount("Packages");
				}
			}
			IEnumerable<PackageDiagramRevision> packageDiagrams = new List<PackageDiagramRevision>();
			long? packageDiagramsCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("PackageDiagrams").HasValue)
				{
					packageDiagrams = GetItems(session, sourceEntity.GetPackageDiagrams(session), "PackageDiagrams", filter);
				}
				else
				{
					packageDiagramsCount = childCounts.GetChildCount("PackageDiagrams");
				}
			}
			IEnumerable<SourceFileRevision> sourceFiles = new List<SourceFileRevision>();
			long? sourceFilesCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("SourceFiles").HasValue)
				{
					sourceFiles = GetItems(session, sourceEntity.SourceFiles, "SourceFiles", filter);
				}
				else
				{
					sourceFilesCount = childCounts.GetChildCount("SourceFiles");
				}
			}
			IEnumerable<BinaryFileRevision> binaryFiles = new List<BinaryFileRevision>();
			long? binaryFilesCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("BinaryFiles").HasValue)
				{
					binaryFiles = GetItems(session, sourceEntity.BinaryFiles, "BinaryFiles", filter);
				}
				else
				{
					binaryFilesCount = childCounts.GetChildCount("BinaryFiles");
				}
			}
			IEnumerable<PackageDiagramReferenceRevision> childPackageDiagramReferences = new List<PackageDiagramReferenceRevision>();
			long? childPackageDiagramReferencesCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || !childCounts.GetChildCount("ChildPackageDiagramReferences").HasValue)
				{
					childPackageDiagramReferences = GetItems(session, sourceEntity.GetChildPackageDiagramReferences(session), "ChildPackageDiagramReferences", filter);
				}
				else
				{
					childPackageDiagramReferencesCount = childCounts.GetChildCount("ChildPackageDiagramReferences");
				}
			}
			IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
			Dictionary<String, Int64> additionalChildrenCounts = null;
			if (sourceEntity != null && depth > 0)
			{
				additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<SystemPackageViewData>(session, "AdditionalChildren", sourceEntity, filter);
			}
			else if (sourceEntity != null)
			{
				additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
				additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<SystemPackageViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
			}
			if (sourceEntity != null)
			{
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
				}
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.TechnicalName = sourceEntity.TechnicalName;
				resultViewData.Path = sourceEntity.Path;
				resultViewData.IsRelativePath = sourceEntity.IsRelativePath;
				resultViewData.Uuid = sourceEntity.Uuid;
				resultViewData.PackageSortKind = sourceEntity.PackageSortKind;
				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, depth, filter);
				if (depth == 0)
				{
					resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<SystemPackageViewData>(session, packagesCount, packages);
					resultViewData.PackageDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageDiagramViewData>(session, packageDiagramsCount, packageDiagrams);
					resultViewData.SourceFiles = ViewDataServiceFactory.QueryLazyViewDataCollection<SourceFileViewData>(session, sourceFilesCount, sourceFiles);
					resultViewData.BinaryFiles = ViewDataServiceFactory.QueryLazyViewDataCollection<BinaryFileViewData>(session, binaryFilesCount, binaryFiles);
					resultViewData.ChildPackageDiagramReferences = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageDiagramReferenceViewData>(session, childPackageDiagramReferencesCount, childPackageDiagramReferences);
				}
				else
				{
					resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<SystemPackageViewData>(session, packages, depth, filter, grandChildCounts);
					resultViewData.PackageDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageDiagramViewData>(session, packageDiagrams, depth, filter, grandChildCounts);
					resultViewData.SourceFiles = ViewDataServiceFactory.QueryLazyViewDataCollection<SourceFileViewData>(session, sourceFiles, depth, filter, grandChildCounts);
					resultViewData.BinaryFiles = ViewDataServiceFactory.QueryLazyViewDataCollection<BinaryFileViewData>(session, binaryFiles, depth, filter, grandChildCounts);
					resultViewData.ChildPackageDiagramReferences = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageDiagramReferenceViewData>(session, childPackageDiagramReferences, depth, filter, grandChildCounts);
				}
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts, additionalChildrenCounts);
			}
		}
	}
}

#pragma warning restore 1591
