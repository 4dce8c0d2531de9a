/*
 * Runs one dialog for either importing or exporting certificate files, with the direction fixed by
 * the constructor flag; that flag drives the captions and the path checks made on closing. Callers
 * narrow the defaults through SetPrivateKeyPresent and SetCertTypePresent, then read Path,
 * KeyMode, Password and Filter once the dialog returns OK. Both setters and every category
 * checkbox event funnel into PrivKeyBoxEnabled, which keeps the private-key group consistent with
 * the checked categories and with the stored private-key flags.
 */
using System;
using System.Windows.Forms;

namespace Vector.CANalyzer.Wlan
{
    internal partial class ImportExportDialog : Form
    {
        public ImportExportDialog(bool export, Util.Help help)
        {
            InitializeComponent();

            mExport = export;
            mHelp = help;

            // InitText reads mExport, so the flag must be assigned before this call.
            InitText();

            mNoneRadioBtn.Checked = true;

            // SetPrivateKeyPresent must come first: SetCertTypePresent changes checkbox states,
            // whose events and its own final step call PrivKeyBoxEnabled, which dereferences
            // mPrivateKeyPresent.
            SetPrivateKeyPresent(new CertTypePresent(true, true, true, true));
            SetCertTypePresent(new CertTypePresent(true, true, true, true));

            // Checking the None radio does not raise the encrypted radio's event, so the password
            // controls are disabled here explicitly until encryption is chosen.
            mPasswordLbl.Enabled = false;
            mPasswordText.Enabled = false;
        }

        private void InitText()
        {
            // The noun captions the title and the OK button; the verb fills the three private-key
            // radio labels.
            string noun = mExport ? Strings.nExport : Strings.nImport;
            string verb = mExport ? Strings.vExport : Strings.vImport;

            Text = String.Format(Strings.IECertificates, noun);
            mCertTypeGroup.Title = Strings.CertificateType;
            mOtherChkBox.Text = Strings.Other;
            mPrivKeyGroup.Title = Strings.PrivateKey;
            mNoneRadioBtn.Text = String.Format(Strings.IEDont, verb);
            mPlainRadioBtn.Text = String.Format(Strings.IEUnprotected, verb);
            mCipherRadioBtn.Text = String.Format(Strings.IEProtected, verb);
            mPasswordLbl.Text = Strings.Password;
            mPathLbl.Text = Strings.Path;
            mOkBtn.Text = noun;
            mCancelBtn.Text = Strings.Cancel;
            mHelpBtn.Text = Strings.Help;
        }

        public string Path
        {
            get { return mPathEdit.Path; }
            set { mPathEdit.Path = value; }
        }

        /// <summary>
        /// An absent category is disabled and unchecked so it cannot be picked; present ones start
        /// checked. The closing call recomputes the private-key group even when no Checked value
        /// actually changed, since no event fires then.
        /// </summary>
        public void SetCertTypePresent(CertTypePresent certTypePresent)
        {
            mCertTypePresent = certTypePresent;

            mRcaChkBox.Enabled = certTypePresent.RootCA;
            mRcaChkBox.Checked = certTypePresent.RootCA;
            mPcaChkBox.Enabled = certTypePresent.PseudonymCA;
            mPcaChkBox.Checked = certTypePresent.PseudonymCA;
            mPChkBox.Enabled = certTypePresent.Pseudonym;
            mPChkBox.Checked = certTypePresent.Pseudonym;
            mOtherChkBox.Enabled = certTypePresent.Other;
            mOtherChkBox.Checked = certTypePresent.Other;

            PrivKeyBoxEnabled();
        }

        /// <summary>
        /// Only recomputes the private-key group; the checkboxes stay as they are.
        /// </summary>
        public void SetPrivateKeyPresent(CertTypePresent privateKeyPresent)
        {
            mPrivateKeyPresent = privateKeyPresent;

            PrivKeyBoxEnabled();
        }

