/*
 * Date picker provider whose value is always a date with the time of day removed.
 */
using System;
using System.Windows.Forms;

namespace Jaltedex.CTDS.Forms.PanelMember {

    public class DateControlProvider : ControlProvider {
        private readonly DateTimePicker calendar = new DateTimePicker { Format = DateTimePickerFormat.Short };

        public DateControlProvider() {
            calendar.TextChanged += (e, a) => InvokeValueChanged();
            FixedSize = true;
            // Narrows the width of 184 that the base constructor already set, since the base
            // constructor runs first.
            Control.Width = 90;
        }

        public override Control Control => calendar;

        public override object Value {
            get { return calendar.Value.Date; }
            // Null becomes today's date, and any other value must be a DateTime, or the cast
            // throws.
            set { calendar.Value = value == null ? DateTime.Today : ((DateTime) value).Date; }
        }
    }

}
