/*
 * Builds a certificate export file as an XML document in memory and writes it to disk only on
 * Close. Open shows the export dialog, picks the target path and starts a fresh certificates root
 * with version 1.0. If the dialog asks for encrypted keys, Open also derives an AES-256-CBC
 * encryptor from the password and a random salt and IV, and records the salt and IV on the root.
 * Each Write call appends one certificate element unless the dialog's filter bits exclude its
 * subject type, and passes every 32-byte private key through Enc. Calls must go Open, then any
 * number of Write, then Close; they share one document, filter, key mode and one encryptor whose
 * CBC chaining carries from key to key in write order.
 */
using Vector.CANalyzer.Wlan.Security;
using System.Security.Cryptography;
using System;
using static Vector.CANalyzer.Wlan.Util;

namespace Vector.CANalyzer.Wlan
{
    /// <summary>
    /// Holds the state of one export session; Close clears it and the next confirmed Open rebuilds
    /// it.
    /// </summary>
    public class CertificateFileExport
    {
        /// <summary>
        /// Parses raw certificate bytes so Write can read their subject type and HashedId8.
        /// </summary>
        IApi mApi;
        /// <summary>
        /// The document being built; Close saves it and sets it back to null.
        /// </summary>
        System.Xml.XmlDocument mDocument;
        /// <summary>
        /// Root element of the export; null means no session is open, which makes Write and Close
        /// return false.
        /// </summary>
        private System.Xml.XmlElement mCertificates;
        /// <summary>
        /// Kept after Close, so the next Open proposes the last file that was written.
        /// </summary>
        private String mFileName;
        /// <summary>
        /// Decides in Enc whether private keys are dropped, copied as they are, or encrypted.
        /// </summary>
        private PrivKeyMode mKeyMode;
        /// <summary>
        /// Set only in kCrypt mode; the same transform encrypts every key in the file, so its CBC
        /// state runs on from one key to the next.
        /// </summary>
        private ICryptoTransform mAes;
        private SHA256 mSha;
        /// <summary>
        /// Bit set from the dialog; Write tests it against Util.kRCAC, Util.kPCAC, Util.kPC and
        /// Util.kOtherC.
        /// </summary>
        private int mFilter;
        ImportExportDialog mExpDlg;

        /// <summary>
        /// The dialog is built once in export mode, and the empty file name makes the first Open
        /// fall back to defaultDir or the Personal folder.
        /// </summary>
        public CertificateFileExport(IApi api, Util.Help help)
        {
            mApi = api;
            mCertificates = null;
            mFileName = "";
            mExpDlg = new ImportExportDialog(true, help);
        }

        /// <summary>
        /// Holds the dialog's filter only after a confirmed Open.
        /// </summary>
        public int Filter
        {
            get { return mFilter; }
        }
        /// <summary>
        /// The proposed path is chosen in this order: explicit fileName, the last file used,
        /// defaultDir plus "\certificates.c2xcert", then the user's Personal folder. Returns true
        /// only when the dialog is confirmed; on cancel the root is cleared, so later Write and
        /// Close calls return false.
        /// </summary>
        public bool Open (string defaultDir = null, string fileName = null, CertTypePresent certTypePresent = null, CertTypePresent privateKeyPresent = null)
        {
            if (certTypePresent != null)
            {
                mExpDlg.SetCertTypePresent(certTypePresent);
            }
            if (privateKeyPresent != null)
            {
                mExpDlg.SetPrivateKeyPresent(privateKeyPresent);
            }
            if (fileName != null && fileName != "")
            {
                mExpDlg.Path = fileName;
            }
            else if(mFileName != "")
            {
                mExpDlg.Path = mFileName;
            }
            else if (defaultDir != null && defaultDir != "")
            {
                mExpDlg.Path = defaultDir + "\\certificates.c2xcert";
            }
            else
            {
                mExpDlg.Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\certificates.c2xcert";
            }

            if (mExpDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A fresh document on every confirmed Open drops whatever a previous session left
                // unsaved.
                mDocument = new System.Xml.XmlDocument();
                mDocument.LoadXml("<certificates/>");
                mCertificates = mDocument.SelectSingleNode("certificates") as System.Xml.XmlElement;
                System.Xml.XmlAttribute version = mDocument.CreateAttribute("version");
                version.Value = "1.0";
                mCertificates.Attributes.Append(version);

                mKeyMode = mExpDlg.KeyMode;
                mFileName = mExpDlg.Path;
                mFilter = mExpDlg.Filter;
                // Must exist before Encryption runs, because Encryption uses it to derive the key.
                mSha = SHA256.Create();
                if (mKeyMode == PrivKeyMode.kCrypt)
                {
                    if (!Encryption(mExpDlg.Password))
                    {
                        return false;
                    }
                }
                else
                {
                    // Prevents an encryptor left from an earlier encrypted session from being
                    // reused.
                    mAes = null;
                }
                return true;
            }
            mCertificates = null;
            return false;
        }
        /// <summary>
        /// The key is SHA-256 over the 32-byte salt followed by the UTF-16LE password bytes. For
        /// example, password "ab" gives 4 bytes, so 36 bytes are hashed into the 32-byte AES-256
        /// key. The salt and IV come from RNGCryptoServiceProvider.
        /// </summary>
        private bool Encryption(string password)
        {
            System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
            byte[] salt = new byte[32];
            rng.GetBytes(salt);
            byte[] iv = new byte[16];
            rng.GetBytes(iv);

            byte[] pwbytes = System.Text.Encoding.Unicode.GetBytes(password);
            byte[] concat = new byte[pwbytes.Length + salt.Length];
            System.Buffer.BlockCopy(salt, 0, concat, 0, salt.Length);
            System.Buffer.BlockCopy(pwbytes, 0, concat, salt.Length, pwbytes.Length);
            byte[] key = mSha.ComputeHash(concat);

            Aes aes = Aes.Create();
            aes.BlockSize = 128;
            aes.KeySize = 256;
            aes.IV = iv;
            aes.Key = key;
            aes.Mode = CipherMode.CBC;
            // No padding is needed because Enc only passes 32-byte inputs, which are exactly two
            // 16-byte AES blocks.
            aes.Padding = PaddingMode.None;
            mAes = aes.CreateEncryptor();
            System.Xml.XmlAttribute encrypted = mDocument.CreateAttribute("encrypted");
            // Salt then IV, 32 + 16 = 48 bytes; the importer rejects any other length and splits
            // them at byte 32.
            encrypted.Value = Util.ByteToString(salt) + Util.ByteToString(iv);
            mCertificates.Attributes.Append(encrypted);
            return true;
        }

