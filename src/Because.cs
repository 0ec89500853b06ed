/*
 * Reasons for unexpected states; UnexpectedException stores the chosen member's name as its Why
 * text.
 */
namespace Peltaro
{
	public enum Because
	{
		NotImplemented,
		ThisShouldNeverHappen,
		UserFunctionExpected,
		MethodInfoExpected,
		UserFunctionAttributesExpected,
		ParameterExpected,
		PseudoAbstractMethodCalled,
		FormPseudoAbstractMethodCalled,
		NotAllViewsAreForms,
		ThereCanBeOnlyOne,
	}
}
