/*
 * Maps each supported relationship type to its two endpoint elements, calling one end the client
 * and the other the server. GetIsRelationship lists the eleven supported types, and
 * GetClientElement and GetServerElement each return a fixed end of every type.
 * GetRelationshipElement picks whichever end has its Id in a caller's list, and can fall back to
 * the client end. All four methods test the types in the same order. GetClientElement and
 * GetServerElement therefore treat an element that implements several of these interfaces as the
 * first one matched. Adding a relationship type means adding it to every method in the same
 * position.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    public static class RelationshipHelper
    {
        /// <summary>
        /// Returns the end whose Id, as a string, is in ids, checking the client end before the
        /// server end. When nothing matches and sendClientElementWhenIdsDontContainElements is
        /// true, it returns the client end. Example: an association with FirstClass Id 7 and
        /// SecondClass Id 9 and ids {"9"} returns SecondClass; ids {"3"} returns FirstClass only if
        /// the flag is set. Ids must match the ToString form exactly, and each Contains call
        /// enumerates ids again.
        /// </summary>
        public static IElement GetRelationshipElement(IElement relationship, IEnumerable<string> ids, bool sendClientElementWhenIdsDontContainElements)
        {
            if (relationship is IDependsRelationship depends)
            {
                // The null-conditional turns a missing end into a null key, which matches only if
                // ids itself holds null.
                if (ids.Contains(depends.ClientElement?.Id.ToString()))
                {
                    return depends.ClientElement;
                }

                if (ids.Contains(depends.ServerElement?.Id.ToString()))
                {
                    return depends.ServerElement;
                }

                // With the flag false and no match, control falls through to the later type checks
                // instead of returning. An element that also implements a later interface can
                // still match there; otherwise the method ends with null.
                if (sendClientElementWhenIdsDontContainElements)
                    return depends.ClientElement;
            }
            
            // From here on the ends are read without null checks, so a relationship with a null
            // end throws instead of being skipped. The exceptions are the ActivityResource group
            // and user.
            if (relationship is IAssociation association)
            {
                if (ids.Contains(association.FirstClass.Id.ToString()))
                {
                    return association.FirstClass;
                }

                if (ids.Contains(association.SecondClass.Id.ToString()))
                {
                    return association.SecondClass;
                }
                if (sendClientElementWhenIdsDontContainElements)
                    return association.FirstClass;
            }
            
            if (relationship is IActorGeneralization actGen)
            {
                if (ids.Contains(actGen.SpecializedActor.Id.ToString()))
                {
                    return actGen.SpecializedActor;
                }

                if (ids.Contains(actGen.GeneralizedActor.Id.ToString()))
                {
                    return actGen.GeneralizedActor;
                }
                if (sendClientElementWhenIdsDontContainElements)
                    return actGen.SpecializedActor;
            }
            
            if (relationship is ControlFlow controlFlow)
            {
                // For control flows the target activity counts as the client end and is checked
                // first; the source comes second.
                if (ids.Contains(controlFlow.TargetActivity.Id.ToString()))
                {
                    return controlFlow.TargetActivity;
                }

                if (ids.Contains(controlFlow.SourceActivity.Id.ToString()))
                {
                    return controlFlow.SourceActivity;
                }
                if (sendClientElementWhenIdsDontContainElements)
                    return controlFlow.TargetActivity;
            }
            
            if (relationship is IGeneralisation sempGen)
            {
                if (ids.Contains(sempGen.SubClass.Id.ToString()))
                {
                    return sempGen.SubClass;
                }

                if (ids.Contains(sempGen.SuperClass.Id.ToString()))
                {
                    return sempGen.SuperClass;
                }
                if (sendClientElementWhenIdsDontContainElements)
                    return sempGen.SubClass;
            }
            
            if (relationship is IExtendsRelationship extendingUseCase)
            {
                if (ids.Contains(extendingUseCase.ExtendingUseCase.Id.ToString()))
                {
                    return extendingUseCase.ExtendingUseCase;
                }

                if (ids.Contains(extendingUseCase.ExtendedUseCase.Id.ToString()))
                {
                    return extendingUseCase.ExtendedUseCase;
                }
                if (sendClientElementWhenIdsDontContainElements)
                    return extendingUseCase.ExtendingUseCase;
            }
            
            // Aggregations check the container before the part and fall back to the container.
            if (relationship is IAggregation compositionOrAggregation)
            {
                if (ids.Contains(compositionOrAggregation.Container.Id.ToString()))
                {
                    return compositionOrAggregation.Container;
                }

                if (ids.Contains(compositionOrAggregation.Part.Id.ToString()))
                {
                    return compositionOrAggregation.Part;
                }
                if (sendClientElementWhenIdsDontContainElements)
                    return compositionOrAggregation.Container;
            }
            
            if (relationship is ICommunicatesRelationship communicates)
            {
                if (ids.Contains(communicates.Actor.Id.ToString()))
                {
                    return communicates.Actor;
                }

                if (ids.Contains(communicates.UseCase.Id.ToString()))
                {
                    return communicates.UseCase;
                }
                if (sendClientElementWhenIdsDontContainElements)
                    return communicates.Actor;
            }
            
            if (relationship is IUsesRelationship uses)
            {
                if (ids.Contains(uses.IncludingUseCase.Id.ToString()))
                {
                    return uses.IncludingUseCase;
                }

                if (ids.Contains(uses.IncludedUseCase.Id.ToString()))
                {
                    return uses.IncludedUseCase;
                }
                if (sendClientElementWhenIdsDontContainElements)
                    return uses.IncludingUseCase;
            }
            
            if (relationship is IUseCaseGeneralization useCaseGen)
            {
                if (ids.Contains(useCaseGen.SpecializedUseCase.Id.ToString()))
                {
                    return useCaseGen.SpecializedUseCase;
                }

                if (ids.Contains(useCaseGen.GeneralizedUseCase.Id.ToString()))
                {
                    return useCaseGen.GeneralizedUseCase;
                }
                if (sendClientElementWhenIdsDontContainElements)
                    return useCaseGen.SpecializedUseCase;
            }
            
            if (relationship is ActivityResource activityResource)
            {
                // Three ends are checked in order: the activity, then the project group, then the
                // project user. A null group or user gives a null key and so does not match
                // ordinary ids. The fallback is the activity.
                if (ids.Contains(activityResource.Activity.Id.ToString()))
                {
                    return activityResource.Activity;
                }

                if (ids.Contains(activityResource.ProjectGroup?.Id.ToString()))
                {
                    return activityResource.ProjectGroup;
                }

                if (ids.Contains(activityResource.ProjectUser?.Id.ToString()))
                {
                    return activityResource.ProjectUser;
                }

                if (sendClientElementWhenIdsDontContainElements)
                    return activityResource.Activity;
            }


            // Reached for unsupported types, for a null relationship (pattern matching rejects
            // null), and when nothing matched with the flag false.
            return null;
        }

        public static bool GetIsRelationship(this IElement element)
        {
            // These are the same eleven types the other methods handle; a null element yields
            // false.
            bool isRelationship = element is IDependsRelationship
                                || element is IAssociation
                                || element is IActorGeneralization
                                || element is ControlFlow
                                || element is IGeneralisation
                                || element is IExtendsRelationship
                                || element is IAggregation
                                || element is ICommunicatesRelationship
                                || element is IUsesRelationship
                                || element is IUseCaseGeneralization
                                || element is ActivityResource;
            return isRelationship;
        }

        /// <summary>
        /// Returns the same end that GetRelationshipElement uses as its fallback, or null for a
        /// null or unsupported element. The end is returned as the property holds it, so it may
        /// itself be null.
        /// </summary>
        public static IElement GetClientElement(this IElement relationship)
        {
            if (relationship is IDependsRelationship depends)
            {
                return depends.ClientElement;                
            }

            if (relationship is IAssociation association)
            {
                return association.FirstClass;
            }

            if (relationship is IActorGeneralization actGen)
            {
                return actGen.SpecializedActor;
            }

            if (relationship is ControlFlow controlFlow)
            {
                // Control flows give their target activity as the client end, not the source.
                return controlFlow.TargetActivity;
            }

            if (relationship is IGeneralisation sempGen)
            {
                return sempGen.SubClass;
            }

            if (relationship is IExtendsRelationship extendingUseCase)
            {
                return extendingUseCase.ExtendingUseCase;
            }

            if (relationship is IAggregation compositionOrAggregation)
            {
                return compositionOrAggregation.Container;
            }

            if (relationship is ICommunicatesRelationship communicates)
            {
                return communicates.Actor;
            }

            if (relationship is IUsesRelationship uses)
            {
                return uses.IncludingUseCase;
            }

            if (relationship is IUseCaseGeneralization useCaseGen)
            {
                return useCaseGen.SpecializedUseCase;
            }

            if (relationship is ActivityResource activityResource)
            {
                return activityResource.Activity;
            }

            return null;
        }

        /// <summary>
        /// Returns the end opposite GetClientElement for each type, or null for a null or
        /// unsupported element.
        /// </summary>
        public static IElement GetServerElement(this IElement relationship)
        {
            if (relationship is IDependsRelationship depends)
            {
                return depends.ServerElement;
            }

            if (relationship is IAssociation association)
            {
                return association.SecondClass;
            }

            if (relationship is IActorGeneralization actGen)
            {
                return actGen.GeneralizedActor;
            }

            if (relationship is ControlFlow controlFlow)
            {
                return controlFlow.SourceActivity;
            }

            if (relationship is IGeneralisation sempGen)
            {
                return sempGen.SuperClass;
            }

            if (relationship is IExtendsRelationship extendingUseCase)
            {
                return extendingUseCase.ExtendedUseCase;
            }

            if (relationship is IAggregation compositionOrAggregation)
            {
                return compositionOrAggregation.Part;
            }

            if (relationship is ICommunicatesRelationship communicates)
            {
                return communicates.UseCase;
            }

            if (relationship is IUsesRelationship uses)
            {
                return uses.IncludedUseCase;
            }

            if (relationship is IUseCaseGeneralization useCaseGen)
            {
                return useCaseGen.GeneralizedUseCase;
            }

            if (relationship is ActivityResource activityResource)
            {
                // An activity resource's other end is a group or a user. The group wins when both
                // are set, and the method falls through to null when neither is.
                if (activityResource.ProjectGroup != null)
                {
                    return activityResource.ProjectGroup;
                }
                if (activityResource.ProjectUser != null)
                {
                    return activityResource.ProjectUser;
                }
            }

            return null;
        }
    }

}
