/*
 * Exercises CertificateFileExport and CertificateFileImport against real files in a temporary
 * folder, using StandInApi to read certificate headers and Driver to answer the modal dialogs and
 * message boxes that Open and Close show. The calls always follow the same order: Open inside
 * Driver.Run, then Write or Read calls, then Close. Export results are checked by loading the
 * written XML, and import results by turning each Read into one comparable line of text. xUnit
 * builds a new instance for each test, so each test gets its own folder and file path, and Dispose
 * removes them.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using Vector.CANalyzer.Wlan.Security;
using Xunit;

namespace Vector.CANalyzer.Wlan.Tests
{
    public class CertificateFileTests : IDisposable
    {
        // ETSI TS 103 097 v1.2.1 headers as the stand-in API reads them: version, signer_info, subject_type
        static readonly byte[] Root = { 2, 0, 4, 0xA1, 0xA2 };
        /// <summary>
        /// signer_info 1 means the eight digest bytes 1 to 8 follow, so subject_type sits at offset
        /// 10 and its value 1 gives an authorization ticket.
        /// </summary>
        static readonly byte[] Ticket = { 2, 1, 1, 2, 3, 4, 5, 6, 7, 8, 1, 0xB1 };
        /// <summary>
        /// Subject type 9 matches no case in StandInApi, so it becomes (VSubjectType)(-1), which
        /// only the mOtherChkBox choice covers.
        /// </summary>
        static readonly byte[] Other = { 2, 0, 9, 0xC1 };

        /// <summary>
        /// A fresh folder named by a new Guid, deleted with everything in it by Dispose.
        /// </summary>
        private string mDir;
        /// <summary>
        /// ExportCloseToAMissingFolderSaysSo repoints this path into a folder that does not exist.
        /// </summary>
        private string mFile;

        public CertificateFileTests()
        {
            mDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(mDir);
            mFile = Path.Combine(mDir, "certificates.c2xcert");
        }

        public void Dispose()
        {
            // ExportToAReadOnlyFileIsRefused leaves a read-only file behind, and a recursive
            // Directory.Delete can fail on one, so the attribute is cleared first.
            if (File.Exists(mFile))
            {
                File.SetAttributes(mFile, FileAttributes.Normal);
            }
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// Key(1) gives 32 bytes that are all 1, so Hex(Key(1)) is "01" repeated 32 times; a
        /// shorter length, as in Key(2, 31), gives a key of a different size.
        /// </summary>
        static byte[] Key(byte value, int length = 32)
        {
            return Enumerable.Repeat(value, length).ToArray();
        }

        /// <summary>
        /// Uppercase hex with the dashes of BitConverter removed, e.g. { 0xA1, 0x02 } becomes
        /// "A102".
        /// </summary>
        static string Hex(byte[] value)
        {
            return BitConverter.ToString(value).Replace("-", "");
        }

        // Exports Other (both keys), Root (both keys) and Ticket (verification key) with the dialog's choices.
        private void Export(params Driver.Step[] steps)
        {
            // The null second argument means no help action; HelpButtonAndF1CallTheCallersHelp
            // passes a counting one.
            CertificateFileExport export = new CertificateFileExport(new StandInApi(), null);
            // Open shows a modal dialog, so it must run inside Driver.Run, whose steps answer it;
            // it returns true here only when the dialog is accepted.
            Assert.True(Driver.Run(() => export.Open(null, mFile), steps));
            // The order of these three writes is the order in which import reads them back and in
            // which the encrypted keys are chained.
            Assert.True(export.Write(VProtocol.vProtocol1_1_1, "other", false, Other, Key(4), Key(5)));
            Assert.True(export.Write(VProtocol.vProtocol1_2_1, "root", true, Root, Key(1), Key(2)));
            // A null encryption key leaves the ticket with a single private element on export and
            // gives "-" in ReadNext on import.
            Assert.True(export.Write(VProtocol.vProtocolIEEE15092v3, "ticket", false, Ticket, Key(3), null));
            // Close is where a file error shows up, as ExportCloseToAMissingFolderSaysSo shows, so
            // the file is only checked after this call.
            Assert.True(export.Close());
        }

        private XmlElement[] Certificates(XmlDocument document)
        {
            return document.SelectNodes("/certificates/certificate").Cast<XmlElement>().ToArray();
        }

        private string[] PrivateKeys(XmlElement certificate)
        {
            // Each private key becomes "type text", e.g. "verification " followed by the hex of
            // Key(1) when keys are written in plain mode.
            return certificate.SelectNodes("private").Cast<XmlElement>().Select(p => p.GetAttribute("type") + " " + p.InnerText).ToArray();
        }

        private XmlDocument Load()
        {
            XmlDocument document = new XmlDocument();
            document.Load(mFile);
            return document;
        }

        /// <summary>
        /// Only opens the file; the caller reads it and closes it.
        /// </summary>
        private CertificateFileImport Import(params Driver.Step[] steps)
        {
            CertificateFileImport import = new CertificateFileImport(new StandInApi(), null);
            Assert.True(Driver.Run(() => import.Open(null, mFile), steps));
            return import;
        }

        private static string ReadNext(CertificateFileImport import)
        {
            VProtocol protocol;
            string name;
            bool trusted;
            byte[] certificate, vfyKey, encKey;
            // A false return ends the sequence, so callers see null after the last certificate.
            if (!import.Read(out protocol, out name, out trusted, out certificate, out vfyKey, out encKey))
            {
                return null;
            }
            // string.Join prints the enum name and True or False, e.g. "vProtocol1_2_1 root True
            // …", whereas the XML stores trusted in lowercase.
            return string.Join(" ", protocol, name, trusted, Hex(certificate), vfyKey == null ? "-" : Hex(vfyKey), encKey == null ? "-" : Hex(encKey));
        }

        [Fact]
        public void ExportEncryptedWritesCheckedTypesWithEncryptedKeys()
        {
            // Other is unchecked, so of the three writes only Root and Ticket reach the file.
            Export(Driver.Choose("mCipherRadioBtn", "secret", "mOtherChkBox"));

            XmlDocument document = Load();
            Assert.Equal("1.0", document.DocumentElement.GetAttribute("version"));
            // The encrypted attribute holds 48 bytes as uppercase hex.
            Assert.Matches("^[0-9A-F]{96}$", document.DocumentElement.GetAttribute("encrypted"));
            XmlElement[] certificates = Certificates(document);
            Assert.Equal(2, certificates.Length);
            string[] expected = { "TS 103 097-1.2.1 root true " + Hex(Root), "IEEE 1609.2-v3 ticket false " + Hex(Ticket) };
            byte[][] raw = { Root, Ticket };
            for (int i = 0; i < 2; i++)
            {
                XmlElement c = certificates[i];
                Assert.Equal(expected[i], string.Join(" ", c.GetAttribute("type"), c.GetAttribute("name"), c.GetAttribute("trusted"), c.SelectSingleNode("public").InnerText));
                // The 64 hex digits of the SHA-256 hash minus the first 48 leave the last 16, i.e.
                // the last 8 bytes, which StandInApi copies into HashedId8.
                Assert.Equal(Hex(SHA256.Create().ComputeHash(raw[i])).Substring(48), c.GetAttribute("hashedId8"));
            }
            string[] rootKeys = PrivateKeys(certificates[0]);
            Assert.Equal(new[] { "verification", "encryption" }, rootKeys.Select(k => k.Split(' ')[0]));
            // The encrypted encryption key keeps the 64-digit length of the 32-byte key, yet the
            // next two checks show its text differs from the plain key.
            Assert.Equal(64, rootKeys[1].Split(' ')[1].Length);
            Assert.DoesNotContain("verification " + Hex(Key(1)), rootKeys);
            Assert.DoesNotContain("encryption " + Hex(Key(2)), rootKeys);
            // Ticket was written without an encryption key, so only its verification key is
            // stored.
            Assert.Single(PrivateKeys(certificates[1]));
        }

        [Fact]
        public void ImportEncryptedGivesBackWhatWasExportedAndSkipsUncheckedTypes()
        {
            Export(Driver.Choose("mCipherRadioBtn", "secret"));

            string root = "vProtocol1_2_1 root True " + Hex(Root) + " " + Hex(Key(1)) + " " + Hex(Key(2));
            string ticket = "vProtocolIEEE15092v3 ticket False " + Hex(Ticket) + " " + Hex(Key(3)) + " -";
            CertificateFileImport import = Import(Driver.Choose("mCipherRadioBtn", "secret"));
            // With every type checked, all three certificates come back with the exact keys
            // written.
            Assert.Equal("vProtocol1_1_1 other False " + Hex(Other) + " " + Hex(Key(4)) + " " + Hex(Key(5)), ReadNext(import));
            Assert.Equal(root, ReadNext(import));
            Assert.Equal(ticket, ReadNext(import));
            Assert.Null(ReadNext(import));
            Assert.True(import.Close());

            // the skipped first certificate's keys still belong to the decryption chain of the keys after it
            import = Import(Driver.Choose("mCipherRadioBtn", "secret", "mOtherChkBox"));
            // Even with Other skipped, Root's keys still decrypt correctly, which is the chaining
            // the comment above describes.
            Assert.Equal(root, ReadNext(import));
            Assert.Equal(ticket, ReadNext(import));
            Assert.Null(ReadNext(import));
        }

        [Fact]
        public void KeyModesDecideWhichKeysAreWrittenAndRead()
        {
            CertificateFileExport export = new CertificateFileExport(new StandInApi(), null);
            Assert.True(Driver.Run(() => export.Open(null, mFile), Driver.Choose("mPlainRadioBtn", "")));
            // The encryption key here is 31 bytes long.
            Assert.True(export.Write(VProtocol.vProtocol1_2_1, "root", true, Root, Key(1), Key(2, 31)));
            Assert.True(export.Close());
            XmlDocument document = Load();
            Assert.False(document.DocumentElement.HasAttribute("encrypted"));
            // Plain mode adds no encrypted attribute to the root, and the only private element
            // holds the verification key as plain hex.
            Assert.Equal(new[] { "verification " + Hex(Key(1)) }, PrivateKeys(Certificates(document)[0]));

            CertificateFileImport import = Import(Driver.Choose("mNoneRadioBtn", ""));
            // Choosing no keys on import gives both keys as null even though the file contains
            // one.
            Assert.Equal("vProtocol1_2_1 root True " + Hex(Root) + " - -", ReadNext(import));

            // The delete avoids the overwrite prompt that an existing file causes, which the steps
            // of the next export do not answer.
            File.Delete(mFile);
            Export(Driver.Choose("mNoneRadioBtn", ""));
            Assert.All(Certificates(Load()), c => Assert.Empty(PrivateKeys(c)));
        }

        [Fact]
        public void ExportToAnExistingFileAsksBeforeOverwriting()
        {
            File.WriteAllText(mFile, "old");
            // The No answer brings the dialog back, pressing OK there asks again, and Yes lets the
            // export go ahead.
            Export(Driver.Choose("mNoneRadioBtn", ""), Driver.Answer(DialogResult.No),
                   Driver.Dialog(form => Driver.Get<Button>(form, "mOkBtn").PerformClick()), Driver.Answer(DialogResult.Yes));
            Assert.Equal(string.Format("File '{0}' exists.<br>Overwrite file '{0}'?", mFile), Driver.Messages[0]);
            // All three certificates are present, so the old content was replaced.
            Assert.Equal(3, Certificates(Load()).Length);
        }

        [Fact]
        public void ExportToAReadOnlyFileIsRefused()
        {
            File.WriteAllText(mFile, "old");
            File.SetAttributes(mFile, FileAttributes.ReadOnly);
            CertificateFileExport export = new CertificateFileExport(new StandInApi(), null);
            // After the message is answered the dialog comes back, and cancelling it makes Open
            // return false.
            Assert.False(Driver.Run(() => export.Open(null, mFile), Driver.Choose("mNoneRadioBtn", ""), Driver.Answer(DialogResult.OK),
                                    Driver.Dialog(form => Driver.Get<Button>(form, "mCancelBtn").PerformClick())));
            Assert.StartsWith(string.Format("File '{0}' is readonly.", mFile), Driver.Messages[0]);
            // A write after a refused Open fails, and the file is left unchanged.
            Assert.False(export.Write(VProtocol.vProtocol1_2_1, "root", true, Root, null, null));
            Assert.Equal("old", File.ReadAllText(mFile));
        }

        [Fact]
        public void ExportCloseToAMissingFolderSaysSo()
        {
            mFile = Path.Combine(mDir, "missing", "certificates.c2xcert");
            CertificateFileExport export = new CertificateFileExport(new StandInApi(), null);
            // Open accepts a path in a missing folder without any message box; the error comes
            // only at Close, using the read-only text.
            Assert.True(Driver.Run(() => export.Open(null, mFile), Driver.Choose("mNoneRadioBtn", "")));
            Driver.Run(() => export.Close(), Driver.Answer(DialogResult.OK));
            Assert.StartsWith("File '" + mFile + "' is readonly.", Driver.Messages[0]);
        }

        [Fact]
        public void ImportOfAMissingFileIsRefusedByTheDialog()
        {
            CertificateFileImport import = new CertificateFileImport(new StandInApi(), null);
            Assert.False(Driver.Run(() => import.Open(null, mFile), Driver.Choose("mNoneRadioBtn", ""), Driver.Answer(DialogResult.OK),
                                    Driver.Dialog(form => Driver.Get<Button>(form, "mCancelBtn").PerformClick())));
            Assert.StartsWith(string.Format("File '{0}' not found.", mFile), Driver.Messages[0]);
        }

        /// <summary>
        /// The first case adds an encrypted attribute of the 96-digit length that export writes,
        /// the second adds a one-byte attribute, and the third adds "&lt;", which breaks the XML.
        /// </summary>
        [Theory]
        [InlineData("mPlainRadioBtn", "encrypted='" + "00000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000" + "0'", "Encrypted Import File.<br>Set password for import,")]
        [InlineData("mCipherRadioBtn", "encrypted='00'", "File '{0}' doesn't contain car2x certificates.")]
        [InlineData("mCipherRadioBtn", "<", "File '{0}' not found.<br>Import of Car2x security certificates from file '{0}' not possible.")]
        public void ImportOfAnUnreadableFileEndsOpenWithItsMessage(string keyMode, string attribute, string message)
        {
            File.WriteAllText(mFile, "<certificates version='1.0' " + attribute + "><certificate type='TS 103 097-1.2.1'><public>020004A1</public></certificate></certificates>");
            CertificateFileImport import = new CertificateFileImport(new StandInApi(), null);
            // There is only one step after the dialog, and Driver fails on any extra form, so for
            // these files Open ends after the message instead of showing the dialog again as it
            // does for a missing file.
            Assert.False(Driver.Run(() => import.Open(null, mFile), Driver.Choose(keyMode, "secret"), Driver.Answer(DialogResult.OK)));
            Assert.Equal(string.Format(message, mFile), Driver.Messages[0]);
        }

        [Fact]
        public void TypesAndKeysTheCallerMarksAbsentCannotBeChosen()
        {
            string states = null;
            CertificateFileExport export = new CertificateFileExport(new StandInApi(), null);
            // The two CertTypePresent values mark some certificate types and some keys as absent,
            // and the dialog records the result in the states string.
            Assert.True(Driver.Run(() => export.Open(null, mFile, new CertTypePresent(false, true, true, true), new CertTypePresent(true, false, false, false)),
                                   Driver.Dialog(form =>
                                   {
                                       CheckBox rootCa = Driver.Get<CheckBox>(form, "mRcaChkBox");
                                       states = string.Join(" ", rootCa.Enabled, rootCa.Checked, Driver.Get<CheckBox>(form, "mOtherChkBox").Checked, Driver.Get<Control>(form, "mPrivKeyGroup").Enabled);
                                       Driver.Get<RadioButton>(form, "mPlainRadioBtn").Checked = true;
                                       Driver.Get<Button>(form, "mOkBtn").PerformClick();
                                   })));
            // The root CA box is disabled and unchecked, Other stays checked, and the whole
            // private key group is disabled.
            Assert.Equal("False False True False", states);
            Assert.True(export.Write(VProtocol.vProtocol1_2_1, "other", false, Other, Key(4), Key(5)));
            Assert.True(export.Close());
            // Other was exported because its box stayed checked, but no private keys were written.
            Assert.Empty(PrivateKeys(Certificates(Load())[0]));
        }

        [Fact]
        public void HelpButtonAndF1CallTheCallersHelp()
        {
            int calls = 0;
            string counted = null;
            // The help action only counts calls, so the sequence of counts shows which trigger
            // reached it.
            CertificateFileImport import = new CertificateFileImport(new StandInApi(), () => calls++);
            Assert.False(Driver.Run(() => import.Open(null, mFile), Driver.Dialog(form =>
            {
                Driver.Get<Button>(form, "mHelpBtn").PerformClick();
                counted = calls.ToString();
                // Windows turns F1 into WM_HELP, which reaches the dialog; Mono doesn't pass F1 on
                // from the focused control, so the message is sent to the dialog as Windows would.
                Message help = Message.Create(form.Handle, 0x0053, IntPtr.Zero, IntPtr.Zero);
                typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { help });
                counted += " " + calls;
                Driver.Get<Button>(form, "mCancelBtn").PerformClick();
            })));
            // The button gives the first call and WM_HELP gives the second.
            Assert.Equal("1 2", counted);
        }
    }
}
