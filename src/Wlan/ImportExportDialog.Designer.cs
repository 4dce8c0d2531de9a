namespace Vector.CANalyzer.Wlan
{
    using System.Windows.Forms;
    using Vector.Common.Forms;

    partial class ImportExportDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mHelpBtn = new System.Windows.Forms.Button();
            this.mCancelBtn = new System.Windows.Forms.Button();
            this.mOkBtn = new System.Windows.Forms.Button();
            this.mNoneRadioBtn = new System.Windows.Forms.RadioButton();
            this.mPasswordLbl = new System.Windows.Forms.Label();
            this.mPasswordText = new System.Windows.Forms.TextBox();
            this.mCipherRadioBtn = new System.Windows.Forms.RadioButton();
            this.mPlainRadioBtn = new System.Windows.Forms.RadioButton();
            this.mPathLbl = new System.Windows.Forms.Label();
            this.mOtherChkBox = new System.Windows.Forms.CheckBox();
            this.mPChkBox = new System.Windows.Forms.CheckBox();
            this.mPcaChkBox = new System.Windows.Forms.CheckBox();
            this.mRcaChkBox = new System.Windows.Forms.CheckBox();
            this.mCertTypeGroup = new TitledGroup();
            this.mPrivKeyGroup = new TitledGroup();
            this.mPathEdit = new PathEdit();
            this.mGroupPanel = new System.Windows.Forms.Panel();
            this.mCertTypeGroup.SuspendLayout();
            this.mPrivKeyGroup.SuspendLayout();
            this.mGroupPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mHelpBtn
            // 
            this.mHelpBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mHelpBtn.Location = new System.Drawing.Point(352, 324);
            this.mHelpBtn.Name = "mHelpBtn";
            this.mHelpBtn.Size = new System.Drawing.Size(75, 23);
            this.mHelpBtn.TabIndex = 5;
            this.mHelpBtn.Text = "Help";
            this.mHelpBtn.UseVisualStyleBackColor = true;
            this.mHelpBtn.Click += new System.EventHandler(this.mHelpBtn_Click);
            // 
            // mCancelBtn
            // 
            this.mCancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancelBtn.Location = new System.Drawing.Point(271, 324);
            this.mCancelBtn.Name = "mCancelBtn";
            this.mCancelBtn.Size = new System.Drawing.Size(75, 23);
            this.mCancelBtn.TabIndex = 4;
            this.mCancelBtn.Text = "Cancel";
            this.mCancelBtn.UseVisualStyleBackColor = true;
            // 
            // mOkBtn
            // 
            this.mOkBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOkBtn.Location = new System.Drawing.Point(190, 324);
            this.mOkBtn.Name = "mOkBtn";
            this.mOkBtn.Size = new System.Drawing.Size(75, 23);
            this.mOkBtn.TabIndex = 3;
            this.mOkBtn.Text = "Export";
            this.mOkBtn.UseVisualStyleBackColor = true;
            // 
            // mNoneRadioBtn
            // 
            this.mNoneRadioBtn.AutoSize = true;
            this.mNoneRadioBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mNoneRadioBtn.Location = new System.Drawing.Point(27, 35);
            this.mNoneRadioBtn.Name = "mNoneRadioBtn";
            this.mNoneRadioBtn.Size = new System.Drawing.Size(89, 18);
            this.mNoneRadioBtn.TabIndex = 0;
            this.mNoneRadioBtn.TabStop = true;
            this.mNoneRadioBtn.Text = "Don\'t Export";
            this.mNoneRadioBtn.UseVisualStyleBackColor = true;
            // 
            // mPasswordLbl
            // 
            this.mPasswordLbl.AutoSize = true;
            this.mPasswordLbl.Location = new System.Drawing.Point(44, 109);
            this.mPasswordLbl.Name = "mPasswordLbl";
            this.mPasswordLbl.Size = new System.Drawing.Size(56, 13);
            this.mPasswordLbl.TabIndex = 3;
            this.mPasswordLbl.Text = "Password:";
            // 
            // mPasswordText
            // 
            this.mPasswordText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mPasswordText.Location = new System.Drawing.Point(106, 106);
            this.mPasswordText.MaxLength = 32;
            this.mPasswordText.Name = "mPasswordText";
            this.mPasswordText.PasswordChar = '*';
            this.mPasswordText.Size = new System.Drawing.Size(275, 20);
            this.mPasswordText.TabIndex = 4;
            // 
            // mCipherRadioBtn
            // 
            this.mCipherRadioBtn.AutoSize = true;
            this.mCipherRadioBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mCipherRadioBtn.Location = new System.Drawing.Point(28, 83);
            this.mCipherRadioBtn.Name = "mCipherRadioBtn";
            this.mCipherRadioBtn.Size = new System.Drawing.Size(111, 18);
            this.mCipherRadioBtn.TabIndex = 2;
            this.mCipherRadioBtn.TabStop = true;
            this.mCipherRadioBtn.Text = "Export encrypted";
            this.mCipherRadioBtn.UseVisualStyleBackColor = true;
            this.mCipherRadioBtn.CheckedChanged += new System.EventHandler(this.mCipherRadioBtn_CheckedChanged);
            // 
            // mPlainRadioBtn
            // 
            this.mPlainRadioBtn.AutoSize = true;
            this.mPlainRadioBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mPlainRadioBtn.Location = new System.Drawing.Point(28, 59);
            this.mPlainRadioBtn.Name = "mPlainRadioBtn";
            this.mPlainRadioBtn.Size = new System.Drawing.Size(121, 18);
            this.mPlainRadioBtn.TabIndex = 1;
            this.mPlainRadioBtn.TabStop = true;
            this.mPlainRadioBtn.Text = "Export unprotected";
            this.mPlainRadioBtn.UseVisualStyleBackColor = true;
            // 
            // mPathLbl
            // 
            this.mPathLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mPathLbl.AutoSize = true;
            this.mPathLbl.Location = new System.Drawing.Point(9, 298);
            this.mPathLbl.Name = "mPathLbl";
            this.mPathLbl.Size = new System.Drawing.Size(29, 13);
            this.mPathLbl.TabIndex = 7;
            this.mPathLbl.Text = "Path";
            // 
            // mOtherChkBox
            // 
            this.mOtherChkBox.AutoSize = true;
            this.mOtherChkBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mOtherChkBox.Location = new System.Drawing.Point(27, 104);
            this.mOtherChkBox.Name = "mOtherChkBox";
            this.mOtherChkBox.Size = new System.Drawing.Size(58, 18);
            this.mOtherChkBox.TabIndex = 3;
            this.mOtherChkBox.Text = "Other";
            this.mOtherChkBox.UseVisualStyleBackColor = true;
            this.mOtherChkBox.CheckedChanged += new System.EventHandler(this.CertTypeCheckChanged);
            // 
            // mPChkBox
            // 
            this.mPChkBox.AutoSize = true;
            this.mPChkBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mPChkBox.Location = new System.Drawing.Point(27, 81);
            this.mPChkBox.Name = "mPChkBox";
            this.mPChkBox.Size = new System.Drawing.Size(107, 18);
            this.mPChkBox.TabIndex = 2;
            this.mPChkBox.Text = "ITS Pseudonym";
            this.mPChkBox.UseVisualStyleBackColor = true;
            this.mPChkBox.CheckedChanged += new System.EventHandler(this.CertTypeCheckChanged);
            // 
            // mPcaChkBox
            // 
            this.mPcaChkBox.AutoSize = true;
            this.mPcaChkBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mPcaChkBox.Location = new System.Drawing.Point(27, 58);
            this.mPcaChkBox.Name = "mPcaChkBox";
            this.mPcaChkBox.Size = new System.Drawing.Size(104, 18);
            this.mPcaChkBox.TabIndex = 1;
            this.mPcaChkBox.Text = "Pseudonym CA";
            this.mPcaChkBox.UseVisualStyleBackColor = true;
            this.mPcaChkBox.CheckedChanged += new System.EventHandler(this.CertTypeCheckChanged);
            // 
            // mRcaChkBox
            // 
            this.mRcaChkBox.AutoSize = true;
            this.mRcaChkBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mRcaChkBox.Location = new System.Drawing.Point(27, 35);
            this.mRcaChkBox.Name = "mRcaChkBox";
            this.mRcaChkBox.Size = new System.Drawing.Size(72, 18);
            this.mRcaChkBox.TabIndex = 0;
            this.mRcaChkBox.Text = "Root CA";
            this.mRcaChkBox.UseVisualStyleBackColor = true;
            this.mRcaChkBox.CheckedChanged += new System.EventHandler(this.CertTypeCheckChanged);
            // 
            // mCertTypeGroup
            // 
            this.mCertTypeGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mCertTypeGroup.AutoSizeGroup = true;
            this.mCertTypeGroup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mCertTypeGroup.BackColor = System.Drawing.SystemColors.Window;
            this.mCertTypeGroup.Controls.Add(this.mOtherChkBox);
            this.mCertTypeGroup.Controls.Add(this.mPChkBox);
            this.mCertTypeGroup.Controls.Add(this.mRcaChkBox);
            this.mCertTypeGroup.Controls.Add(this.mPcaChkBox);
            this.mCertTypeGroup.Image = null;
            this.mCertTypeGroup.ImageToolTip = "";
            this.mCertTypeGroup.Location = new System.Drawing.Point(3, 3);
            this.mCertTypeGroup.Name = "mCertTypeGroup";
            this.mCertTypeGroup.Size = new System.Drawing.Size(407, 130);
            this.mCertTypeGroup.TabIndex = 0;
            this.mCertTypeGroup.Title = "Certificate Types";
            this.mCertTypeGroup.TitleToolTip = "";
            // 
            // mPrivKeyGroup
            // 
            this.mPrivKeyGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mPrivKeyGroup.AutoSizeGroup = true;
            this.mPrivKeyGroup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mPrivKeyGroup.BackColor = System.Drawing.SystemColors.Window;
            this.mPrivKeyGroup.Controls.Add(this.mPasswordLbl);
            this.mPrivKeyGroup.Controls.Add(this.mPasswordText);
            this.mPrivKeyGroup.Controls.Add(this.mNoneRadioBtn);
            this.mPrivKeyGroup.Controls.Add(this.mCipherRadioBtn);
            this.mPrivKeyGroup.Controls.Add(this.mPlainRadioBtn);
            this.mPrivKeyGroup.Image = null;
            this.mPrivKeyGroup.ImageToolTip = "";
            this.mPrivKeyGroup.Location = new System.Drawing.Point(3, 131);
            this.mPrivKeyGroup.Name = "mPrivKeyGroup";
            this.mPrivKeyGroup.Size = new System.Drawing.Size(407, 134);
            this.mPrivKeyGroup.TabIndex = 1;
            this.mPrivKeyGroup.Title = "Private Keys";
            this.mPrivKeyGroup.TitleToolTip = "";
            // 
            // mPathEdit
            // 
            this.mPathEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mPathEdit.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.mPathEdit.DefaultExtension = "c2xcert";
            this.mPathEdit.Filter = "Car2x certificates files (*.c2xcert)|*.c2xcert|All files|*.*";
            this.mPathEdit.Location = new System.Drawing.Point(45, 294);
            this.mPathEdit.Name = "mPathEdit";
            this.mPathEdit.Path = "";
            this.mPathEdit.Size = new System.Drawing.Size(382, 22);
            this.mPathEdit.TabIndex = 2;
            // 
            // mGroupPanel
            // 
            this.mGroupPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mGroupPanel.BackColor = System.Drawing.SystemColors.Window;
            this.mGroupPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mGroupPanel.Controls.Add(this.mCertTypeGroup);
            this.mGroupPanel.Controls.Add(this.mPrivKeyGroup);
            this.mGroupPanel.Location = new System.Drawing.Point(12, 12);
            this.mGroupPanel.Name = "mGroupPanel";
            this.mGroupPanel.Size = new System.Drawing.Size(415, 270);
            this.mGroupPanel.TabIndex = 8;
            // 
            // ImportExportDialog
            // 
            this.AcceptButton = this.mOkBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mCancelBtn;
            this.ClientSize = new System.Drawing.Size(439, 359);
            this.Controls.Add(this.mPathLbl);
            this.Controls.Add(this.mPathEdit);
            this.Controls.Add(this.mOkBtn);
            this.Controls.Add(this.mCancelBtn);
            this.Controls.Add(this.mHelpBtn);
            this.Controls.Add(this.mGroupPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportExportDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Certificates";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImportExportDialog_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ImportExportDialog_HelpRequested);
            this.mCertTypeGroup.ResumeLayout(false);
            this.mCertTypeGroup.PerformLayout();
            this.mPrivKeyGroup.ResumeLayout(false);
            this.mPrivKeyGroup.PerformLayout();
            this.mGroupPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Util.Help mHelp;
 
        private CertTypePresent mCertTypePresent;

        private Button mHelpBtn;
        private Button mCancelBtn;
        private Button mOkBtn;
        private RadioButton mNoneRadioBtn;
        private Label mPasswordLbl;
        private TextBox mPasswordText;
        private RadioButton mCipherRadioBtn;
        private RadioButton mPlainRadioBtn;
        private Label mPathLbl;
        private CheckBox mOtherChkBox;
        private CheckBox mPChkBox;
        private CheckBox mPcaChkBox;
        private CheckBox mRcaChkBox;
        private TitledGroup mCertTypeGroup;
        private TitledGroup mPrivKeyGroup;
        private PathEdit mPathEdit;
        private Panel mGroupPanel;

        private CertTypePresent mPrivateKeyPresent;
        private bool mExport;
    }
}
