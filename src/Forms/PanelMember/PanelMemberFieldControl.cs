/*
 * One labelled input for a panel member field. ControlProvider.For supplies the editor control,
 * its value, a fixed-size flag and a change event. This control places the editor in its panel. On
 * load it shows the caption, widens the editor to leave room for the error icon, and only then
 * starts relaying the provider's changes as ValueChanged. Value, ValueControl and OnLoad all rely
 * on the provider, which only the field constructor sets. ErrorIconWidth and Width should be set
 * before the control loads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Jaltedex.CTDS.Configuration;

namespace Jaltedex.CTDS.Forms.PanelMember
{
    public class PanelMemberFieldControl : UserControl
    {
        readonly PanelMemberField field;
        readonly ControlProvider provider;
        IContainer components;
        KryptonLabel caption;
        Container panel;

        public PanelMemberFieldControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() builds the panel and caption first, so the editor can be added to the
        /// panel.
        /// </summary>
        public PanelMemberFieldControl(PanelMemberField field) : this()
        {
            this.field = field;
            provider = ControlProvider.For(field);
            panel.Controls.Add(provider.Control);
        }

        public int ErrorIconWidth { get; set; }

        public object Value
        {
            get { return provider.Value; }
            set { provider.Value = value; }
        }

        public Control ValueControl
        {
            get { return provider.Control; }
        }

        /// <summary>
        /// Sizing uses Width and ErrorIconWidth as they stand at load time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            BindField();
            SetControlsSize();
            SetValidation();
        }

        void SetValidation()
        {
            // Subscribing only on load means values set earlier, such as those carried over by a
            // rebind, raise no ValueChanged.
            provider.ValueChanged += (sender, e) =>
                                         {
                                             InvokeValueChanged(EventArgs.Empty);
                                         };
        }

        void SetControlsSize()
        {
            // Fixed-size editors keep their own width. Otherwise, with Width 445, a left offset of
            // 3 and a 16-pixel icon, the editor becomes 445 - 6 - 16 = 423 wide.
            if (!provider.FixedSize)
            {
                provider.Control.Width = Width -
                                            provider.Control.Left * 2 -
                                            ErrorIconWidth;
            }
        }

        void BindField()
        {
            caption.Text = field.Caption;
        }

        public event EventHandler ValueChanged;

        void InvokeValueChanged(EventArgs e)
        {
            // Copying the delegate first keeps a handler removed mid-call from causing a null
            // invoke.
            var handler = ValueChanged;
            if (handler != null)
                handler(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            panel = new Container();
            caption = new KryptonLabel();
            panel.SuspendLayout();
            SuspendLayout();
            // 
            // panel
            // 
            panel.BackColor = System.Drawing.Color.Transparent;
            panel.Controls.Add(caption);
            panel.Dock = DockStyle.Fill;
            panel.Location = new System.Drawing.Point(0, 0);
            panel.Name = "panel";
            panel.Size = new System.Drawing.Size(445, 63);
            panel.TabIndex = 2;
            // 
            // caption
            // 
            caption.LabelStyle = LabelStyle.TitlePanel;
            caption.Location = new System.Drawing.Point(0, 3);
            caption.Name = "caption";
            caption.Size = new System.Drawing.Size(78, 29);
            caption.TabIndex = 0;
            caption.Values.Text = "caption";
            // 
            // PanelMemberFieldControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panel);
            Name = "PanelMemberFieldControl";
            Size = new System.Drawing.Size(445, 63);
            panel.ResumeLayout(false);
            panel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
