/*
 * Text box provider whose value is the box's text, whose edits raise ValueChanged, and whose
 * length is capped when the field sets a maximum.
 */
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Jaltedex.CTDS.Configuration;

namespace Jaltedex.CTDS.Forms.PanelMember {

    public class AlphanumericControlProvider : ControlProvider {
        /// <summary>
        /// Protected so a subclass can change the box's behaviour. Its initializer runs before the
        /// base constructor reads Control.
        /// </summary>
        protected readonly KryptonTextBox TextBox = new KryptonTextBox();

        public AlphanumericControlProvider() {
            TextBox.TextChanged += (e, a) => InvokeValueChanged();
        }

        public override Control Control => TextBox;

        public override object Value {
            get { return TextBox.Text; }
            // The value must be a string or null, or the cast throws.
            set { TextBox.Text = (string) value; }
        }

        protected override void Initialize(PanelMemberField field) {
            base.Initialize(field);
            if (field.HasMaxLength) {
                TextBox.MaxLength = field.MaxLength;
            }
        }
    }

}
