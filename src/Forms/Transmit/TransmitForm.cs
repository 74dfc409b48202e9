/*
 * Passive view for the transmit screen. It forwards user actions (transmit, link clicks, show/hide
 * details, field edits) to the presenter. The presenter drives it back through the
 * ITransmitFormView members: log lines, progress, enabling, validation icons, field binding and
 * Krypton's global strings. The presenter must be assigned before the form loads, because OnLoad
 * calls Init and field edits call ValidateFields. The form opens with details hidden.
 * Show/HideDetails and InitializeFields keep the form height, the bottom panel position and
 * originalHeight consistent with one another. Log and SetProgressBarTo may be called from a worker
 * thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.MVP;
using Jaltedex.CTDS.Support;
using Jaltedex.CTDS.Forms.PanelMember;

namespace Jaltedex.CTDS.Forms.Transmit
{
    public class TransmitForm : BaseForm, ITransmitFormView, ILogger, IProgressBar
    {
        protected PictureBox logo;
        protected PictureBox clickerImage;
        protected PanelMemberControl identifiers;
        protected Container bottomPanel;
        protected ProgressBar progressBar;
        IContainer components;
        Panel dock;
        KryptonTextBox log;
        KryptonButton transmit;
        KryptonManager krypton;
        KryptonPalette palette;
        FlowLayoutPanel links;
        KryptonButton showHideDetails;
        /// <summary>
        /// While false, OnClosing cancels every close, including CloseForm.
        /// </summary>
        bool closeEnabled = true;
        /// <summary>
        /// Starts true so that the constructor's HideDetails really shrinks the form.
        /// </summary>
        bool showingDetails = true;
        /// <summary>
        /// Designer height of the identifiers area (152). Only growth beyond it enlarges the form.
        /// </summary>
        readonly int identifiersOriginalHeight;
        /// <summary>
        /// Form height with no extra identifier height, adjusted as details are shown or hidden.
        /// </summary>
        int originalHeight;
        ITransmitFormPresenter presenter;
        /// <summary>
        /// log.Bottom - progressBar.Bottom = (63 + 150) - (34 + 23) = 156 pixels, taken or given
        /// back when the log is hidden or shown.
        /// </summary>
        readonly int detailsHeight;

        public TransmitForm()
        {
            InitializeComponent();
            // Captured before HideDetails changes any sizes.
            identifiersOriginalHeight = identifiers.Height;
            originalHeight = Height;
            // The handler reads presenter when an edit happens, so it only needs to be set by
            // then.
            identifiers.ValuesChanged += (e, f) => presenter.ValidateFields();
            detailsHeight = log.Bottom - progressBar.Bottom;
            HideDetails();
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
            logo = new PictureBox();
            dock = new Panel();
            links = new FlowLayoutPanel();
            bottomPanel = new Container();
            showHideDetails = new KryptonButton();
            transmit = new KryptonButton();
            log = new KryptonTextBox();
            progressBar = new ProgressBar();
            identifiers = new PanelMemberControl();
            clickerImage = new PictureBox();
            krypton = new KryptonManager(components);
            palette = new KryptonPalette(components);
            ((System.ComponentModel.ISupportInitialize)(logo)).BeginInit();
            dock.SuspendLayout();
            bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(clickerImage)).BeginInit();
            SuspendLayout();
            // 
            // logo
            // 
            logo.BackColor = System.Drawing.Color.Transparent;
            logo.ImageLocation = "Resources\\logo.png";
            logo.Location = new System.Drawing.Point(3, 39);
            logo.Name = "logo";
            logo.Size = new System.Drawing.Size(474, 75);
            logo.TabIndex = 0;
            logo.TabStop = false;
            logo.WaitOnLoad = true;
            // 
            // dock
            // 
            dock.BackColor = System.Drawing.Color.White;
            dock.Controls.Add(links);
            dock.Controls.Add(bottomPanel);
            dock.Controls.Add(identifiers);
            dock.Controls.Add(clickerImage);
            dock.Controls.Add(logo);
            dock.Dock = DockStyle.Fill;
            dock.Location = new System.Drawing.Point(0, 0);
            dock.Name = "dock";
            dock.Size = new System.Drawing.Size(480, 499);
            dock.TabIndex = 7;
            // 
            // links
            // 
            links.Location = new System.Drawing.Point(3, 3);
            links.Name = "links";
            links.Size = new System.Drawing.Size(474, 30);
            links.TabIndex = 8;
            // 
            // bottomPanel
            // 
            bottomPanel.BackColor = System.Drawing.Color.Transparent;
            bottomPanel.Controls.Add(showHideDetails);
            bottomPanel.Controls.Add(transmit);
            bottomPanel.Controls.Add(log);
            bottomPanel.Controls.Add(progressBar);
            bottomPanel.Location = new System.Drawing.Point(0, 276);
            bottomPanel.Name = "bottomPanel";
            bottomPanel.Size = new System.Drawing.Size(480, 223);
            bottomPanel.TabIndex = 7;
            // 
            // showHideDetails
            // 
            showHideDetails.AutoSize = true;
            showHideDetails.Location = new System.Drawing.Point(371, 4);
            showHideDetails.Name = "showHideDetails";
            showHideDetails.Size = new System.Drawing.Size(106, 25);
            showHideDetails.TabIndex = 5;
            showHideDetails.Values.Text = "show details";
            showHideDetails.Click += OnShowHideDetails;
            // 
            // transmit
            // 
            transmit.AutoSize = true;
            transmit.Location = new System.Drawing.Point(3, 4);
            transmit.Name = "transmit";
            transmit.Size = new System.Drawing.Size(90, 25);
            transmit.TabIndex = 4;
            transmit.Values.Text = "transmit";
            transmit.Click += OnTransmit;
            // 
            // log
            // 
            log.Location = new System.Drawing.Point(3, 63);
            log.Multiline = true;
            log.Name = "log";
            log.ReadOnly = true;
            log.ScrollBars = ScrollBars.Vertical;
            log.Size = new System.Drawing.Size(474, 150);
            log.TabIndex = 7;
            // 
            // progressBar
            // 
            progressBar.Location = new System.Drawing.Point(3, 34);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(474, 23);
            progressBar.TabIndex = 6;
            // 
            // identifiers
            // 
            identifiers.BackColor = System.Drawing.Color.Transparent;
            identifiers.Location = new System.Drawing.Point(3, 118);
            identifiers.MinHeight = 0;
            identifiers.Name = "identifiers";
            identifiers.Size = new System.Drawing.Size(275, 152);
            identifiers.TabIndex = 5;
            // 
            // clickerImage
            // 
            clickerImage.BackColor = System.Drawing.Color.Transparent;
            clickerImage.ImageLocation = "";
            clickerImage.Location = new System.Drawing.Point(284, 120);
            clickerImage.Name = "clickerImage";
            clickerImage.Size = new System.Drawing.Size(193, 150);
            clickerImage.TabIndex = 0;
            clickerImage.TabStop = false;
            clickerImage.WaitOnLoad = true;
            // 
            // krypton
            // 
            krypton.GlobalPalette = palette;
            krypton.GlobalPaletteMode = PaletteModeManager.Custom;
            // 
            // TransmitForm
            // 
            AcceptButton = transmit;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(480, 499);
            Controls.Add(dock);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "TransmitForm";
            ((System.ComponentModel.ISupportInitialize)(logo)).EndInit();
            dock.ResumeLayout(false);
            bottomPanel.ResumeLayout(false);
            bottomPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(clickerImage)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// These setters change Krypton's global strings, which affects every Krypton control using
        /// them, not just this form.
        /// </summary>
        public string Today
        {
            set { krypton.GlobalStrings.Today = value; }
        }

        public string Yes
        {
            set { krypton.GlobalStrings.Yes = value; }
        }

        public string No
        {
            set { krypton.GlobalStrings.No = value; }
        }

        public string Cancel
        {
            set { krypton.GlobalStrings.Cancel = value; }
        }

        public void Info(DateTime date, string message)
        {
            Log(date, message);
        }

        /// <summary>
        /// Errors go into the same log with the same formatting as info messages.
        /// </summary>
        public void Error(DateTime date, string message)
        {
            Log(date, message);
        }

        public virtual void SetProgressBarTo(int value)
        {
            // Invoke blocks until the UI thread has set the value. A value outside the bar's range
            // (0 to 100 by default) throws ArgumentOutOfRangeException.
            Invoke(new Action(() => progressBar.Value = value));
        }

        public virtual string InvalidFieldText { get; set; }

        public virtual void InitializeFields(IEnumerable<PanelMemberField> fields)
        {
            var heightBeforeBinding = Height;
            // Bind resizes identifiers to the total height of its fields.
            identifiers.Bind(fields);
            var extraIdentifiersHeight = identifiers.Height - identifiersOriginalHeight;
            // With four fields of 63 (252), the form grows by 252 - 152 = 100. With two fields
            // (126), the extra is negative and the form returns to originalHeight rather than
            // shrinking.
            Height = originalHeight + (extraIdentifiersHeight > 0 ? extraIdentifiersHeight : 0);
            // The panel moves by the net change in form height, so repeated bindings keep it just
            // below the fields.
            bottomPanel.Top = bottomPanel.Top + Height - heightBeforeBinding;
        }

        public virtual void ShowInvalidField(string field)
        {
            SetError(field, InvalidFieldText);
        }

        public virtual void ShowValidField(string field)
        {
            // Empty text clears the field's error icon.
            SetError(field, string.Empty);
        }

        public virtual object GetValue(string field)
        {
            return identifiers.GetValue(field);
        }

        public virtual void EnableClose(bool enable)
        {
            closeEnabled = enable;
        }

        public virtual void EnableFields(bool enable)
        {
            identifiers.Enabled = enable;
        }

        public virtual void EnableTransmit(bool enable)
        {
            transmit.Enabled = enable;
        }

        public virtual void InitializationComplete()
        {
            // The transmit button stays hidden from OnLoad until the presenter reports that
            // initialisation is complete.
            transmit.Visible = true;
        }

        public virtual void ResetProgressBar()
        {
            progressBar.Value = 0;
        }

        public virtual void SetValue(string panelMemeberItemId, object value)
        {
            identifiers.SetValue(panelMemeberItemId, value);
        }

        public virtual void ShowLinks(IEnumerable<Link> links)
        {
            // Previous links are disposed and cleared so that repeated calls replace the list.
            foreach (var old in this.links.Controls.Cast<Control>().ToList())
                old.Dispose();
            this.links.Controls.Clear();
            foreach (var x in links)
            {
                var link = new KryptonLinkLabel { Text = x.Caption };
                // Copied per iteration so each link remembers its own URL.
                var url = x.Url;
                link.Click += (e, f) => {
                    // Set before LinkSelected so the presenter can read which link was chosen.
                    SelectedLinkUrl = url;
                    presenter.LinkSelected();
                };
                this.links.Controls.Add(link);
            }
        }

        public virtual string SelectedLinkUrl { get; private set; }

        public virtual void ShowHideDetailsButtonText(string text)
        {
            showHideDetails.Text = text;
        }

        public virtual void CloseForm()
        {
            Close();
        }

        public virtual IPresenter Presenter
        {
            // Throws InvalidCastException for a presenter that is not an ITransmitFormPresenter.
            set { presenter = (ITransmitFormPresenter)value; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Set after base.OnClosing, so this overrides whatever any Closing handler decided.
            e.Cancel = !closeEnabled;
        }

        void LoadImages()
        {
            // The path is relative to the current working directory. Without the file, the image
            // stays empty.
            if (File.Exists("Resources\\clicker.png"))
            {
                clickerImage.ImageLocation = "Resources\\clicker.png";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            transmit.Visible = false;
            LoadImages();
            // Init runs after the base Load handlers and after the images are set.
            presenter.Init();
        }

        void SetError(string field, string error)
        {
            identifiers.SetError(field, error);
        }

        void OnTransmit(object sender, EventArgs e)
        {
            presenter.Transmit();
        }

        void Log(DateTime date, string message)
        {
            // The append runs through the log box's SafeInvoke helper.
            log.SafeInvoke(
                x =>
                    {
                        // A newline goes in only between entries, so the first line has none.
                        // {1:G} formats the date with the current culture's short date and long
                        // time pattern.
                        x.AppendText(
                            string.Format("{0}{1:G} {2}",
                                          string.IsNullOrEmpty(x.Text) ? string.Empty : Environment.NewLine, date,
                                          message));
                        // Moves the caret to the end so the newest entry is shown, and Refresh
                        // repaints at once even while the UI thread is busy.
                        x.SelectionStart = x.Text.Length;
                        x.ScrollToCaret();
                        x.Refresh();
                    });
        }

        void OnShowHideDetails(object sender, EventArgs e)
        {
            // The button only asks the presenter, which decides and calls ShowDetails or
            // HideDetails back.
            if (showingDetails)
                presenter.HideDetails();
            else
                presenter.ShowDetails();
        }

        public virtual void ShowDetails()
        {
            // The guard makes repeat calls no-ops, so the height can never be added twice.
            if (showingDetails)
                return;
            showingDetails = true;
            log.Visible = true;
            Height += detailsHeight;
            bottomPanel.Height += detailsHeight;
            // originalHeight follows the details state so a later InitializeFields computes from
            // the current layout.
            originalHeight += detailsHeight;
        }

        public virtual void HideDetails()
        {
            if (!showingDetails)
                return;
            showingDetails = false;
            Height -= detailsHeight;
            bottomPanel.Height -= detailsHeight;
            // Mirrors ShowDetails, so a hide followed by a show returns every height to where it
            // was.
            originalHeight -= detailsHeight;
            log.Visible = false;
        }
    }
}
