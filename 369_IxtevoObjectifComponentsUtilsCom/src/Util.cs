/*
 * Static helpers for model transformations. They report failed creation of target elements or
 * source files, decide whether a class counts as a semantic type, and check that a comma-separated
 * chain of relationship ids leads from one business or domain entity to another. They also
 * classify cardinality strings. VerifyRelationshipPath follows the chain one hop at a time through
 * GetRelationshipTargetClass, and GetModelInterfaceName wraps StereoTypeToComInterfaceMapper,
 * rejecting a stereotype that has no mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;
using Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.MetaTransformer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
    public class Util
    {
        #region public methods

        /// <summary>
        /// Does nothing when the element exists. On null it builds a multi-line message with the
        /// target name and stereotype plus the parent's qualified name and stereotype, then passes
        /// it to RejectWithException.Always. parentElement and its StereoType must be non-null, or
        /// building the message itself throws.
        /// </summary>
        public static void RejectIfCreationFailed(IElement targetToCheck, string targetNameSemantic, 
            string targetStereoName, IElement parentElement)
        {
            if (targetToCheck == null)
            {
                StringBuilder builder = new StringBuilder(250);
                builder.Append("Failed to create target element.\n");
                builder.Append("Target name: '");
                builder.Append(targetNameSemantic);
                builder.Append("'\n");
                builder.Append("Target stereotype: <<");
                builder.Append(targetStereoName);
                builder.Append(">>\n");
                builder.Append("Qualified parent name: '");
                builder.Append(parentElement.GetQualifiedTechnicalName("."));
                builder.Append("'\n");
                builder.Append("Parent stereotype: <<");
                builder.Append(parentElement.StereoType.Name);
                builder.Append(">>\n");

                RejectWithException.Always(builder.ToString());
            }
        }

        /// <summary>
        /// Follows the same pattern as RejectIfCreationFailed, but for a SourceFile, and reports
        /// the file type in place of a stereotype.
        /// </summary>
        public static void RejectIfFileCreationFailed(SourceFile sourceFile, string targetNameSemantic,
            string targetTypeName, IElement parentElement)
        {
            if (sourceFile == null)
            {
                
                StringBuilder builder = new StringBuilder(250);
                builder.Append("Failed to create target source file.\n");
                builder.Append("Target name: '");
                builder.Append(targetNameSemantic);
                builder.Append("'\n");
                builder.Append("Target file type: <<");
                builder.Append(targetTypeName);
                builder.Append(">>\n");
                builder.Append("Qualified parent name: '");
                builder.Append(parentElement.GetQualifiedTechnicalName("."));
                builder.Append("'\n");
                builder.Append("Parent stereotype: <<");
                builder.Append(parentElement.StereoType.Name);
                builder.Append(">>\n");

                RejectWithException.Always(builder.ToString());
            }
        }

        /// <summary>
        /// True if the class's stereotype is SemanticType or derives from it. Otherwise it is true
        /// if some package enclosing the outermost containing class is, or derives from,
        /// SemanticTypes. Any exception, such as a class or package without a stereotype, is
        /// swallowed and yields false.
        /// </summary>
        public static bool IsSemanticType(IClass cls)
        {
            if (cls == null)
            {
                return false;
            }

            bool retVal = false;

            try
            {
                if (cls.StereoType.IsStereotypeOrSubStereotypeOf("SemanticType"))
                {
                    retVal = true;
                }

                if (!retVal)
                {
                    // Nested classes are climbed first, so for an inner class the package search
                    // starts from the outermost class's owner.
                    while ((cls.Owner != null) && (cls.Owner is IClass))
                    {
                        cls = (IClass)cls.Owner;
                    }

                    if ((cls.Owner != null) && (cls.Owner is IPackage))
                    {
                        IPackage parentPackage = (IPackage)cls.Owner;
                        do
                        {
                            if (parentPackage.StereoType.IsStereotypeOrSubStereotypeOf("SemanticTypes"))
                            {
                                retVal = true;
                                break;
                            }
                            // The climb stops at the first owner that is not a package, so
                            // packages above such an owner are never checked.
                            parentPackage = parentPackage.Owner as IPackage;

                        } while (parentPackage != null);
                    }
                }
            }
            catch { }

            return retVal;
        }

        /// <summary>
        /// id is a comma-separated list of relationship UUID strings. The path is valid when
        /// following each id in turn from firstBusinessEntity ends exactly at lastBusinessEntity.
        /// Each recursive step re-checks that both its classes have the stereotype BusinessEntity
        /// or DomainEntity, so every intermediate class on the path must have one too.
        /// </summary>
        public static bool VerifyRelationshipPath(string id, IClass firstBusinessEntity, IClass lastBusinessEntity,
            bool checkNavigationDirection)
        {
            if ((firstBusinessEntity == null) || (lastBusinessEntity == null))
            {
                return false;
            }

            string firstEntityStereoName = firstBusinessEntity.StereoType.Name;
            string lastEntityStereoName = lastBusinessEntity.StereoType.Name;
            if (!(firstEntityStereoName.Equals("BusinessEntity")
                || firstEntityStereoName.Equals("DomainEntity")))
            {
                return false;
            }

            if (!(lastEntityStereoName.Equals("BusinessEntity")
                || lastEntityStereoName.Equals("DomainEntity")))
            {
                return false;
            }

            // An empty id, or the literal "Extension", means no hop at all: the path is valid only
            // when both arguments are the same object.
            if ((String.IsNullOrEmpty(id)) || (id == "Extension"))
            {
                if (firstBusinessEntity == lastBusinessEntity)
                {
                    return true;
                }
            }
            else
            {
                if (id.Contains(","))
                {
                    // Example: for id "a,b,c" this takes "a", resolves its target from
                    // firstBusinessEntity, and recurses with "b,c". An unresolved hop passes null,
                    // which the null check at the top turns into false.
                    string nextRelationshipId = id.Substring(0, id.IndexOf(','));
                    return VerifyRelationshipPath(id.Remove(0, (nextRelationshipId.Length + 1)),
                        GetRelationshipTargetClass(nextRelationshipId, firstBusinessEntity, checkNavigationDirection),
                        lastBusinessEntity, checkNavigationDirection);
                }
                else
                {
                    if (GetRelationshipTargetClass(id, firstBusinessEntity, checkNavigationDirection) 
                        == lastBusinessEntity)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the class's relationships in a fixed order (Parts, Containers, SecondClasses,
        /// FirstClasses, then SuperTypes), matching each relationship's UUID in string form, and
        /// returns the class at the other end. With checkNavigationDirection set, an aggregation or
        /// association is followed only if the attribute on the starting end is set or the one on
        /// the far end is absent. A match that fails this check does not end the search.
        /// Generalisations are always followed, and null means nothing matched.
        /// </summary>
        public static IClass GetRelationshipTargetClass(string id, IClass firstClass, bool checkNavigationDirection)
        {
            foreach(IAggregation aggregation in firstClass.Parts)
            {
                if (aggregation.Uuid.ToString() == id)
                {
                    if ((!checkNavigationDirection) || (aggregation.ContainerAttribute != null) ||
                        (aggregation.PartAttribute == null))
                    {
                        return aggregation.Part;
                    }
                }
            }
            foreach (IAggregation aggregation in firstClass.Containers)
            {
                if (aggregation.Uuid.ToString() == id) 
                {
                    if ((!checkNavigationDirection) || (aggregation.PartAttribute != null) ||
                       (aggregation.ContainerAttribute == null)) 
                    {
                        return aggregation.Container;
                    }
                }
            }
            foreach (IAssociation association in firstClass.SecondClasses)
            {
                if (association.Uuid.ToString() == id)
                {
                    if ((!checkNavigationDirection) || (association.FirstAttribute != null) || 
                        (association.SecondAttribute == null)) 
                    {
                        return association.SecondClass;
                    }
                }
            }
            foreach (IAssociation association in firstClass.FirstClasses)
            {
                if (association.Uuid.ToString() == id) 
                {
                    if ((!checkNavigationDirection) || (association.SecondAttribute != null) ||
                        (association.FirstAttribute == null)) 
                    {
                        return association.FirstClass;
                    }
                }
            }
            foreach (IGeneralisation generalisation in firstClass.SuperTypes)
            {
                if (generalisation.Uuid.ToString() == id)
                {
                    return generalisation.SuperClass;
                }
            }
            return null;
        }

        /// <summary>
        /// Only the exact strings "0..1" and "1" count as simple; everything else is multiple,
        /// including null, "0..*" and "1..1".
        /// </summary>
        public static bool IsSimpleCardinality(string cardinality)
        {
            return ((cardinality == "0..1") || (cardinality == "1"));
        }

        public static bool IsMultipleCardinality(string cardinality)
        {
            return !IsSimpleCardinality(cardinality);
        }

        /// <summary>
        /// An unknown stereotype goes to RejectWithException.Always; "UnknownInterface" is returned
        /// only if that call does not throw.
        /// </summary>
        public static string GetModelInterfaceName(string stereoTypeName)
        {
            string comInterface = StereoTypeToComInterfaceMapper.GetComInterface(stereoTypeName);
            if (String.IsNullOrEmpty(comInterface))
            {
                RejectWithException.Always("Stereotype " + stereoTypeName + " has no corresponding Interface!");
                return "UnknownInterface";
            }
            return comInterface;
        }
        #endregion
    }
}