        public Util.PrivKeyMode KeyMode
        {
            get
            {
                // A disabled group yields kNone whatever radio is left selected, e.g. Encrypted
                // chosen but every key-bearing category then unchecked gives kNone.
                if (!mPrivKeyGroup.Enabled)
                    return Util.PrivKeyMode.kNone;

                if (mNoneRadioBtn.Checked)
                    return Util.PrivKeyMode.kNone;
                if (mCipherRadioBtn.Checked)
                    return Util.PrivKeyMode.kCrypt;
                if (mPlainRadioBtn.Checked)
                    return Util.PrivKeyMode.kPlain;

                // Reached only when none of the three radios is checked.
                return Util.PrivKeyMode.kNone;
            }
        }

        public string Password
        {
            get { return mPasswordText.Text; }
        }

        public int Filter
        {
            get
            {
                // Bits are ORed together, e.g. Root CA and Other checked with Encrypted selected
                // gives kPrivKey | kRCAC | kOtherC.
                int result = mNoneRadioBtn.Checked ? 0 : Util.kPrivKey;
                result |= mRcaChkBox.Checked ? Util.kRCAC : 0;
                result |= mPcaChkBox.Checked ? Util.kPCAC : 0;
                result |= mPChkBox.Checked ? Util.kPC : 0;
                result |= mOtherChkBox.Checked ? Util.kOtherC : 0;
                return result;
            }
        }

        private void mCipherRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
            mPasswordLbl.Enabled = mCipherRadioBtn.Checked;
            mPasswordText.Enabled = mCipherRadioBtn.Checked;
            // Moves focus to the password box as soon as it becomes usable.
            if (mPasswordText.Enabled) mPasswordText.Focus();
        }

        private void mHelpBtn_Click(object sender, EventArgs e)
        {
            // With no help delegate supplied, the button does nothing.
            if (mHelp != null)
                mHelp();
        }

        private void PrivKeyBoxEnabled()
        {
            // Enabled when at least one category is both checked and flagged in
            // mPrivateKeyPresent; e.g. with only Pseudonym flagged, checking Root CA alone leaves
            // the group disabled.
            mPrivKeyGroup.Enabled = (mPrivateKeyPresent.RootCA && mRcaChkBox.Checked)
                                 || (mPrivateKeyPresent.PseudonymCA && mPcaChkBox.Checked)
                                 || (mPrivateKeyPresent.Pseudonym && mPChkBox.Checked)
                                 || (mPrivateKeyPresent.Other && mOtherChkBox.Checked);
        }

        private void CertTypeCheckChanged(object sender, EventArgs e)
        {
            // Shared by all four category checkboxes, so any toggle re-evaluates the group.
            PrivKeyBoxEnabled();
        }

        private void ImportExportDialog_FormClosing(object sender,
                                                         FormClosingEventArgs e)
        {
            // Only an OK close is validated; Cancel closes without checks. Export rejects an
            // existing read-only file and asks before overwriting a writable one, while a new path
            // passes; import requires the file to exist.
            if (DialogResult == DialogResult.OK)
            {
                if (mExport)
                {
                    // check if file exists
                    if (System.IO.File.Exists(mPathEdit.Path))
                    {
                        // check for file system attribute ReadOnly
                        if ((System.IO.File.GetAttributes(mPathEdit.Path)
                            & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                        {
                            // no overwrite possible
                            MessageBox.Show(String.Format(Strings.CannotExportToFile, mPathEdit.Path), this.Text,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Cancelling the close keeps the dialog open so the user can pick
                            // another path.
                            e.Cancel = true;
                            return;
                        }
                        else if (MessageBox.Show(String.Format(Strings.OverwriteFile, mPathEdit.Path), this.Text,
                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.Yes)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
                else if (!System.IO.File.Exists(mPathEdit.Path))
                {
                    MessageBox.Show(String.Format(Strings.CannotImportFromFile, mPathEdit.Path), this.Text,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }
            }
        }

        private void ImportExportDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // F1 help behaves the same as the Help button.
            if (mHelp != null)
                mHelp();
        }

    }
}
