/*
 * Binds a task definition to the content-generating operation in OPERATION of the reporting
 * service in SERVICE, in all contexts, with FileProduct as its context entity type and the
 * selected element as its target. It also builds two filters for the dialog that selects the
 * context element: one over package collections and one over elements in any collection. The
 * element filter admits packages, directory products, file products and elements whose name ends
 * in ".pptx".
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    /// <summary>
    /// Task implementation for generating PowerPoint files.
    /// </summary>
    public class TaskGeneratePowerPointFile : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService";
        private const string OPERATION = "GeneratePowerpointContent";

        public override TaskContextKind TaskContextKind => TaskContextKind.All;

        public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return objectifTaskConfiguration.ContextElementId;
        }

        public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return Enumerable.Empty<ViewModel>();
        }

        /// <summary>
        /// Creates a new list on each call, with packagesFilter first and productsFilter second.
        /// </summary>
        public override IEnumerable<Filter> GetSelectContextElementDialogFilters()
        {
            // Applies to the Packages collection of IPackage contexts and keeps only packages for
            // which the AnyElementInHierarchyHasStereotype predicate holds with "FileProduct" as
            // its parameter.
            var packagesFilter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition()
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "FileProduct"
                }
            };

            // CollectionName "*" spans every collection of IElement contexts; its condition is
            // attached only after all sub-conditions have been added.
            var productsFilter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            // Read in order, the operators chain as IPackage OR DirectoryProduct OR (FileProduct
            // OR Name ends with ".pptx"). For example, a FileProduct named "notes.txt" passes on
            // its type alone, and an element of another type named "deck.pptx" passes on its name
            // alone.
            var productsCondition = new CombinedCondition();
            productsCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CombinationOperatorToPreviousCondition = Operator.AND,
            });
            productsCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                CombinationOperatorToPreviousCondition = Operator.OR,
            });

            // Joined with Or to the preceding conditions, so files are shown beside them.
            var fileCondition = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.OR
            };
            fileCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            // Tests only the Name property, so an element's type plays no part in this
            // alternative.
            fileCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "EndsWith",
                Param = ".pptx",
                PropertyName = "Name",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // Nesting fileCondition keeps its two tests grouped as one alternative beside the
            // package and directory tests.
            productsCondition.AddSubCondition(fileCondition);

            productsFilter.Condition = productsCondition;

            return new List<Filter>() { packagesFilter, productsFilter };
        }
    }
}
