/*
 * Tests forms view models: which controls the toolbox offers for each form usage, how date boxes,
 * memos and enum properties load and report values, how the designer's properties pane switches a
 * value to conditions, and how chosen list values become query filter conditions. Most view models
 * are built from view data through Component.Loaded. The last test reaches a non-public condition
 * builder by reflection, so renaming that type or method breaks it at run time, not at compile
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class FormsTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so Component.Start runs before each one.
        /// </summary>
        public FormsTests() => Component.Start();

        [Fact]
        public void Toolbox_OfAQueryFilterFormOffersInputControlsButNoReferencesList()
        {
            // Both calls differ only in the usage kind, so any difference between the lists comes
            // from that argument.
            var filterControls = FormControlAttribute.GetAvailableFormControls(true, FormControlContextAvailabilityKind.All, FormUsageKind.EditQueryFilter).ToList();
            var elementControls = FormControlAttribute.GetAvailableFormControls(true, FormControlContextAvailabilityKind.All, FormUsageKind.EditElementProperties).ToList();

            Assert.Contains(typeof(FormControlComboBoxViewModel), filterControls);
            // A references list is offered for element property forms but not for query filter
            // forms.
            Assert.DoesNotContain(typeof(FormControlReferencesViewModel), filterControls);
            Assert.Contains(typeof(FormControlComboBoxViewModel), elementControls);
            Assert.Contains(typeof(FormControlReferencesViewModel), elementControls);
        }

        // A date box stored with a range that ends before the default minimum (1970) loads with
        // the stored range, not with the default maximum put back.
        [Fact]
        public void DateBox_LoadsAStoredRangeBeforeTheDefaultMinimumUnchanged()
        {
            var dateBox = Component.Loaded<FormControlDateTimeBoxViewModel>(new FormControlDateTimeBoxViewData
            {
                Name = "BirthDate",
                MinValue = new DateTime(1900, 1, 1),
                MaxValue = new DateTime(1950, 12, 31),
            });

            // Both bounds must come back exactly as stored, with neither replaced by a default.
            Assert.Equal(new DateTime(1900, 1, 1), dateBox.MinValue);
            Assert.Equal(new DateTime(1950, 12, 31), dateBox.MaxValue);
        }

        // A mandatory memo holding plain text is filled.
        [Fact]
        public void MandatoryMemo_WithPlainTextCountsAsFilled()
        {
            var memo = Component.Loaded<FormControlMemoViewModel>(new FormControlMemoViewData { Name = "Notes", IsMandatory = true });
            var value = new PropertySourceValueViewModel { Type = PropertySourceType.ViewModelProperty, ViewModelValue = "Call back on Monday" };

            Assert.True(memo.ValidateMandatoryProperty(value));
        }

        // Choosing a value in a list that had none chosen tells the bound views.
        [Fact]
        public void EnumProperty_FirstSelectionIsAnnounced()
        {
            var enumProperty = Component.Loaded<QueryEnumPropertyViewModel>(new QueryEnumPropertyViewData { Key = "Priority" });
            var value = Component.Loaded<QueryEnumPropertyValueViewModel>(new QueryEnumPropertyValueViewData { Key = "High" });
            var changed = new List<string>();
            // Records every raised property name, so the assert needs only SelectedValue among
            // them.
            enumProperty.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            enumProperty.SelectedValue = value;

            Assert.Contains("SelectedValue", changed);
        }

        // Switching a property that holds an entered value to conditions keeps that value as the
        // conditions' default.
        [Fact]
        public void PropertyItem_SwitchedToConditionsKeepsTheEnteredValueAsTheirDefault()
        {
            var pane = new FormDesignerPropertiesPaneModel();
            pane.InitNew();
            pane.InitPresenters();
            // Builds a group with one item in it, giving the command a property item to act on.
            var item = pane.PrimaryPresenter.CreateItemInGroups(true).CreateItemInItems(true);
            item.TypeName = typeof(string).FullName;
            item.Value = "Ready";

            new FormDesignerPropertiesItemViewSelectConditionCommand().Execute(item, null);

            Assert.Equal("Ready", item.ConditionsDefaultValue);
            // After the switch the entered value lives only in ConditionsDefaultValue: Value is
            // cleared and a single condition exists.
            Assert.Null(item.Value);
            Assert.Single(item.Conditions);
        }

        // Two chosen values of a list filter match a row holding either of them (equal, joined by
        // Or) or neither of them (not equal, joined by And).
        [Fact]
        public void QueryFilter_SeveralChosenListValuesAreJoinedByTheirCondition()
        {
            Assert.Equal(Operator.OR, SecondValueOperator(QueryFilterConditionType.Equals));
            Assert.Equal(Operator.AND, SecondValueOperator(QueryFilterConditionType.NotEquals));
        }

        /// <summary>
        /// Builds query properties with one enum property and two chosen values, then returns the
        /// operator joining the second value's condition to the first's.
        /// </summary>
        private static Operator SecondValueOperator(QueryFilterConditionType conditionType)
        {
            // Both values are selected, so the enum condition is expected to hold a sub-condition
            // for each.
            var values = new[] { "High", "Low" }.Select(v => new QueryEnumPropertyValueViewData { Key = v, Value = v, IsValueSelected = true }).ToList();
            // Plain properties are empty, so the single filter is expected to carry only the enum
            // property's condition.
            var data = Component.Loaded<QueryPropertiesViewModel>(new QueryPropertiesViewData
            {
                Properties = new ViewDataCollection<QueryPropertyViewData>(),
                EnumProperties = new ViewDataCollection<QueryEnumPropertyViewData>(new List<QueryEnumPropertyViewData>
                {
                    new QueryEnumPropertyViewData { Key = "Priority", FilterConditionType = conditionType, AvailableValues = new ViewDataCollection<QueryEnumPropertyValueViewData>(values) },
                }),
            });
            // The builder is not public, so it is looked up by full name in the assembly holding
            // FormDialogModel.
            var builder = typeof(FormDialogModel).Assembly.GetType("Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services.QueryInstanceConditionBuilder");
            // CreateQueryCondition is static and non-public, and it takes the dialog model; the
            // data reaches it through FormDialogModel.Data.
            var filters = (IEnumerable<Filter>)builder.GetMethod("CreateQueryCondition", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new FormDialogModel { Data = data } });
            // Unwraps the single filter's combined condition, then its one sub-condition: the enum
            // property's combined condition.
            var enumCondition = (CombinedCondition)((CombinedCondition)filters.Single().Condition).SubConditions.Single();

            // Index 1 is the second chosen value, whose operator links it to the first.
            return enumCondition.SubConditions.ElementAt(1).CombinationOperatorToPreviousCondition;
        }
    }
}
