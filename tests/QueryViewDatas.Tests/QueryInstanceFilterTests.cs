using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Xunit;

namespace QueryViewDatas.Tests
{
    public class QueryInstanceFilterTests
    {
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
            Assert.Equal(QueryFilterConditionType.NotEquals, QueryInstanceFilterPropertyService.GetQueryFilterConditionTypeFromSqlOperator("is not"));
            Assert.Equal(QueryFilterConditionType.Like, QueryInstanceFilterPropertyService.GetQueryFilterConditionTypeFromSqlOperator("BETWEEN"));
        }

        [Fact]
        public void TextLikeValueIsWrappedAndReadBackWithoutWildcards()
        {
            Assert.True(QueryInstanceFilterPropertyService.TryGetFilterParameterValue(QueryFilterConditionType.Like, PropertyTypeKind.Text, "abc", out var param));
            Assert.Equal("%abc%", param);
            Assert.Equal("abc", QueryInstanceFilterPropertyService.GetValueFromFilterParameter(QueryFilterConditionType.Like, PropertyTypeKind.Text, param));
            Assert.False(QueryInstanceFilterPropertyService.TryGetFilterParameterValue(QueryFilterConditionType.NotLike, PropertyTypeKind.Text, " ", out _));
        }

        [Fact]
        public void DateFilterKeepsTheDayAndAMissingDateReadsBackAsNull()
        {
            Assert.True(QueryInstanceFilterPropertyService.TryGetFilterParameterValue(QueryFilterConditionType.Equals, PropertyTypeKind.DateTime, new DateTime(2020, 12, 31), out var param));
            Assert.Equal(new DateTime(2020, 12, 31), QueryInstanceFilterPropertyService.GetValueFromFilterParameter(QueryFilterConditionType.Equals, PropertyTypeKind.DateTime, param));

            Assert.True(QueryInstanceFilterPropertyService.TryGetFilterParameterValue(QueryFilterConditionType.Equals, PropertyTypeKind.DateTime, null, out var empty));
            Assert.Null(QueryInstanceFilterPropertyService.GetValueFromFilterParameter(QueryFilterConditionType.Equals, PropertyTypeKind.DateTime, empty));
        }

        [Fact]
        public void ConditionsOfferedFollowThePropertyKind()
        {
            Assert.Equal(new[] { QueryFilterConditionType.Undefined, QueryFilterConditionType.Like, QueryFilterConditionType.NotLike, QueryFilterConditionType.Equals, QueryFilterConditionType.NotEquals },
                QueryInstanceFilterPropertyService.GetAvailableFilterConditionTypesForPropertyTypeKind(PropertyTypeKind.Text).ToArray());
            Assert.Equal(new[] { QueryFilterConditionType.Undefined, QueryFilterConditionType.Equals },
                QueryInstanceFilterPropertyService.GetAvailableFilterConditionTypesForPropertyTypeKind(PropertyTypeKind.Boolean).ToArray());
            Assert.Equal(QueryFilterConditionType.Equals, QueryInstanceFilterPropertyService.GetDefaultFilterConditionTypeForPropertyTypeKind(PropertyTypeKind.Enum));
        }
    }
}
