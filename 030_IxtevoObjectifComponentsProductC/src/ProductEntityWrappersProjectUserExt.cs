/*
 * Extension methods on ProjectUser that pick out its DomainElements whose SubtypeName equals the
 * full name of one of five wrapper types, and wrap each match in that type with the caller's
 * session. All five methods follow the same pattern. Each call builds a new list, so the result is
 * a snapshot: adding to it or removing from it does not change the user's DomainElements. The
 * attributes on each method name the wrapper type and the DomainElements subset for the framework
 * to read.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections;
using EntityService = Ixtevo.RiaFramework.RiaServices.EntityService;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Linq;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;



namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers
{
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.EntityWrapperExtensionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser))]
	public static class ProductEntityWrappersProjectUserExt
	{
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperTypeAttribute(typeof(FileProductDownloadSettings))]
	[RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
	
	public static IList<FileProductDownloadSettings> GetFileProductDownloadSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser projectUser, RiaSession session)
	{

		// A new list is returned on every call; it is empty, not null, when no element matches,
		// and keeps the order in which DomainElements enumerates.
		var result = new List<FileProductDownloadSettings>();
		foreach (var iteminstance in projectUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.FileProductDownloadSettings"))
		{
		// Each wrapper is built around the existing element, so changes made through it reach that
		// element; a fresh wrapper object is made each call.
		result.Add(new FileProductDownloadSettings(session, iteminstance));
		}

		return result;

	}	
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperTypeAttribute(typeof(DirectoryProductDownloadSettings))]
	[RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
	
	public static IList<DirectoryProductDownloadSettings> GetDirectoryProductDownloadSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser projectUser, RiaSession session)
	{

		var result = new List<DirectoryProductDownloadSettings>();
		foreach (var iteminstance in projectUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductDownloadSettings"))
		{
		result.Add(new DirectoryProductDownloadSettings(session, iteminstance));
		}

		return result;

	}	
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperTypeAttribute(typeof(DirectoryProductCheckInSettings))]
	[RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
	
	public static IList<DirectoryProductCheckInSettings> GetDirectoryProductCheckInSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser projectUser, RiaSession session)
	{

		var result = new List<DirectoryProductCheckInSettings>();
		foreach (var iteminstance in projectUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductCheckInSettings"))
		{
		result.Add(new DirectoryProductCheckInSettings(session, iteminstance));
		}

		return result;

	}	
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperTypeAttribute(typeof(RecentlyUsedPathSetting))]
	[RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
	
	public static IList<RecentlyUsedPathSetting> GetRecentlyUsedPathSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser projectUser, RiaSession session)
	{

		var result = new List<RecentlyUsedPathSetting>();
		// Finds elements created by the RecentlyUsedPathSetting(RiaSession) constructor, which
		// stamps this same SubtypeName; if either string changes alone, saved settings stop being
		// found.
		foreach (var iteminstance in projectUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.RecentlyUsedPathSetting"))
		{
		// This constructor throws ArgumentNullException when session is null, so a null session
		// fails here only if at least one element matches; with no matches an empty list comes
		// back.
		result.Add(new RecentlyUsedPathSetting(session, iteminstance));
		}

		return result;

	}	
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperTypeAttribute(typeof(CompareDirectorySettings))]
	[RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
	
	public static IList<CompareDirectorySettings> GetCompareDirectorySetting(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser projectUser, RiaSession session)
	{

		var result = new List<CompareDirectorySettings>();
		foreach (var iteminstance in projectUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.CompareDirectorySettings"))
		{
		result.Add(new CompareDirectorySettings(session, iteminstance));
		}

		return result;

	}	
	}
}
