/*
 * Reads a certificate export file back one certificate at a time. Open shows the import dialog,
 * loads the XML, accepts only a certificates root whose version is 1.0 (a missing version counts
 * as 1.0), and calls Next to point mCurrentCertificate at the first certificate whose subject type
 * passes the dialog's filter bits. In encrypted mode Open rebuilds the AES-256-CBC decryptor from
 * the salt and IV on the root, then rescans from the start. The rescan matters because Next runs
 * the private keys of every skipped certificate through Dec, which keeps the shared CBC chain in
 * step with the order the keys were written in. Each Read returns the current certificate and
 * moves on with Next; Close ends the session.
 */
using System;
using Vector.CANalyzer.Wlan.Security;
using static Vector.CANalyzer.Wlan.Util;
using System.Security.Cryptography;

namespace Vector.CANalyzer.Wlan
{
    //Xml Reader
    public class CertificateFileImport
    {
        /// <summary>
        /// Lets Next learn each certificate's subject type from its public bytes.
        /// </summary>
        private IApi mApi;
        private System.Xml.XmlDocument mDocument;
        /// <summary>
        /// Root of the loaded file; null after a cancelled or failed Open.
        /// </summary>
        private System.Xml.XmlElement mCertificates;
        /// <summary>
        /// Kept between sessions, so the next Open proposes the last file that was read.
        /// </summary>
        private String mFileName;
        /// <summary>
        /// Taken from the dialog, but Open switches kCrypt to kPlain when the file has no encrypted
        /// attribute.
        /// </summary>
        private PrivKeyMode  mKeyMode;
        /// <summary>
        /// A single decryptor shared by every Dec call, so each call continues the CBC chain from
        /// the previous one.
        /// </summary>
        private ICryptoTransform mAes;
        private int mFilter;
        /// <summary>
        /// The certificate the next Read will return; null once no matching certificate remains.
        /// </summary>
        private System.Xml.XmlElement mCurrentCertificate;
        private ImportExportDialog mImpDlg;
        /// <summary>
        /// The dialog is built once in import mode; the empty file name sends the first Open to
        /// defaultDir or the Personal folder.
        /// </summary>
        public CertificateFileImport(IApi api, Util.Help help)
        {
            mApi = api;
            mFileName = "";
            mImpDlg = new ImportExportDialog(false, help);
        }

