/*
 * Text field provider that behaves like the alphanumeric one but masks typed characters.
 */
namespace Jaltedex.CTDS.Forms.PanelMember {

    public class PasswordControlProvider : AlphanumericControlProvider {

        public PasswordControlProvider() {
            TextBox.UseSystemPasswordChar = true;
        }
    }

}
