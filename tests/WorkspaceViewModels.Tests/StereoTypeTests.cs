/*
 * Tests helpers behind the stereotype dialog. They classify property types as references, validate
 * identifier patterns, and choose which cached form command is the default for create. The
 * constructor starts the test client and installs a dummy view model cache and localization
 * services before each test. The last test builds its cached stereotype view model through the
 * view model factory under that setup.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierValidation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace WorkspaceViewModels.Tests
{
    public class StereoTypeTests
    {
        public StereoTypeTests()
        {
            Client.Start();
            ViewModelCache.SetViewModelCacheInstance(new ViewModelCacheDummy());
            LocalizationManager.Instance = new LocalizationManager();
            LocalizationService.SetLocalizationServiceInstance(new WpfLocalizationService());
        }

        [Fact]
        public void ReferenceKindsAreToldFromPlainKinds()
        {
            // The stereotype dialog lists single, many and inverse references among its reference
            // rows; only single and many references are offered where an inverse one is not wanted.
            Assert.True(PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY.IsNotInverseReferenceProperty());
            Assert.True(PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY.IsNotInverseReferenceProperty());
            // An inverse reference still counts as a reference and only fails the non-inverse
            // check, while a string property is no reference at all.
            Assert.True(PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY.IsReferenceProperty());
            Assert.False(PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY.IsNotInverseReferenceProperty());
            Assert.True(PropertyTypeType.PTT_STRINGPROPERTY.IsNotReferenceProperty());
        }

        [Fact]
        public void LiteralTextWithParenthesesIsLeftOutOfTheIdentifierPattern()
        {
            // The stereotype dialog checks its identifier pattern; text outside the {...} sections
            // is literal, parentheses included, and cannot make identifiers unique.
            Assert.True(IdentifierValidation.IsIdentifierPatternValid("Req(x)-{GUID}"));
            // The test fixes two things: literal parentheses do not make the first pattern
            // invalid, and they do not make the second pattern explicit.
            Assert.False(IdentifierValidation.IsExplicitIdentifierPattern("UID(x)-{YYYY}"));
        }

        [Fact]
        public void MicroClientFormIsTheDefaultForCreate()
        {
            // Both forms are marked default and both can create, and the plain one comes first in
            // the list.
            var plain = new CachedFormCommandsViewData { IsDefault = true, FormName = "Plain", FormExecutionKind = FormExecutionKind.Create };
            var micro = new CachedFormCommandsViewData { IsDefault = true, FormName = "Micro", FormExecutionKind = FormExecutionKind.MicroClient };
            var data = new CachedStereoTypeViewData { CachedFormCommands = new ViewDataCollection<CachedFormCommandsViewData>(new List<CachedFormCommandsViewData> { plain, micro }) };

            var cached = ViewModelFactory.GetOrCreate<CachedStereoTypeViewModel>(null, data);

            // The MicroClient form is picked, so the execution kind wins over list order.
            Assert.Equal("Micro", cached.GetDefaultCommandsWithFormConfiguredForCreate().FormName);
        }
    }
}