        /// <summary>
        /// The path is chosen in the same order as on export. Returns true even when no certificate
        /// passes the filter, in which case the first Read returns false. Returns false on cancel,
        /// on a wrong root or version, on an encrypted file in plain mode, on an encrypted
        /// attribute of the wrong length, on an unknown key mode, or on any exception while
        /// loading.
        /// </summary>
        public bool Open(string defaultDir = null, string fileName = null)
        {
            if (fileName != null && fileName != "")
            {
                mImpDlg.Path = fileName;
            }
            else if (mFileName != "")
            {
                mImpDlg.Path = mFileName;
            }
            else if (defaultDir != null && defaultDir != "")
            {
                mImpDlg.Path = defaultDir + "\\certificates.c2xcert";
            }
            else
            {
                mImpDlg.Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\certificates.c2xcert";
            }

            if (mImpDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                mDocument = new System.Xml.XmlDocument();
                try
                {
                    mFileName = mImpDlg.Path;
                    // A missing file or malformed XML throws here, and the catch below reports it.
                    mDocument.Load(mFileName);
                    mCertificates = mDocument.DocumentElement;
                    System.Xml.XmlAttribute versionAttr = mCertificates.Attributes["version"];
                    String version = versionAttr != null ? versionAttr.Value : "1.0";
                    if (version == "1.0" && mCertificates.Name == "certificates")
                    {
                        mKeyMode = mImpDlg.KeyMode;
                        mFilter = mImpDlg.Filter;
                        // This first scan only tells whether any certificate matches; when none
                        // does, the key-mode checks below are skipped.
                        Next(mCertificates.FirstChild);
                        if (mCurrentCertificate != null)
                        {
                            switch (mKeyMode)
                            {
                                // The file's keys are encrypted, and plain mode has no password to
                                // undo that, so the import is refused.
                                case PrivKeyMode.kPlain:
                                    System.Xml.XmlAttribute attr = mCertificates.Attributes["encrypted"];
                                    if (attr != null)
                                    {
                                        System.Windows.Forms.MessageBox.Show(String.Format(Strings.ImportFileIsEncrypted, mFileName), Strings.ImportCertificate, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                        return false;
                                    }
                                    break;
                                case PrivKeyMode.kCrypt:
                                    System.Xml.XmlAttribute encrypted = mCertificates.Attributes["encrypted"];
                                    if (encrypted == null)
                                    {
                                        // An unencrypted file read in encrypted mode falls back to
                                        // plain reading, and the password is not used.
                                        mKeyMode = PrivKeyMode.kPlain;
                                    }
                                    else
                                    {
                                        byte[] saltAndIv = Util.StringToByte(encrypted.Value);
                                        // 48 bytes are the 32-byte salt followed by the 16-byte
                                        // IV, as the exporter writes them.
                                        if (saltAndIv.Length != 48)
                                        {
                                            System.Windows.Forms.MessageBox.Show(String.Format(Strings.InvalidEncryptionAttributeInFile, mFileName), Strings.ImportCertificate, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                            return false;
                                        }
                                        byte[] salt = new byte[32];
                                        byte[] iv = new byte[16];
                                        System.Buffer.BlockCopy(saltAndIv, 0, salt, 0, 32);
                                        System.Buffer.BlockCopy(saltAndIv, 32, iv, 0, 16);
                                        // The return value is not checked; a wrong password is not
                                        // detected here and only yields different key bytes.
                                        Decryption(mImpDlg.Password, salt, iv);
                                        //again, so that the keys of skipped certificates pass the decryptor
                                        Next(mCertificates.FirstChild);
                                    }
                                    break;
                                // Nothing to prepare, because Read ignores private elements in
                                // this mode.
                                case PrivKeyMode.kNone:
                                    break;
                                default:
                                    return false;
                            }
                        }
                        // Reached whether or not a matching certificate was found.
                        return true;
                    }
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show(String.Format(Strings.CannotImportFromFile, mFileName), Strings.ImportCertificate, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
            // Reached on cancel, on a wrong root or version, or after an exception.
            mCertificates = null;
            return false;
        }
        /// <summary>
        /// Mirrors the exporter: key = SHA-256(salt followed by UTF-16LE password), the same IV,
        /// CBC and no padding. This always returns true.
        /// </summary>
        private bool Decryption(string password, byte[] salt, byte[] iv)
        {
            byte[] pwbytes = System.Text.Encoding.Unicode.GetBytes(password);
            byte[] concat = new byte[ pwbytes.Length + salt.Length ];
            System.Buffer.BlockCopy(salt, 0, concat, 0, salt.Length);
            System.Buffer.BlockCopy(pwbytes, 0, concat, salt.Length, pwbytes.Length);
            SHA256 hash = SHA256.Create();
            byte[] key = hash.ComputeHash(concat);

            Aes aes = Aes.Create();
            aes.BlockSize = 128;
            aes.KeySize = 256;
            aes.IV = iv;
            aes.Key = key;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.None;
            mAes = aes.CreateDecryptor();
            return true;
        }
        /// <summary>
        /// All outputs start with defaults, so a missing type attribute yields vProtocol1_1_1 and a
        /// missing trusted attribute yields false. Returns false once the certificates are used up,
        /// and true with the filled outputs otherwise.
        /// </summary>
        public bool Read(out VProtocol protocol, out string name, out bool trusted, out byte[] certificate, out byte[] privVfyKey, out byte[] privEncKey)
        {
            protocol = VProtocol.vProtocol1_1_1;
            name = null;
            trusted = false;
            certificate = null;
            privVfyKey = null;
            privEncKey = null;
            if (mCurrentCertificate == null)
            {
                return false;
            }

            // Unmatched type strings keep the default, although Next never stops on such an
            // element.
            System.Xml.XmlAttribute type = mCurrentCertificate.Attributes["type"];
            if (type != null)
            {
                if (type.Value == "TS 103 097-1.1.1")
                {
                    protocol = VProtocol.vProtocol1_1_1;
                }
                else if (type.Value == "TS 103 097-1.2.1")
                {
                    protocol = VProtocol.vProtocol1_2_1;
                }
                else if (type.Value == "TS 103 097-1.3.1")
                {
                    protocol = VProtocol.vProtocol1_3_1;
                }
                else if (type.Value == "IEEE 1609.2-2011d9")
                {
                    protocol = VProtocol.vProtocolIEEE15092011d9;
                }
                else if (type.Value == "IEEE 1609.2-2013")
                {
                    protocol = VProtocol.vProtocolIEEE15092013;
                }
                else if (type.Value == "IEEE 1609.2-v3")
                {
                    protocol = VProtocol.vProtocolIEEE15092v3;
                }
            }

            System.Xml.XmlAttribute nameAttr = mCurrentCertificate.Attributes["name"];
            if (nameAttr != null)
            {
                name = nameAttr.Value;
            }
            System.Xml.XmlAttribute trustedAttr = mCurrentCertificate.Attributes["trusted"];
            if (trustedAttr != null)
            {
                // Only the exact text "true" counts as trusted.
                trusted = trustedAttr.Value == "true";
            }

            // Children are handled in document order, which is the order the exporter encrypted
            // them in, so Dec continues the CBC chain correctly. If a private type repeats, the
            // later element overwrites the earlier one.
            for (System.Xml.XmlNode node = mCurrentCertificate.FirstChild; node != null; node = node.NextSibling)
            {
                if (node.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (node.Name == "public")
                    {
                        System.Xml.XmlElement cert = node as System.Xml.XmlElement;
                        certificate = Util.StringToByte(cert.InnerText);
                    }
                    else if (node.Name == "private" && mKeyMode != PrivKeyMode.kNone)
                    {
                        System.Xml.XmlElement prv = node as System.Xml.XmlElement;
                        if (prv != null)
                        {
                            System.Xml.XmlAttribute pType = prv.Attributes["type"];
                            // A private element without a type attribute is treated as the
                            // verification key.
                            if (pType == null || pType.Value == "verification")
                            {
                                // Dec returns null for any value that is not 32 bytes, so this
                                // output can be null even when the element exists.
                                privVfyKey = Dec(Util.StringToByte(prv.InnerText));
                            }
                            else if (pType.Value == "encryption")
                            {
                                privEncKey = Dec(Util.StringToByte(prv.InnerText));
                            }
                        }
                    }
                }
            }
            // Moves forward before returning, so the next Read gets the next matching certificate,
            // or false if none is left.
            Next(mCurrentCertificate.NextSibling);
            return true;
        }
        /// <summary>
        /// Converts all three arrays with Util.ByteToString whatever Read returned, including when
        /// it returned false.
        /// </summary>
        public bool Read(out VProtocol protocol, out string name, out bool trusted, out string certificate, out string privVfyKey, out string privEncKey)
        {
            byte[] cert, prv, enc;
            bool ret = Read(out protocol, out name, out trusted, out cert, out prv, out enc);
            certificate = Util.ByteToString(cert);
            privVfyKey = Util.ByteToString(prv);
            privEncKey = Util.ByteToString(enc);
            return ret;
        }
        /// <summary>
        /// Nothing is written; mFileName, mKeyMode and mFilter stay until the next Open.
        /// </summary>
        public bool Close()
        {
            mDocument = null;
            mCertificates = null;
            mAes = null;
            mCurrentCertificate = null;
            return true;
        }
        /// <summary>
        /// Input that is not 32 bytes returns null without touching the decryptor, so it does not
        /// advance the chain. With no decryptor the input comes back unchanged, which is how plain
        /// files are read. Example: for two 32-byte keys, the first block of the second key is
        /// combined with the last cipher block of the first key, which is why every key must pass
        /// through here in order.
        /// </summary>
        private byte[] Dec(byte[] cipher)
        {
            if (cipher.Length != 32)
            {
                return null;
            }
            if (mAes == null)
            {
                return cipher;
            }

            byte[] plain = new byte[32];
            mAes.TransformBlock(cipher, 0, 32, plain, 0);
            return plain;
        }
        /// <summary>
        /// Walks from node through its following siblings, looking only at certificate elements. It
        /// stops at the first one whose public bytes give a subject type that the filter selects,
        /// and sets mCurrentCertificate to it, or to null when the siblings run out.
        /// </summary>
        private void Next(System.Xml.XmlNode node)
        {
            VProtocol protocol;
            System.Xml.XmlAttribute type;
            // Declared outside the loop because it is passed by ref to GetSubjectType.
            VSubjectType subjectType = default(VSubjectType);
            while (node != null)
            {
                if (node.NodeType == System.Xml.XmlNodeType.Element && node.Name == "certificate")
                {
                    // An element without a type attribute is read as vProtocol1_1_1.
                    protocol = VProtocol.vProtocol1_1_1;
                    type = node.Attributes["type"];
                    if (type != null)
                    {
                        if (type.Value == "TS 103 097-1.1.1")
                        {
                            protocol = VProtocol.vProtocol1_1_1;
                        }
                        else if (type.Value == "TS 103 097-1.2.1")
                        {
                            protocol = VProtocol.vProtocol1_2_1;
                        }
                        else if (type.Value == "TS 103 097-1.3.1")
                        {
                            protocol = VProtocol.vProtocol1_3_1;
                        }
                        else if (type.Value == "IEEE 1609.2-2011d9")
                        {
                            protocol = VProtocol.vProtocolIEEE15092011d9;
                        }
                        else if (type.Value == "IEEE 1609.2-2013")
                        {
                            protocol = VProtocol.vProtocolIEEE15092013;
                        }
                        else if (type.Value == "IEEE 1609.2-v3")
                        {
                            protocol = VProtocol.vProtocolIEEE15092v3;
                        }
                        else
                        {
                            // An element with an unmatched type is skipped entirely, including its
                            // private elements.
                            node = node.NextSibling;
                            continue;
                        }
                    }
                    // Any public child whose subject type is selected ends the search on this
                    // element; a public child that cannot be parsed does not.
                    for (System.Xml.XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
                    {
                        if (child.NodeType == System.Xml.XmlNodeType.Element && child.Name == "public")
                        {
                            System.Xml.XmlElement pub = child as System.Xml.XmlElement;
                            if (mApi.GetSubjectType(protocol, Util.StringToByte(pub.InnerText), ref subjectType))
                            {
                                switch (subjectType)
                                {
                                    case VSubjectType.vSubjectType_EnrolmentCertificate:
                                    case VSubjectType.vSubjectType_ETSITestSCMSECertificate:
                                    case VSubjectType.vSubjectType_IEEETestSCMSECertificate:
                                        if ((mFilter & Util.kRCAC) != 0)
                                        {
                                            mCurrentCertificate = node as System.Xml.XmlElement;
                                            return;
                                        }
                                        break;

                                    case VSubjectType.vSubjectType_AuthorizationTicket:
                                    case VSubjectType.vSubjectType_ETSITestAuthorizationTicket:
                                    case VSubjectType.vSubjectType_ETSIAuthorizationTicket:
                                    case VSubjectType.vSubjectType_IEEETestAuthorizationTicket:
                                        if ((mFilter & Util.kPCAC) != 0)
                                        {
                                            mCurrentCertificate = node as System.Xml.XmlElement;
                                            return;
                                        }
                                        break;

                                    case VSubjectType.vSubjectType_RootCertificate:
                                    case VSubjectType.vSubjectType_ETSIRootCertificate:
                                    case VSubjectType.vSubjectType_ETSITrustListSigner:
                                    case VSubjectType.vSubjectType_ETSIEnrolmentAuthority:
                                    case VSubjectType.vSubjectType_ETSIAuthorizationAuthority:
                                    case VSubjectType.vSubjectType_IEEERootCertificate:
                                        if ((mFilter & Util.kPC) != 0)
                                        {
                                            mCurrentCertificate = node as System.Xml.XmlElement;
                                            return;
                                        }
                                        break;

                                    default:
                                        if ((mFilter & Util.kOtherC) != 0)
                                        {
                                            mCurrentCertificate = node as System.Xml.XmlElement;
                                            return;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    //skipped: its encrypted keys are still part of the chain
                    for (System.Xml.XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
                    {
                        if (child.NodeType == System.Xml.XmlNodeType.Element && child.Name == "private")
                        {
                            Dec(Util.StringToByte(child.InnerText));
                        }
                    }
                }
                node = node.NextSibling;
            }
            // No sibling matched, so Read will return false from now on.
            mCurrentCertificate = null;
        }
    }
}
