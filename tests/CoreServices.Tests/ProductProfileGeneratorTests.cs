/*
 * Drives the non-public ProductProfileGenerator through reflection and checks the profile it
 * writes to the test database. GenerateProductProfile builds a list of ComponentVariationInfo
 * objects carrying only the given uuids, an empty stereotype array and a generator built with an
 * empty dictionary, then invokes the generator. ProfileComponentOf reads back the single
 * ProfileComponent for a uuid. The test generates once with a new uuid and once without it, so the
 * second run must keep the row and mark it inactive.
 */
namespace CoreServices.Tests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;

    using NHibernate.Criterion;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 105's product profile as the definitions step writes it (ProductDataGenerator hands the
    /// generator what the definition files give): a component no longer defined is switched off.
    /// </summary>
    public class ProductProfileGeneratorTests : IClassFixture<CreatedDatabase>
    {
        /// <summary>
        /// All the generator's internal types are loaded from the assembly that holds
        /// ProductDataGenerator.
        /// </summary>
        private static readonly Assembly Generator = typeof(ProductDataGenerator).Assembly;

        [DatabaseFact]
        public void AComponentNoLongerDefinedIsNoLongerActiveInTheProductProfile()
        {
            // A fresh uuid keeps this component apart from rows left by earlier runs.
            var componentUuid = Guid.NewGuid();

            GenerateProductProfile(componentUuid);
            Assert.True(ProfileComponentOf(componentUuid).IsActive);

            GenerateProductProfile();
            Assert.False(ProfileComponentOf(componentUuid).IsActive);
        }

        private static void GenerateProductProfile(params Guid[] componentUuids)
        {
            var componentType = Generator.GetType("Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos.ComponentVariationInfo", true);
            // Created as List<ComponentVariationInfo> through MakeGenericType, so the argument has
            // the element type the invoked method expects.
            var components = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(componentType));
            foreach (var uuid in componentUuids)
            {
                // The true argument lets Activator use a non-public parameterless constructor.
                var component = Activator.CreateInstance(componentType, true);
                // ComponentUuid is a non-public instance property, found with NonPublic |
                // Instance; it is the only value each info carries.
                componentType.GetProperty("ComponentUuid", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, uuid);
                components.Add(component);
            }

            var stereoTypes = Array.CreateInstance(Generator.GetType("Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.StereotypeInfos.StereoTypeInfo", true), 0);
            var generatorType = Generator.GetType("Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ProductProfileGenerator", true);
            // The generator's constructor is non-public and takes a dictionary from string to
            // string sequences, passed empty here.
            var generator = Activator.CreateInstance(generatorType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new Dictionary<string, IEnumerable<string>>() }, null);
            // Stereotypes are passed first, then components; an exception thrown inside reaches
            // the test wrapped in a TargetInvocationException.
            generatorType.GetMethod("GenerateProductProfile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(generator, new object[] { stereoTypes, components });
        }

        private static ProfileComponent ProfileComponentOf(Guid componentUuid)
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                // Single fails the test if the generator left no row or several for the uuid, so
                // the second run must update the existing row.
                return session.GetNHibernateSession().CreateCriteria<ProfileComponent>().Add(Restrictions.Eq("ComponentUuid", componentUuid)).List<ProfileComponent>().Single();
            }
        }
    }
}
