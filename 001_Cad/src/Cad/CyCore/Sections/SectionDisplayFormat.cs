/*
 * Section display formats Number, Letter and User, numbered 0 to 2 in declaration order.
 */
namespace Cad.CyCore.Sections
{
	public enum SectionDisplayFormat
	{
		Number,
		Letter,
		User
	}
}
