/*
 * Runs three generators in a fixed order: stereotype definitions, then component definitions, then
 * a product profile built from both results and the caller's consumed variations. Any failure is
 * logged and rethrown. A second entry point runs only the stereotype step and keeps no output.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator
{
    public static class ProductDataGenerator
    {
        // static fields

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ProductDataGenerator));

        // static functions

        public static void GenerateProductSpecificData(Dictionary<string, IEnumerable<string>> consumedVariations)
        {
            try
            {
                var stereotypeDefinitionGenerator = new StereotypeDefinitionGenerator();
                stereotypeDefinitionGenerator.GenerateStereotypeDefinitions(out var stereoTypeInfos);

                var componentDefinitionGenerator = new ComponentDefinitionGenerator();
                componentDefinitionGenerator.GenerateComponentDefinitions(out var componentVariations);

                var productProfileGenerator = new ProductProfileGenerator(consumedVariations);
                // The profile step needs the out results of both earlier steps, so it must run
                // last.
                productProfileGenerator.GenerateProductProfile(stereoTypeInfos, componentVariations);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        public static void GenerateStereotypeDefinitions()
        {
            var stereotypeDefinitionGenerator = new StereotypeDefinitionGenerator();
            stereotypeDefinitionGenerator.GenerateStereotypeDefinitions();
        }
    }
}
