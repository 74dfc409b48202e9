/*
 * Dialog that shows a panel member's fields and leaves the logic to its presenter. A field change
 * asks the presenter to validate, Accept hands over to it, and the presenter's Init runs on load.
 * The buttons and the message stay hidden until InitializationComplete. Presenter must be set
 * before the form loads, because the handlers call it directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Forms.PanelMember;
using Jaltedex.CTDS.MVP;
using Jaltedex.CTDS.Support;
using Microsoft.Practices.Unity;
using MessageBox = Jaltedex.CTDS.Support.MessageBox;

namespace Jaltedex.CTDS.Forms.PanelMemberDetails
{
	public class PanelMemberDetailsForm : BaseForm, IPanelMemberDetailsForm, IPanelMemberDetailsView
	{
		[Dependency]
		public MessageBox MessageBox { protected get; set; }

		protected PanelMemberControl identifiers;
		protected FlowLayoutPanel bottomPanel;
		protected ErrorProvider errorProvider;

		private System.ComponentModel.IContainer components;
		private Panel dock;
		private KryptonButton accept;
		private KryptonButton cancel;
		private Label message;

		private bool closing;
		private IPanelMemberDetailsPresenter presenter;

		public virtual string InvalidFieldText { get; set; }

		public PanelMemberDetailsForm()
		{
			InitializeComponent();
			identifiers.ValuesChanged += (e, f) => presenter.ValidateFields();
			accept.Click += (e, f) => presenter.Accept();
			cancel.Click += (e, f) => Close();
			message.TextChanged += (e, f) => UpdateHeight();
			// Recorded after InitializeComponent, so UpdateHeight measures growth against the
			// label's designer height.
			originalMessageHeight = message.Height;
		}

		private int originalMessageHeight;

		private void UpdateHeight()
		{
			// For example, if the preferred height goes from 13 to 39, the form grows by 26 and
			// the fields move down by 26.
			int diff = message.PreferredHeight - originalMessageHeight;
			Height += diff;
			identifiers.Top += diff;
		}

		#region IPanelMemberDetailsForm Members

		public IPresenter Presenter
		{
			set { presenter = (IPanelMemberDetailsPresenter)value; }
		}

		public virtual void CloseForm()
		{
			// Marks the close as deliberate, so OnClosing skips the cancel confirmation.
			closing = true;
			Close();
		}

		public virtual void InitializeFields(IEnumerable<PanelMemberField> fields)
		{
			int height = identifiers.Height;
			identifiers.Bind(fields);
			// The form grows or shrinks by as much as binding changed the height of the field
			// control.
			Height += identifiers.Height - height;
		}

		public virtual void ShowInvalidField(string field)
		{
			identifiers.SetError(field, InvalidFieldText);
		}

		public virtual void ShowValidField(string field)
		{
			identifiers.SetError(field, string.Empty);
		}

		public virtual object GetValue(string field)
		{
			return identifiers.GetValue(field);
		}

		public virtual void InitializationComplete()
		{
			accept.Visible = cancel.Visible = message.Visible = true;
		}

		public void ShowDialog(Form owner)
		{
			ShowDialog((IWin32Window)owner);
		}

		bool IPanelMemberDetailsForm.UseWaitCursor
		{
			get { return UseWaitCursor; }
			set { UseWaitCursor = value; }
		}

		public virtual bool Accepted { get; set; }

		public virtual void EnableAccept(bool enable)
		{
			accept.Enabled = enable;
		}

		public virtual void SetValue(string id, object value)
		{
			identifiers.SetValue(id, value);
		}

		#endregion

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// A close the user starts, through the close box, the cancel button or Escape, asks
			// for confirmation and is cancelled on No.
			if (!closing)
			{
				e.Cancel = !MessageBox.Confirm("panelmemberdetailsform", "cancel.confirm");
			}
			base.OnClosing(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Reset on every load, so a form shown again after CloseForm asks for confirmation
			// once more.
			closing = false;
			accept.Visible = cancel.Visible = message.Visible = false; 

			presenter.Init();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dock = new System.Windows.Forms.Panel();
			this.message = new System.Windows.Forms.Label();
			this.bottomPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.accept = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.cancel = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.identifiers = new Jaltedex.CTDS.Forms.PanelMember.PanelMemberControl();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.dock.SuspendLayout();
			this.bottomPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// dock
			// 
			this.dock.BackColor = System.Drawing.Color.White;
			this.dock.Controls.Add(this.message);
			this.dock.Controls.Add(this.bottomPanel);
			this.dock.Controls.Add(this.identifiers);
			this.dock.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dock.Location = new System.Drawing.Point(0, 0);
			this.dock.Name = "dock";
			this.dock.Size = new System.Drawing.Size(294, 134);
			this.dock.TabIndex = 7;
			// 
			// message
			// 
			this.message.AutoSize = true;
			this.message.Location = new System.Drawing.Point(4, 4);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(49, 13);
			this.message.TabIndex = 8;
			this.message.Text = "message";
			// 
			// bottomPanel
			// 
			this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.bottomPanel.Controls.Add(this.accept);
			this.bottomPanel.Controls.Add(this.cancel);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.bottomPanel.Location = new System.Drawing.Point(0, 100);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(294, 34);
			this.bottomPanel.TabIndex = 7;
			// 
			// accept
			// 
			this.accept.AutoSize = true;
			this.accept.Location = new System.Drawing.Point(245, 3);
			this.accept.Name = "accept";
			this.accept.Size = new System.Drawing.Size(46, 24);
			this.accept.TabIndex = 4;
			this.accept.Values.Text = "accept";
			// 
			// cancel
			// 
			this.cancel.AutoSize = true;
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(194, 3);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(45, 24);
			this.cancel.TabIndex = 4;
			this.cancel.Values.Text = "cancel";
			// 
			// identifiers
			// 
			this.identifiers.BackColor = System.Drawing.Color.Transparent;
			this.identifiers.Location = new System.Drawing.Point(0, 20);
			this.identifiers.MinHeight = 0;
			this.identifiers.Name = "identifiers";
			this.identifiers.Size = new System.Drawing.Size(291, 76);
			this.identifiers.TabIndex = 5;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// PanelMemberDetailsForm
			// 
			this.AcceptButton = this.accept;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(294, 134);
			this.Controls.Add(this.dock);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "PanelMemberDetailsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.dock.ResumeLayout(false);
			this.dock.PerformLayout();
			this.bottomPanel.ResumeLayout(false);
			this.bottomPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
