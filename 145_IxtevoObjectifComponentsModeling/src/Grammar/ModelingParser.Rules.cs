namespace Ixtevo.Objectif.Components.ModelingLanguage.Modeling.Grammar
{
	// The rule entry and exit hooks that the generated parser calls around each rule; like the
	// per-rule hooks, they do nothing unless another part of the class implements them.
	partial class ModelingParser
	{
		partial void EnterRule(string ruleName, int ruleIndex);
		partial void LeaveRule(string ruleName, int ruleIndex);
	}
}
