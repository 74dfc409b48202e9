/*
 * Builds and stacks one PanelMemberFieldControl per field, top to bottom, keyed by field id. All
 * of them share one ErrorProvider. Bind rebuilds the whole set, carries over values for ids that
 * are still present, and sizes the control to fit. Any single field change is re-raised as
 * ValuesChanged. GetValue, SetValue and SetError look fields up by id and throw
 * KeyNotFoundException for an id that was not bound.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Jaltedex.CTDS.Configuration;

namespace Jaltedex.CTDS.Forms.PanelMember
{
    public class PanelMemberControl : UserControl
    {
        private IContainer components;
        private ErrorProvider errorProvider;

        public PanelMemberControl()
        {
            InitializeComponent();
            BackColor = Color.Transparent;
        }

        public int MinHeight { get; set; }

        /// <summary>
        /// Replaced wholesale on each Bind. Until the first Bind it is empty.
        /// </summary>
        private Dictionary<string, PanelMemberFieldControl> fieldControls = new Dictionary<string, PanelMemberFieldControl>();

        public void SetError(string field, string error)
        {
            // Passing an empty string clears the error icon for that field.
            errorProvider.SetError(fieldControls[field].ValueControl, error);
        }

        public object GetValue(string field)
        {
            return fieldControls[field].Value;
        }

        public void Bind(IEnumerable<PanelMemberField> fields)
        {
            // The previous controls are kept so that values already entered survive a rebind.
            var existingValues = fieldControls;

            Controls.Clear();
            fieldControls = new Dictionary<string, PanelMemberFieldControl>();
            // Running vertical offset. Three fields 63 high are placed at 0, 63 and 126, and the
            // control ends up 189 high.
            var top = 0;

            foreach (var x in fields)
            {
                var control = new PanelMemberFieldControl(x)
                                  {
                                      Width = Width,
                                      Top = top,
                                      ErrorIconWidth = errorProvider.Icon.Width,
                                  };

                // A value is carried over only when the same id was bound before. New ids start at
                // their editor's default.
                if (existingValues.ContainsKey(x.Id))
                    control.Value = existingValues[x.Id].Value;

                // The sender becomes this control rather than the individual field.
                control.ValueChanged += (sender, e) =>
                                            {
                                                if (ValuesChanged != null)
                                                    ValuesChanged(this, EventArgs.Empty);
                                            };

                Controls.Add(control);
                top += control.Height;
                // A duplicate field id throws ArgumentException here, after the control has
                // already been added to Controls.
                fieldControls.Add(x.Id, control);
            }

            // The previous controls are disposed once their values have been carried over.
            foreach (var old in existingValues.Values)
                old.Dispose();

            var focusControl = fieldControls.Values.FirstOrDefault();
            if (focusControl != null) 
                focusControl.Focus();

            // With no fields, the height becomes 0.
            Height = top;
        }

        public event EventHandler ValuesChanged;

        public void SetValue(string field, object value)
        {
            fieldControls[field].Value = value;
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
            components = new System.ComponentModel.Container();
            errorProvider = new ErrorProvider(components);
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
            SuspendLayout();
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // PanelMemberControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "PanelMemberControl";
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).EndInit();
            ResumeLayout(false);
        }
    }
}
