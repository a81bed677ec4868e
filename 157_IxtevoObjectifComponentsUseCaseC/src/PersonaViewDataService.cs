/*
 * Supplies the compact PersonaViewData used where personas appear as items under a package or
 * pattern. CopyFromEntity fills the name, the stereotype details and the owner id.
 * LoadExtendingEntities lets system package and pattern views pull in their personas as extra
 * children.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class PersonaViewDataService: EntityViewDataServiceBase<PersonaViewData, Persona>
    {
        protected override void CopyFromEntity(RiaSession session, PersonaViewData resultViewData, object parentEntity, Persona sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is filled only when a stereotype is assigned; otherwise the
            // property keeps its prior value.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Owner resolution matches the dialog service: package first, then pattern, and
                // otherwise OwnerEntityId is left unchanged.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                // For a new persona with no entity yet, only the owner id of the parent is set.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Lazy iterator: nothing is queried until the result is enumerated. The parent view type
        /// is matched by its full name as a string, so renaming either parent view-data type
        /// silently stops these personas from being returned, with no compile error. Each persona
        /// is paired with PersonaViewData as its view-data type.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                var personasForPersonas = GetItems(session, ((IPackage) parentEntity).GetPersonas(session), "Personas", filter);
                foreach (var currentExtendingEntity in personasForPersonas)
                {
                    yield return new KeyValuePair<object, Type>(currentExtendingEntity, typeof(PersonaViewData));
                }
            }

            // The two checks are independent, but a single type name can satisfy at most one of
            // them, so one call yields personas from at most one source.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                var personasForPatternPersonas = GetItems(session, ((Pattern) parentEntity).GetPatternPersonas(session), "PatternPersonas", filter);
                foreach (var currentExtendingEntity in personasForPatternPersonas)
                {
                    yield return new KeyValuePair<object, Type>(currentExtendingEntity, typeof(PersonaViewData));
                }
            }
        }
    }
}
