/*
 * Validation extension for PackageMerge entities; OnValidate always returns an empty string, so a
 * package merge never produces a validation message here.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
	public class PackageMergeValidationExtension : EntityWrapperExtensionBase<PackageMerge>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.Validation;
		}

		public override string OnValidate(RiaSession session, PackageMerge packageMerge)
		{
			var errors = String.Empty;
			_ = packageMerge.IsEntityDeleted;

			return errors;
		}
	}
}
