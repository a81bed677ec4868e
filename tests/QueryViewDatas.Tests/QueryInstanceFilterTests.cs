/*
 * Checks how QueryInstanceFilterPropertyService translates between condition types, SQL operators
 * and parameter values, and which properties and conditions it offers for each property kind. The
 * value tests go both ways: TryGetFilterParameterValue prepares what the query receives, and
 * GetValueFromFilterParameter must turn that back into what was entered.
 * HierarchicalQueryCondition offers its own condition enum and is checked alongside.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Enums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace QueryViewDatas.Tests
{
    public class QueryInstanceFilterTests
    {
        /// <summary>
        /// Each listed condition type must map to an SQL operator that maps back to the same type,
        /// so the two methods stay inverse for these values.
        /// </summary>
        [Theory]
        [InlineData(QueryFilterConditionType.Like)]
        [InlineData(QueryFilterConditionType.NotLike)]
        [InlineData(QueryFilterConditionType.Equals)]
        [InlineData(QueryFilterConditionType.NotEquals)]
        [InlineData(QueryFilterConditionType.Greater)]
        [InlineData(QueryFilterConditionType.GreaterOrEqual)]
        [InlineData(QueryFilterConditionType.Less)]
        [InlineData(QueryFilterConditionType.LessOrEqual)]
        public void ConditionReadsBackFromItsSqlOperator(QueryFilterConditionType type)
        {
            var op = QueryInstanceFilterPropertyService.GetSqlOperatorFromQueryFilterConditionType(type);
            Assert.Equal(type, QueryInstanceFilterPropertyService.GetQueryFilterConditionTypeFromSqlOperator(op));
        }

        [Fact]
        public void NullComparisonsAndUnknownOperatorsReadBackAsDeclared()
        {
            // "is not", the operator of a null comparison, reads back as NotEquals.
            Assert.Equal(QueryFilterConditionType.NotEquals, QueryInstanceFilterPropertyService.GetQueryFilterConditionTypeFromSqlOperator("is not"));
            // An operator without a matching type falls back to Like.
            Assert.Equal(QueryFilterConditionType.Like, QueryInstanceFilterPropertyService.GetQueryFilterConditionTypeFromSqlOperator("BETWEEN"));
        }

        [Fact]
        public void TextLikeValueIsWrappedAndReadBackWithoutWildcards()
        {
            // For Like on text, the value is wrapped in percent signs so it matches anywhere: abc
            // becomes %abc%.
            Assert.True(QueryInstanceFilterPropertyService.TryGetFilterParameterValue(QueryFilterConditionType.Like, PropertyTypeKind.Text, "abc", out var param));
            Assert.Equal("%abc%", param);
            // Reading back strips those wildcards and returns the value as entered.
            Assert.Equal("abc", QueryInstanceFilterPropertyService.GetValueFromFilterParameter(QueryFilterConditionType.Like, PropertyTypeKind.Text, param));
            // A value of only whitespace yields no parameter, and the method reports false.
            Assert.False(QueryInstanceFilterPropertyService.TryGetFilterParameterValue(QueryFilterConditionType.NotLike, PropertyTypeKind.Text, " ", out _));
        }

        [Fact]
        public void DateFilterKeepsTheDayAndAMissingDateReadsBackAsNull()
        {
            // A date survives the round trip as the same day.
            Assert.True(QueryInstanceFilterPropertyService.TryGetFilterParameterValue(QueryFilterConditionType.Equals, PropertyTypeKind.DateTime, new DateTime(2020, 12, 31), out var param));
            Assert.Equal(new DateTime(2020, 12, 31), QueryInstanceFilterPropertyService.GetValueFromFilterParameter(QueryFilterConditionType.Equals, PropertyTypeKind.DateTime, param));

            // A missing date is still accepted, and its parameter reads back as null.
            Assert.True(QueryInstanceFilterPropertyService.TryGetFilterParameterValue(QueryFilterConditionType.Equals, PropertyTypeKind.DateTime, null, out var empty));
            Assert.Null(QueryInstanceFilterPropertyService.GetValueFromFilterParameter(QueryFilterConditionType.Equals, PropertyTypeKind.DateTime, empty));
        }

        [Fact]
        public void DerivedTypeAndSeverityTypePropertiesAreNotOfferedForFiltering()
        {
            var title = new QueryPropertyViewData { PropertyName = "Title", PropertyKind = QueryPropertyKind.USER_DEFINED_PROPERTY, PropertyType = PropertyTypeType.PTT_STRINGPROPERTY.ToString() };
            var severity = new QueryPropertyViewData { PropertyName = "Severity", PropertyKind = QueryPropertyKind.USER_DEFINED_PROPERTY, PropertyType = PropertyTypeType.PTT_SEVERITYTYPEPROPERTY.ToString() };
            var derived = new QueryPropertyViewData { PropertyName = "Variant", PropertyKind = QueryPropertyKind.DERIVED_TYPE_PROPERTY };

            // Only the string property is offered. The severity-type and derived-type properties
            // are left out, and Assert.Equal also checks the order of what remains.
            var offered = QueryInstanceFilterPropertyService.GetAvailableFilterPropertiesForQueryInstance(
                new ViewDataCollection<QueryPropertyViewData>(new List<QueryPropertyViewData> { title, severity, derived }));

            Assert.Equal(new[] { title }, offered);
        }

        [Fact]
        public void TextKindsOfferContainsButNoOrdering()
        {
            // Text offers containment conditions but no ordering.
            var offered = QueryInstanceFilterPropertyService.GetAvailableFilterConditionTypesForPropertyTypeKind(PropertyTypeKind.Text);
            Assert.Contains(QueryFilterConditionType.Like, offered);
            Assert.Contains(QueryFilterConditionType.NotLike, offered);
            Assert.DoesNotContain(QueryFilterConditionType.Greater, offered);
        }

        [Fact]
        public void NumberKindsOfferOrderingButNoContains()
        {
            var offered = QueryInstanceFilterPropertyService.GetAvailableFilterConditionTypesForPropertyTypeKind(PropertyTypeKind.Number);
            Assert.Contains(QueryFilterConditionType.Less, offered);
            Assert.Contains(QueryFilterConditionType.GreaterOrEqual, offered);
            Assert.DoesNotContain(QueryFilterConditionType.Like, offered);
        }

        [Fact]
        public void HierarchicalConditionOnANumberOffersOrderingButNoContains()
        {
            // The kind is passed as the enum's name, and a float gets ordering conditions but not
            // Contains.
            var offered = new HierarchicalQueryCondition { PropertyName = "Effort", PropertyTypeKind = PropertyTypeKind.Float.ToString() }.AvailableFilterConditionTypes();
            Assert.Contains(HierarchicalQueryFilterConditionType.Less, offered);
            Assert.DoesNotContain(HierarchicalQueryFilterConditionType.Contains, offered);
        }

        [Fact]
        public void YesNoIsComparedForEqualityOnlyAndEnumPreselectsEquals()
        {
            // A boolean offers Equals but neither containment nor ordering.
            var offered = QueryInstanceFilterPropertyService.GetAvailableFilterConditionTypesForPropertyTypeKind(PropertyTypeKind.Boolean);
            Assert.Contains(QueryFilterConditionType.Equals, offered);
            Assert.DoesNotContain(QueryFilterConditionType.Like, offered);
            Assert.DoesNotContain(QueryFilterConditionType.Less, offered);
            // Enum properties start with Equals preselected.
            Assert.Equal(QueryFilterConditionType.Equals, QueryInstanceFilterPropertyService.GetDefaultFilterConditionTypeForPropertyTypeKind(PropertyTypeKind.Enum));
        }
    }
}
