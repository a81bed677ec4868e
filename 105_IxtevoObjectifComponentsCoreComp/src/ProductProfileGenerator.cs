/*
 * Brings the single built-in, global profile in line with the variations the product consumes, and
 * creates that profile if it does not exist yet. Inside one session and one TransactionHelper
 * call, GenerateProductProfile first syncs the profile's stereotype entries. Then, for each given
 * component, it finds or creates the profile component, marks it active and syncs its view type,
 * composition, extension, view attribute and command type entries. Components missing from the
 * given infos have their entries cleared and are deactivated. Every sync step tests items against
 * the consumed-variation map passed to the constructor, keeps or creates entries for items that do
 * not match, and calls Remove on the rest.
 */
using NHibernate;
using NHibernate.Criterion;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos;
using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.StereotypeInfos;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator
{
	internal class ProductProfileGenerator
	{
		/// <summary>
		/// Maps a variation name to the values consumed for it, for example {A: [x, y]}; every
		/// match test below intersects the names first and then, for each shared name, the values.
		/// </summary>
		private readonly Dictionary<string, IEnumerable<string>> _consumedVariations;

		private readonly ILog _logger = LogManager.GetLogger(typeof(ProductProfileGenerator));


		internal ProductProfileGenerator(Dictionary<string, IEnumerable<string>> consumedVariations)
		{
			// Stores the caller's dictionary itself rather than a copy, so later changes the
			// caller makes to it are seen by every sync step.
			_consumedVariations = consumedVariations;
		}

		
		internal void GenerateProductProfile(IEnumerable<StereoTypeInfo> stereoTypesWithVariationInfos, List<ComponentVariationInfo> componentVariationInfos)
		{
			_logger.Info("Creating/Updating ProductProfile.");
			
			using (RiaSession session = new RiaSession(new SessionInfo()))
			{
				// All reads and writes below run in one delegate passed to
				// TransactionHelper.Execute, inside the single session opened here and disposed
				// when the using block ends.
				TransactionHelper.Execute(session, _logger,
					delegate()
					{
						// Looks for the built-in profile with no owner, organization or project;
						// UniqueResult gives null when none exists and throws if more than one row
						// matches.
						Profile productProfile = session.GetNHibernateSession().CreateCriteria(typeof(Profile))
							.Add(Restrictions.IsNull("Owner"))
							.Add(Restrictions.IsNull("Organization"))
							.Add(Restrictions.IsNull("Project"))
							.Add(Restrictions.Eq("IsBuildIn", true))
							.UniqueResult<Profile>();

						// When no such profile exists, it is created as a global, non-private,
						// built-in profile carrying the global stereotype for Profile, and it is
						// saved before any entry refers to it.
						if (productProfile == null)
						{
							productProfile = new Profile();
							productProfile.Name = "ProductProfile";
							productProfile.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Profile));
							productProfile.IsBuildIn = true;
							productProfile.IsGlobal = true;
							productProfile.IsPrivate = false;
							session.SaveOrUpdate(productProfile);
						}

						// Stereotype entries hang off the profile itself, so they are synced once,
						// independently of the component loop.
						UpdateProductProfileStereotypes(session, productProfile, stereoTypesWithVariationInfos);

						foreach (ComponentVariationInfo componentVariationInfo in componentVariationInfos)
						{
							// Matched by ComponentUuid so a component profiled on an earlier call
							// is reused instead of duplicated.
							ProfileComponent profileComponent = productProfile.ProfileComponents
								.FirstOrDefault((ProfileComponent pc) => pc.ComponentUuid == componentVariationInfo.ComponentUuid);

							if (profileComponent == null)
							{
								profileComponent = new ProfileComponent();
								profileComponent.Profile = productProfile;
								profileComponent.ComponentUuid = componentVariationInfo.ComponentUuid;
							}

							// Set to true for existing components as well, which reactivates one
							// that an earlier call deactivated in the loop below.
							profileComponent.IsActive = true;
							// Saved before the five sync calls, because the entries they create
							// point at this component.
							session.SaveOrUpdate(profileComponent);

							// Each call only adds or removes entries of its own kind, so the five
							// kinds are synced independently of one another.
							UpdateProfileViewTypes(session, profileComponent, componentVariationInfo.ViewTypeVariationInfos);
							UpdateProfileViewTypeCompositions(session, profileComponent, componentVariationInfo.ViewTypeCompositionVariationInfos);
							UpdateProfileViewTypeExtensions(session, profileComponent, componentVariationInfo.ViewTypeExtensionVariationInfos);
							UpdateProfileViewAttributes(session, profileComponent, componentVariationInfo.ViewAttributeVariationInfos);
							UpdateProfileCommandTypes(session, profileComponent, componentVariationInfo.CommandTypeVariationInfos);
						}

						// Builds a list of the profile's components whose uuid is no longer among the
						// given component infos.
						List<ProfileComponent> removeProfileComponents = productProfile.ProfileComponents.ToList();
						removeProfileComponents.RemoveAll((ProfileComponent comp) =>
						componentVariationInfos.Any((ComponentVariationInfo cvi) => cvi.ComponentUuid == comp.ComponentUuid));

						// A component that dropped out is not deleted: its entries of all five
						// kinds are removed and it stays with IsActive false, so a later call that
						// lists its uuid again finds and reactivates it.
						foreach (ProfileComponent removeProfileComponent in removeProfileComponents)
						{
							ClearProfileComponent(removeProfileComponent);
							removeProfileComponent.IsActive = false;
							session.SaveOrUpdate(removeProfileComponent);
						}
					});
			}
		}

		/// <summary>
		/// Calls Remove on each command type, view attribute, view type extension, view type
		/// composition and view type entry, in that order.
		/// </summary>
		private void ClearProfileComponent(ProfileComponent profileComponent)
		{
			profileComponent.ProfileCommandTypes.ForEach((ProfileCommandType pct) => { pct.Remove();});
			profileComponent.ProfileViewAttributes.ForEach((ProfileViewAttribute pva) => { pva.Remove(); });
			profileComponent.ProfileViewTypeExtensions.ForEach((ProfileViewTypeExtension pvte) => { pvte.Remove(); });
			profileComponent.ProfileViewTypeCompositions.ForEach((ProfileViewTypeComposition pvtc) => { pvtc.Remove(); });
			profileComponent.ProfileViewTypes.ForEach((ProfileViewType pvt) => { pvt.Remove(); });
		}


		private void ClearProfileStereotypes(Profile productProfile)
		{
			productProfile.ProfileStereoTypes.ForEach((ProfileStereoType ps) => { ps.Remove(); });
		}
		

		/// <summary>
		/// Syncs the component's view type entries with the given infos. An info gets an entry when
		/// its essential variations are not all consumed, or when no variation name it shares with
		/// _consumedVariations has a value in common. With consumed {A: [x, y]}, an info with
		/// assets {A: [z]} gets an entry and one with {A: [y]} does not. Entries found or created
		/// are collected, and every other entry of the component is removed after the loop.
		/// </summary>
		private void UpdateProfileViewTypes(RiaSession session,
			ProfileComponent profileComponent,
			IEnumerable<VariationInfo> compomentViewTypeVariationInfos)
		{
			List<ProfileViewType> productProfiledViewTypes = new List<ProfileViewType>();

			foreach (VariationInfo viewTypeVariationInfo in compomentViewTypeVariationInfos)
			{
				// Becomes true as soon as one shared variation name has a common value; it stays
				// false when no names are shared at all.
				bool allXorSetsIntersected = false;
				bool allEssentialVariationsConsumed = AreEssentialVariationAssetsConsumed(viewTypeVariationInfo);

				if (allEssentialVariationsConsumed)
				{
					// Met essentials with no assets mean no entry; skipping here also leaves an
					// existing entry out of the kept list, so it gets removed.
					if (!viewTypeVariationInfo.VariationAssets.Any())
					{
						continue;
					}

					IEnumerable<string> intersection = _consumedVariations.Keys.Intersect(viewTypeVariationInfo.VariationAssets.Keys);

					if (intersection.Any())
					{
						foreach (string variationName in intersection)
						{
							if (viewTypeVariationInfo.VariationAssets[variationName].Intersect(_consumedVariations[variationName]).Any())
							{
								allXorSetsIntersected = true;
								break;
							}
						}
					}
				}

				// When essentials are not met, the asset test never ran, so such an info gets an
				// entry even if it has no assets.
				if (!allEssentialVariationsConsumed || !allXorSetsIntersected)
				{
					// Matched by ViewUuid so an entry from an earlier call is kept rather than
					// duplicated; an info listed twice adds the same entry twice, which the
					// Contains check below tolerates.
					ProfileViewType profiledViewType = profileComponent.ProfileViewTypes.FirstOrDefault((ProfileViewType pvt) => pvt.ViewUuid == viewTypeVariationInfo.Uuid);

					if (profiledViewType == null)
					{
						profiledViewType = new ProfileViewType();
						profiledViewType.ProfileComponent = profileComponent;
						profiledViewType.ViewUuid = viewTypeVariationInfo.Uuid;
						session.SaveOrUpdate(profiledViewType);
					}

					productProfiledViewTypes.Add(profiledViewType);
				}
			}

			// Runs only after the loop, so removal hits only entries that no info in this pass
			// kept or created.
			profileComponent.ProfileViewTypes.Where(pvt => !productProfiledViewTypes.Contains(pvt)).ForEach((ProfileViewType pvt) => { pvt.Remove(); });
		}


		/// <summary>
		/// Applies the same rule and flow as UpdateProfileViewTypes to composition entries, which
		/// are matched by CompositionUuid.
		/// </summary>
		private void UpdateProfileViewTypeCompositions(RiaSession session,
			ProfileComponent profileComponent,
			IEnumerable<VariationInfo> compomentViewTypeCompositionVariationInfos)
		{
			List<ProfileViewTypeComposition> productProfiledViewTypeCompositions = new List<ProfileViewTypeComposition>();

			foreach (VariationInfo viewTypeCompositionVariationInfo in compomentViewTypeCompositionVariationInfos)
			{
				bool allXorSetsIntersected = false;
				bool allEssentialVariationsConsumed = AreEssentialVariationAssetsConsumed(viewTypeCompositionVariationInfo);

				if (allEssentialVariationsConsumed)
				{
					if (!viewTypeCompositionVariationInfo.VariationAssets.Any())
					{
						continue;
					}

					IEnumerable<string> intersection = _consumedVariations.Keys.Intersect(viewTypeCompositionVariationInfo.VariationAssets.Keys);

					if (intersection.Any())
					{
						foreach (string variationName in intersection)
						{
							if (viewTypeCompositionVariationInfo.VariationAssets[variationName].Intersect(_consumedVariations[variationName]).Any())
							{
								allXorSetsIntersected = true;
								break;
							}
						}
					}
				}

				if (!allEssentialVariationsConsumed || !allXorSetsIntersected)
				{
					ProfileViewTypeComposition profiledViewTypeComposition = profileComponent.ProfileViewTypeCompositions.FirstOrDefault((ProfileViewTypeComposition pvtc) => pvtc.CompositionUuid == viewTypeCompositionVariationInfo.Uuid);

					if (profiledViewTypeComposition == null)
					{
						profiledViewTypeComposition = new ProfileViewTypeComposition();
						profiledViewTypeComposition.ProfileComponent = profileComponent;
						profiledViewTypeComposition.CompositionUuid = viewTypeCompositionVariationInfo.Uuid;
						session.SaveOrUpdate(profiledViewTypeComposition);
					}

					productProfiledViewTypeCompositions.Add(profiledViewTypeComposition);
				}
			}

			profileComponent.ProfileViewTypeCompositions.Where(pvtc => !productProfiledViewTypeCompositions.Contains(pvtc)).ForEach((ProfileViewTypeComposition pvtc) => { pvtc.Remove(); });
		}

		/// <summary>
		/// Applies the same rule and flow as UpdateProfileViewTypes to view type extension entries,
		/// which are matched by ExtensionUuid.
		/// </summary>
		private void UpdateProfileViewTypeExtensions(RiaSession session,
			ProfileComponent profileComponent,
			IEnumerable<VariationInfo> compomentViewTypeExtensionVariationInfos)
		{
			List<ProfileViewTypeExtension> productProfiledViewTypeExtensions = new List<ProfileViewTypeExtension>();

			foreach (VariationInfo viewTypeExtensionVariationInfo in compomentViewTypeExtensionVariationInfos)
			{
				bool allXorSetsIntersected = false;
				bool allEssentialVariationsConsumed = AreEssentialVariationAssetsConsumed(viewTypeExtensionVariationInfo);

				if (allEssentialVariationsConsumed)
				{
					if (!viewTypeExtensionVariationInfo.VariationAssets.Any())
					{
						continue;
					}

					IEnumerable<string> intersection = _consumedVariations.Keys.Intersect(viewTypeExtensionVariationInfo.VariationAssets.Keys);

					if (intersection.Any())
					{
						foreach (string variationName in intersection)
						{
							if (viewTypeExtensionVariationInfo.VariationAssets[variationName].Intersect(_consumedVariations[variationName]).Any())
							{
								allXorSetsIntersected = true;
								break;
							}
						}
					}
				}

				if (!allEssentialVariationsConsumed || !allXorSetsIntersected)
				{
					ProfileViewTypeExtension profiledViewTypeExtension = profileComponent.ProfileViewTypeExtensions
						.FirstOrDefault((ProfileViewTypeExtension pvte) => pvte.ExtensionUuid == viewTypeExtensionVariationInfo.Uuid);

					if (profiledViewTypeExtension == null)
					{
						profiledViewTypeExtension = new ProfileViewTypeExtension();
						profiledViewTypeExtension.ProfileComponent = profileComponent;
						profiledViewTypeExtension.ExtensionUuid = viewTypeExtensionVariationInfo.Uuid;
						session.SaveOrUpdate(profiledViewTypeExtension);
					}

					productProfiledViewTypeExtensions.Add(profiledViewTypeExtension);
				}
			}

			profileComponent.ProfileViewTypeExtensions.Where(pvte => !productProfiledViewTypeExtensions.Contains(pvte)).ForEach((ProfileViewTypeExtension pvte) => { pvte.Remove(); });
		}
		

		/// <summary>
		/// Applies the same rule and flow as UpdateProfileViewTypes to view attribute entries,
		/// which are matched by AttributeUuid.
		/// </summary>
		private void UpdateProfileViewAttributes(RiaSession session,
			ProfileComponent profileComponent,
			IEnumerable<VariationInfo> compomentViewAttributeVariationInfos)
		{
			List<ProfileViewAttribute> productProfiledViewAttributes = new List<ProfileViewAttribute>();

			foreach (VariationInfo viewAttributeVariationInfo in compomentViewAttributeVariationInfos)
			{
				bool allXorSetsIntersected = false;
				bool allEssentialVariationsConsumed = AreEssentialVariationAssetsConsumed(viewAttributeVariationInfo);

				if (allEssentialVariationsConsumed)
				{
					if (!viewAttributeVariationInfo.VariationAssets.Any())
					{
						continue;
					}

					IEnumerable<string> intersection = _consumedVariations.Keys.Intersect(viewAttributeVariationInfo.VariationAssets.Keys);

					if (intersection.Any())
					{
						foreach (string variationName in intersection)
						{
							if (viewAttributeVariationInfo.VariationAssets[variationName].Intersect(_consumedVariations[variationName]).Any())
							{
								allXorSetsIntersected = true;
								break;
							}
						}
					}
				}

				if (!allEssentialVariationsConsumed || !allXorSetsIntersected)
				{
					ProfileViewAttribute profiledViewAttribute = profileComponent.ProfileViewAttributes.FirstOrDefault((ProfileViewAttribute pva) => pva.AttributeUuid == viewAttributeVariationInfo.Uuid);

					if (profiledViewAttribute == null)
					{
						profiledViewAttribute = new ProfileViewAttribute();
						profiledViewAttribute.ProfileComponent = profileComponent;
						profiledViewAttribute.AttributeUuid = viewAttributeVariationInfo.Uuid;
						session.SaveOrUpdate(profiledViewAttribute);
					}

					productProfiledViewAttributes.Add(profiledViewAttribute);
				}
			}

			profileComponent.ProfileViewAttributes.Where(pva => !productProfiledViewAttributes.Contains(pva)).ForEach((ProfileViewAttribute pva) => { pva.Remove(); });
		}


		/// <summary>
		/// Applies the same rule and flow as UpdateProfileViewTypes to command type entries, which
		/// are matched by CommandUuid.
		/// </summary>
		private void UpdateProfileCommandTypes(RiaSession session,
			ProfileComponent profileComponent,
			IEnumerable<VariationInfo> compomentCommandTypeVariationInfos)
		{
			List<ProfileCommandType> productProfiledCommandTypes = new List<ProfileCommandType>();

			foreach (VariationInfo commandTypeVariationInfo in compomentCommandTypeVariationInfos)
			{
				bool allXorSetsIntersected = false;
				bool allEssentialVariationsConsumed = AreEssentialVariationAssetsConsumed(commandTypeVariationInfo);

				if (allEssentialVariationsConsumed)
				{
					if (!commandTypeVariationInfo.VariationAssets.Any())
					{
						continue;
					}

					IEnumerable<string> intersection = _consumedVariations.Keys.Intersect(commandTypeVariationInfo.VariationAssets.Keys);

					if (intersection.Any())
					{
						foreach (string variationName in intersection)
						{
							if (commandTypeVariationInfo.VariationAssets[variationName].Intersect(_consumedVariations[variationName]).Any())
							{
								allXorSetsIntersected = true;
								break;
							}
						}
					}
				}

				if (!allEssentialVariationsConsumed || !allXorSetsIntersected)
				{
					ProfileCommandType profiledCommandType = profileComponent.ProfileCommandTypes.FirstOrDefault((ProfileCommandType pct) => pct.CommandUuid == commandTypeVariationInfo.Uuid);

					if (profiledCommandType == null)
					{
						profiledCommandType = new ProfileCommandType();
						profiledCommandType.ProfileComponent = profileComponent;
						profiledCommandType.CommandUuid = commandTypeVariationInfo.Uuid;
						session.SaveOrUpdate(profiledCommandType);
					}

					productProfiledCommandTypes.Add(profiledCommandType);
				}
			}

			profileComponent.ProfileCommandTypes.Where(pct => !productProfiledCommandTypes.Contains(pct)).ForEach((ProfileCommandType pct) => { pct.Remove(); });
		}
		
		/// <summary>
		/// Syncs the profile's stereotype entries using only the asset test; no essential-variation
		/// check applies here. An info with no assets is skipped, and so is one whose uuid matches
		/// no loaded stereotype; in both cases no entry is kept for it, so an existing one is
		/// removed at the end. Otherwise an entry is kept or created only when no shared variation
		/// name has a common value.
		/// </summary>
		private void UpdateProductProfileStereotypes(RiaSession session,
			Profile productProfile,
			IEnumerable<StereoTypeInfo> stereoTypeInfosFromDefinitionFiles)
		{
			ISession session2 = session.GetNHibernateSession();
			List<ProfileStereoType> profileStereoTypes = new List<ProfileStereoType>();

			// Loads all stereotypes without a project or organization parent once, before the
			// loop; only these can receive entries, and matching against them then happens in
			// memory by Uuid.
			IList<IStereoType> stereoTypesNoParents = session2.CreateCriteria(typeof(IStereoType))
				.Add(Restrictions.IsNull("ParentAsProject"))
				.Add(Restrictions.IsNull("ParentAsOrganization"))
				.List<IStereoType>();

			foreach (StereoTypeInfo stereoTypeInfo in stereoTypeInfosFromDefinitionFiles)
			{
				if (stereoTypeInfo.VariationAssets.Count == 0)
				{
					continue;
				}

				// Becomes true once one shared variation name has a common value, which means the
				// stereotype gets no entry.
				bool valide = false;
				IEnumerable<string> intersection = _consumedVariations.Keys.Intersect(stereoTypeInfo.VariationAssets.Keys);

				if (intersection.Any())
				{
					foreach (string variationName in intersection)
					{
						if (stereoTypeInfo.VariationAssets[variationName].Intersect(_consumedVariations[variationName]).Any())
						{
							valide = true;
							break;
						}
					}
				}

				if (!valide)
				{
					IStereoType stereoType = stereoTypesNoParents.FirstOrDefault((IStereoType s) => s.Uuid == stereoTypeInfo.Uuid);

					if (stereoType == null)
					{
						continue;
					}
					
					// Checks the profile's existing entries first, so a stereotype that is already
					// profiled keeps its entry instead of gaining a second one.
					ProfileStereoType profileStereoType = productProfile.ProfileStereoTypes.FirstOrDefault((ProfileStereoType s) => s.StereoType == stereoType);

					if (profileStereoType == null)
					{
						profileStereoType = new ProfileStereoType();
						profileStereoType.Profile = productProfile;
						profileStereoType.StereoType = stereoType;
						session.SaveOrUpdate(profileStereoType);
					}

					profileStereoTypes.Add(profileStereoType);
				}

			}

			productProfile.ProfileStereoTypes.Where(ps => !profileStereoTypes.Contains(ps)).ForEach((ProfileStereoType ps) => { ps.Remove(); });
		}



		/// <summary>
		/// Returns true when every essential group is met. A group with an empty map is ignored;
		/// any other group needs a variation name shared with _consumedVariations whose values
		/// overlap the consumed ones. With consumed {A: [x]}, a group {A: [x, q]} is met, while {A:
		/// [q]} or {B: [x]} returns false at once. An info with no groups returns true.
		/// </summary>
		private bool AreEssentialVariationAssetsConsumed(VariationInfo variationInfo)
		{
			foreach (EssentialVariationInfo essentialVariationInfo in variationInfo.EssentialVariations)
			{
				if (essentialVariationInfo.EssentialVariations.Any())
				{
					bool allXorSetsIntersected = false;
					IEnumerable<string> intersection = _consumedVariations.Keys.Intersect(essentialVariationInfo.EssentialVariations.Keys);

					// With no shared name the group cannot be met, so the whole check fails
					// without looking at later groups.
					if (!intersection.Any())
					{
						return false;
					}

					foreach (string variationName in intersection)
					{
						if (essentialVariationInfo.EssentialVariations[variationName].Intersect(_consumedVariations[variationName]).Any())
						{
							allXorSetsIntersected = true;
							break;
						}
					}

					if (!allXorSetsIntersected)
					{
						return false;
					}
				}
			}

			return true;
		}
	}
}
