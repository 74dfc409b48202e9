/*
 * Stand-in for the Krypton toolkit (ComponentFactory.Krypton.Toolkit), which no registry serves
 * here: thin subclasses of the Windows Forms controls with the members this program uses. They
 * draw as plain Windows Forms controls.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonForm : Form
    {
    }

    public class KryptonTextBox : TextBox
    {
    }

    public class KryptonLinkLabel : LinkLabel
    {
        public KryptonLinkLabel()
        {
            AutoSize = true;
        }
    }

    /// <summary>
    /// The shown text, as Krypton controls hold it.
    /// </summary>
    public class ContentValues
    {
        private readonly Control owner;

        public ContentValues(Control owner)
        {
            this.owner = owner;
        }

        public string Text
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }

    public class KryptonButton : Button
    {
        public KryptonButton()
        {
            Values = new ContentValues(this);
        }

        public ContentValues Values { get; private set; }
    }

    public enum LabelStyle
    {
        NormalControl,
        TitlePanel
    }

    public class KryptonLabel : Label
    {
        public KryptonLabel()
        {
            Values = new ContentValues(this);
            AutoSize = true;
        }

        public ContentValues Values { get; private set; }

        public LabelStyle LabelStyle { get; set; }
    }

    public enum PaletteModeManager
    {
        ProfessionalSystem,
        Custom
    }

    public class KryptonPalette : Component
    {
        public KryptonPalette(IContainer container)
        {
            container.Add(this);
        }
    }

    /// <summary>
    /// Texts that Krypton's own dialogs and pickers show.
    /// </summary>
    public class GlobalStrings
    {
        public string Today { get; set; }
        public string Yes { get; set; }
        public string No { get; set; }
        public string Cancel { get; set; }
    }

    public class KryptonManager : Component
    {
        public KryptonManager(IContainer container)
        {
            container.Add(this);
        }

        public KryptonPalette GlobalPalette { get; set; }

        public PaletteModeManager GlobalPaletteMode { get; set; }

        /// <summary>
        /// Setting these texts has no effect in this stub, since KryptonMessageBox shows the system
        /// message box.
        /// </summary>
        public GlobalStrings GlobalStrings { get; } = new GlobalStrings();
    }

    public static class KryptonMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