        /// <summary>
        /// Returns false when no session is open, when the certificate is null or when it cannot be
        /// parsed. It also returns true for a certificate the filter skips, so true does not mean
        /// that an element was appended.
        /// </summary>
        public bool Write(VProtocol protocol, string name, bool trusted, byte[] rawCertificate, byte[] privVfyKey, byte[] privEncKey)
        {
            //no selected certificate?
            if (rawCertificate == null || mCertificates == null)
            {
                return false;
            }
            ICertificate certificate;
            if (!mApi.GetCertificate(protocol, rawCertificate, out certificate))
            {
                return false;
            }
            // Subject types are grouped so that each group is gated by one filter bit; a clear bit
            // skips the certificate.
            switch (certificate.Type())
            {
                case VSubjectType.vSubjectType_EnrolmentCertificate:
                case VSubjectType.vSubjectType_ETSITestSCMSECertificate:
                case VSubjectType.vSubjectType_IEEETestSCMSECertificate:
                    if ((mFilter & Util.kRCAC) == 0)
                    {
                        return true;
                    }
                    break;

                case VSubjectType.vSubjectType_AuthorizationTicket:
                case VSubjectType.vSubjectType_ETSITestAuthorizationTicket:
                case VSubjectType.vSubjectType_ETSIAuthorizationTicket:
                case VSubjectType.vSubjectType_IEEETestAuthorizationTicket:
                    if ((mFilter & Util.kPCAC) == 0)
                    {
                        return true;
                    }
                    break;

                case VSubjectType.vSubjectType_RootCertificate:
                case VSubjectType.vSubjectType_ETSIRootCertificate:
                case VSubjectType.vSubjectType_ETSITrustListSigner:
                case VSubjectType.vSubjectType_ETSIEnrolmentAuthority:
                case VSubjectType.vSubjectType_ETSIAuthorizationAuthority:
                case VSubjectType.vSubjectType_IEEERootCertificate:
                    if ((mFilter & Util.kPC) == 0)
                    {
                        return true;
                    }
                    break;

                // Any subject type not listed above falls under the kOtherC bit.
                default:
                    if ((mFilter & Util.kOtherC) == 0)
                    {
                        return true;
                    }
                    break;
            }
            System.Xml.XmlElement cert = mDocument.CreateElement("certificate");
            mCertificates.AppendChild(cert);
            System.Xml.XmlAttribute type = mDocument.CreateAttribute("type");
            // The importer maps these exact strings back to protocols; it skips elements whose
            // type is "unknown" or any other unmatched text.
            switch (protocol)
            {
                case VProtocol.vProtocol1_1_1:
                    type.Value = "TS 103 097-1.1.1";
                    break;

                case VProtocol.vProtocol1_2_1:
                    type.Value = "TS 103 097-1.2.1";
                    break;

                case VProtocol.vProtocol1_3_1:
                    type.Value = "TS 103 097-1.3.1";
                    break;

                case VProtocol.vProtocolIEEE15092011d9:
                    type.Value = "IEEE 1609.2-2011d9";
                    break;

                case VProtocol.vProtocolIEEE15092013:
                    type.Value = "IEEE 1609.2-2013";
                    break;

                case VProtocol.vProtocolIEEE15092v3:
                    type.Value = "IEEE 1609.2-v3";
                    break;

                default:
                    type.Value = "unknown";
                    break;
            }
            cert.Attributes.Append(type);
            // The name attribute is left out when name is null, and the importer then reports a
            // null name.
            if (name != null)
            {
                System.Xml.XmlAttribute attrName = mDocument.CreateAttribute("name");
                attrName.Value = name;
                cert.Attributes.Append(attrName);
            }

            System.Xml.XmlAttribute attrId = mDocument.CreateAttribute("hashedId8");
            // The ID comes from the parsed certificate, not from the raw bytes.
            attrId.Value = Util.ByteToString(certificate.HashedId8());
            cert.Attributes.Append(attrId);

            System.Xml.XmlAttribute attrTrusted = mDocument.CreateAttribute("trusted");
            attrTrusted.Value = trusted ? "true" : "false";
            cert.Attributes.Append(attrTrusted);

            System.Xml.XmlElement public_element = mDocument.CreateElement("public");
            public_element.InnerText = Util.ByteToString(rawCertificate);
            cert.AppendChild(public_element);

            // Enc returns null for keys that are not 32 bytes long, in kNone mode, or when no
            // encryptor exists, and the private element is then left out. The verification key
            // goes in before the encryption key, and the importer decrypts them in the same
            // document order, which keeps the CBC chain in step.
            if (privVfyKey != null)
            {
                byte[] encryptedVfyKey = Enc(privVfyKey);
                if (encryptedVfyKey != null)
                {
                    System.Xml.XmlElement private_element = mDocument.CreateElement("private");
                    System.Xml.XmlAttribute pType = mDocument.CreateAttribute("type");
                    pType.Value = "verification";
                    private_element.Attributes.Append(pType);
                    private_element.InnerText = Util.ByteToString(encryptedVfyKey);
                    cert.AppendChild(private_element);
                }
            }
            if (privEncKey != null)
            {
                byte[] encryptedEncKey = Enc(privEncKey);
                if (encryptedEncKey != null)
                {
                    System.Xml.XmlElement private_element = mDocument.CreateElement("private");
                    System.Xml.XmlAttribute pType = mDocument.CreateAttribute("type");
                    pType.Value = "encryption";
                    private_element.Attributes.Append(pType);
                    private_element.InnerText = Util.ByteToString(encryptedEncKey);
                    cert.AppendChild(private_element);
                }
            }
            return true;
        }
        /// <summary>
        /// Converts every hex argument with Util.StringToByte and defers to the byte overload.
        /// </summary>
        public bool Write(VProtocol protocol, string name, bool trusted, string certificate, string privVfyKey, string privEncKey)
        {
            return Write(protocol, name, trusted, Util.StringToByte(certificate), Util.StringToByte(privVfyKey), Util.StringToByte(privEncKey));
        }
        /// <summary>
        /// Returns false only when no session is open. A failed save shows a message box but still
        /// returns true, and the session is closed either way.
        /// </summary>
        public bool Close()
        {
            if (mCertificates == null)
            {
                return false;
            }
            try
            {
                mDocument.Save(mFileName);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(String.Format(Strings.CannotExportToFile, mFileName), Strings.ExportCertificate, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            // Ends the session; mFileName stays so the next Open proposes the same path.
            mDocument = null;
            mCertificates = null;
            mAes = null;
            mSha = null;
            return true;
        }
        /// <summary>
        /// In kCrypt mode one TransformBlock call encrypts the key's two blocks. The encryptor is
        /// never reset, so the first block of the second key is chained to the last cipher block of
        /// the first key, and decrypting therefore has to process all keys in the same order.
        /// kPlain returns the input array itself.
        /// </summary>
        private byte[] Enc(byte[] plain)
        {
            if(plain.Length != 32)
            {
                return null;
            }
            switch (mKeyMode)
            {
                case PrivKeyMode.kNone:
                    {
                        return null;
                    }
                case PrivKeyMode.kPlain:
                    {
                        return plain;
                    }
                case PrivKeyMode.kCrypt:
                    {
                        if (mAes == null)
                        {
                            return null;
                        }

                        byte[] cipher = new byte[32];
                        mAes.TransformBlock(plain, 0, 32, cipher, 0);
                        return cipher;
                    }
                default:
                    return null;
            }
        }
    }
}
