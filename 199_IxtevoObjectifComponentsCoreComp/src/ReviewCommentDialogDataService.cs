/*
 * Builds the dialog data for one ReviewCommentRship, a relationship carrying a Comment and a
 * Review, and writes the comment text back. Reading resolves the element behind the Review and
 * gathers its non-empty RTF large-text properties and HTML large-string attributes into
 * RtfTextPropertyViewData items, each with a position. It also collects the Review's attachments.
 * These lists, the comment fields, the Review's summary fields and an ElementStateViewData for the
 * relationship are then projected through ViewDataServiceFactory. Writing copies the comment and
 * any nested element state, then saves. GetLargeTextPropertiesFromType is the reflection helper
 * that picks properties by their LargeTextFormat attribute.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class ReviewCommentDialogDataService : EntityViewDataServiceBase<ReviewCommentDialogData, ReviewCommentRship>
    {
        protected override void CopyFromEntity(RiaSession session, ReviewCommentDialogData resultViewData, object parentEntity, ReviewCommentRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);
            
            IEnumerable<object> properties = new List<object>();
            IEnumerable<ReviewAttachment> reviewAttachments = new List<ReviewAttachment>();
            IElement elementToReview = null;
            // A Review under a ParentMultiReview uses its own ElementToReview. A Review without
            // one uses ParentElementToReview instead.
            if (sourceEntity?.Review != null)
            {
                if (sourceEntity.Review.ParentMultiReview != null)
                {
                    elementToReview = sourceEntity.Review.ElementToReview;
                }
                else
                {
                    elementToReview = sourceEntity.Review.ParentElementToReview;
                }
                
                if (elementToReview != null)
                {
                    // The element is fetched again by entity id, and the concrete type of the
                    // returned object decides which properties reflection finds with the RTF
                    // attribute.
                    var elementToView = session.QueryEntity(session.GetEntityId(elementToReview));
                    var propertiesWithRtfText = GetLargeTextPropertiesFromType(elementToView.GetType(), "RTF");
                    var rtfTextPropertyViewData = new List<object>();
                    foreach (var property in propertiesWithRtfText)
                    {
                        var text = property.GetValue(elementToView, null) as string;
                        // Null or empty texts are skipped, so no item is created for a blank
                        // property.
                        if (string.IsNullOrEmpty(text))
                        {
                            continue;
                        }

                        // ShortDescription and Content get position 0, PreCondition gets 1, and
                        // any other RTF property name gets 2. For example, Content, PreCondition
                        // and one further RTF property yield 0, 1 and 2.
                        long position;
                        if (property.Name == "ShortDescription" || property.Name == "Content")
                        {
                            position = 0;
                        }
                        else if (property.Name == "PreCondition")
                        {
                            position = 1;
                        }
                        else
                        {
                            position = 2;
                        }

                        rtfTextPropertyViewData.Add(new RtfTextPropertyViewData()
                        {
                            PropertyName = property.Name,
                            Value = text,
                            Position = position
                        });
                    }
                    
                    // HTML texts come from the element's AllProperties rather than from
                    // reflection. ToList snapshots the filtered set before iterating, and each
                    // entry gets position short.MaxValue (32767), above the 0 to 2 given to RTF
                    // properties.
                    foreach (var elementAttribute in elementToReview.AllProperties.Where(prop => prop.PropertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY && prop.PropertyType.LargeTextFormat == LargeTextFormat.Html && !string.IsNullOrEmpty(prop.ValueAsString)).ToList())
                    {
                        rtfTextPropertyViewData.Add(new RtfTextPropertyViewData()
                        {
                            PropertyName = elementAttribute.PropertyType.Name,
                            Value = elementAttribute.ValueAsString,
                            Position = short.MaxValue
                        });
                    }

                    properties = rtfTextPropertyViewData;
                }
                
                // Attachments are taken from the Review even when no element could be resolved.
                reviewAttachments = sourceEntity.Review.ChildReviewAttachments;
            }           
            // True whenever a relationship entity was supplied and false for an empty template.
            resultViewData.IsCurrentUserAssociated = sourceEntity != null;
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.CumulativeReviewComments = sourceEntity.CumulativeReviewComments;
                resultViewData.IsNecessary = sourceEntity.IsNecessary;
                resultViewData.Comment = sourceEntity.Comment;
                // Without a Review, ReviewContent, ReviewDueDate, ReviewId, ReviewReviewKind and
                // ReviewName keep their defaults.
                if (sourceEntity.Review != null)
                {
                    resultViewData.ReviewContent = sourceEntity.Review.Content;
                    resultViewData.ReviewDueDate = sourceEntity.Review.DueDate;
                    resultViewData.ReviewId = session.GetEntityId(sourceEntity.Review);
                    resultViewData.ReviewReviewKind = sourceEntity.Review.ReviewKind;
                    resultViewData.ReviewName = sourceEntity.Review.Name;
                }
                
                // The relationship entity itself is passed, so this element state describes the
                // ReviewCommentRship rather than the ElementToReview.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                // Without a source, InitViewData seeds the element state from the parent instead
                // of querying an existing entity.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

            // Both collections are built on every call; with no Review they project the empty
            // lists set up at the start.
            resultViewData.RtfTextProperties = ViewDataServiceFactory.QueryViewDataCollection<RtfTextPropertyViewData>(session, properties, depth, filter);
            resultViewData.ReviewAttachments = ViewDataServiceFactory.QueryViewDataCollection<ReviewAttachmentViewData>(session, reviewAttachments, depth, filter);

            if (elementToReview != null)
            {
                // ElementToReview is queried one level shallower, never below 0. For example,
                // depth 2 gives 1, and depth 0 stays 0.
                resultViewData.ElementToReview = ViewDataServiceFactory.QueryViewData<ElementToReviewViewData>(session, elementToReview, newDepth, filter);
            }
        }
        
        /// <summary>
        /// Only Comment and, when supplied, the nested element state are written back. Review
        /// fields, IsNecessary and the text properties shown in the dialog are not copied.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ReviewCommentRship targetEntity, ReviewCommentDialogData sourceViewData)
        {
            targetEntity.Comment = sourceViewData.Comment;
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }            

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A Review parent becomes ParentReview and an IElement parent becomes Parent. A wrapper is
        /// unwrapped through GetInstance and retried, and any other parent type returns null.
        /// </summary>
        protected override ReviewCommentRship CreateEntity(RiaSession session, object parentEntity)
        {
            ReviewCommentRship newObject = null;
            if (parentEntity is Review parentReview)
            {
                newObject = new ReviewCommentRship();
                newObject.ParentReview = parentReview;
            } 
            else if (parentEntity is IElement parentElement)
            {
                newObject = new ReviewCommentRship();
                newObject.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newObject = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newObject;
        }

        /// <summary>
        /// Scans the type's public properties and keeps those whose LargeTextFormat attribute
        /// format matches case-insensitively, so "rtf" matches "RTF". Properties without the
        /// attribute are skipped, and the list is empty when nothing matches.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetLargeTextPropertiesFromType(Type type, string format)
        {
            var ret = new List<PropertyInfo>();
            foreach (var propInfo in type.GetProperties())
            {
                var attr = LargeTextFormatAttribute.GetFromType(propInfo);
                if (attr == null)
                {
                    continue;
                }

                if (attr.Format.Equals(format, StringComparison.InvariantCultureIgnoreCase))
                {
                    ret.Add(propInfo);
                }
            }
            return ret;
        }
    }
}
