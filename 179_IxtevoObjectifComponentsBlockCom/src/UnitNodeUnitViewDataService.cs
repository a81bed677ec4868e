/*
 * Maps units between entities and view data in both directions and creates new units.
 * CopyFromEntity and CopyFromEntityRevision fill the same display fields from a live unit or a
 * stored revision; only the live copy sets the owner. CopyToEntity writes name, stereotype, symbol
 * and quantity kind back and saves. A name change first schedules an automatic revision for the
 * commit. CreateEntity attaches a new unit to a package, pattern or element according to the
 * parent's type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class UnitNodeUnitViewDataService : EntityAndRevisionViewDataServiceBase<UnitNodeUnitViewData, Unit, UnitRevision>
    {
        #region methods

        protected override void CopyFromEntity(   RiaSession session,
                                                  UnitNodeUnitViewData resultViewData,
                                                  object parentEntity,
                                                  Unit sourceEntity,
                                                  Type entityType, 
                                                  int depth,
                                                  IEnumerable<Filter> filter)
        {
            

            if (sourceEntity != null)
            {
                // The custom colour is derived from the unit's instance and the session.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);

            }

            if (sourceEntity != null)
            {
                resultViewData.Name = @sourceEntity.Instance.Name;


                resultViewData.Symbol = sourceEntity.Symbol;

                // Stereotype, state and quantity kind fields are set only when the related entity
                // exists; otherwise they keep their previous values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = session.GetEntityId(sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }

                if (sourceEntity.QuantityKind != null)
                {
                    resultViewData.QuantityKindId = session.GetEntityId(sourceEntity.QuantityKind);
                    resultViewData.QuantityKindName = sourceEntity.QuantityKind.Instance.Name;
                }




                // A package owner takes precedence over a pattern owner; with neither,
                // OwnerEntityId is left as it was.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // A null source means a new unit, so only the owner is taken from the parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
            }
        }


        protected override void CopyToEntity(RiaSession session, Unit targetEntity, UnitNodeUnitViewData sourceViewData)
        {
            // Query-only view data returns before anything is changed or saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }
            // Make a copy of the unit for the history if the name is changing.
            if (targetEntity.Name != sourceViewData.Name)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }

            // With no stereotype chosen, the global stereotype named "Unit" is used. Its id is
            // written back into the caller's view data as well.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("Unit"));
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
            targetEntity.Symbol = sourceViewData.Symbol;



            // QuantityKind
            EntityId existingQuantytyKind = (targetEntity.QuantityKind == null ? null : session.GetEntityId(targetEntity.QuantityKind));


            // Four outcomes follow. A null id clears the link. An id naming a different entity,
            // ignoring version, relinks to that entity. An id equal to the current one under ==
            // renames the existing quantity kind from QuantityKindName and saves it. An id naming
            // the same entity but failing the == test throws a version conflict. For example, if
            // the unit links kind K and the view data carries K's id, equal under ==, K is renamed
            // in place.
            if (sourceViewData.QuantityKindId == null)
            {
                targetEntity.QuantityKind = null;
            }
            else if (!sourceViewData.QuantityKindId.EqualsIgnoreVersion(existingQuantytyKind))
            {
                targetEntity.QuantityKind = session.QueryEntity<QuantityKind>(sourceViewData.QuantityKindId);
            }
            else if (existingQuantytyKind == sourceViewData.QuantityKindId)
            {
                targetEntity.QuantityKind.Instance.Name = sourceViewData.QuantityKindName;
                session.SaveOrUpdate(targetEntity.QuantityKind);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The unit is saved only after every field has been assigned.
            session.SaveOrUpdate(targetEntity);


        }


        /// <summary>
        /// Returns null when the parent matches none of the cases. The IPackage test comes first,
        /// so a parent that is both a package and a pattern gets a package owner.
        /// </summary>
        protected override Unit CreateEntity(RiaSession session, object parentEntity)
        {
            Unit entity = null;

            if (parentEntity is IPackage)
            {
                IPackage parentPackage = (IPackage)parentEntity;
                entity = new Unit(session);
                entity.Package = parentPackage;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parentPattern = (Pattern)parentEntity;
                entity = new Unit(session);
                entity.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new Unit(session);
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }


        /// <summary>
        /// Fills the same display fields as CopyFromEntity but from a revision, and never sets
        /// OwnerEntityId. A null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                                       UnitNodeUnitViewData resultViewData,
                                                       object parentEntity,
                                                       UnitRevision sourceEntity,
                                                       int depth,
                                                       IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Instance, session);

            }

            if (sourceEntity != null)
            {
                resultViewData.Name = @sourceEntity.Instance.Name;

                resultViewData.Symbol = sourceEntity.Symbol;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = session.GetEntityId(sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }

                // The quantity kind name is read from the linked kind's instance, as in the live
                // copy.
                if (sourceEntity.QuantityKind != null)
                {
                    resultViewData.QuantityKindId = session.GetEntityId(sourceEntity.QuantityKind);
                    resultViewData.QuantityKindName = sourceEntity.QuantityKind.Instance.Name;
                }
            }
        }

        #endregion
    }

}
