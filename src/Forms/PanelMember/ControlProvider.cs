/*
 * Base type for the input control of one panel-member field, with a value and a change event. For
 * turns the field's type into a class name in this namespace, creates that class through its
 * parameterless constructor and lets it apply field settings through Initialize.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Jaltedex.CTDS.Configuration;

namespace Jaltedex.CTDS.Forms.PanelMember {

    public abstract class ControlProvider {
        public abstract Control Control { get; }
        public abstract object Value { get; set; }

        /// <summary>
        /// The abstract Control is read here, before the subclass constructor body runs, so
        /// subclasses must back it with a field initializer, because those run before the base
        /// constructor.
        /// </summary>
        protected ControlProvider() {
            Control.Location = new Point(3, 38);
            Control.Name = "value";
            Control.Size = new Size(184, 20);
            Control.TabIndex = 1;
        }

        public bool FixedSize { get; set; }

        /// <summary>
        /// Subclasses raise this through InvokeValueChanged, since an event can only be invoked
        /// from the class that declares it.
        /// </summary>
        private event EventHandler valueChanged;

        protected void InvokeValueChanged() {
            valueChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ValueChanged {
            add { valueChanged += value; }
            remove { valueChanged -= value; }
        }

        public static ControlProvider For(PanelMemberField field) {
            // The type is matched without regard to case: a field of type date gives
            // Jaltedex.CTDS.Forms.PanelMember.DateControlProvider.
            var @class = typeof(ControlProvider).Namespace + "." + field.Type + typeof(ControlProvider).Name;
            var type = typeof(ControlProvider).Assembly.GetType(@class, false, true);

            var result = (ControlProvider) Activator.CreateInstance(type);
            result.Initialize(field);

            return result;
        }

        protected virtual void Initialize(PanelMemberField field) {

        }
    }

}
