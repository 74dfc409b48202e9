/*
 * Text box provider for numeric fields; it behaves like the alphanumeric one, and the field's
 * pattern checks the digits.
 */
namespace Jaltedex.CTDS.Forms.PanelMember {

    public class NumericControlProvider : AlphanumericControlProvider {
    }

}
