// Stand-in for the host program's security API (Vector.CANalyzer.Wlan.Security), which the host
// hands in and which is not part of this library: only the types and members the library calls,
// and StandInApi, a plain implementation that reads the header of an ETSI TS 103 097 v1.2.1
// certificate for the example and the tests.
using System.Security.Cryptography;

namespace Vector.CANalyzer.Wlan.Security
{
    public enum VProtocol
    {
        vProtocol1_1_1,
        vProtocol1_2_1,
        vProtocol1_3_1,
        vProtocolIEEE15092011d9,
        vProtocolIEEE15092013,
        vProtocolIEEE15092v3
    }

    public enum VSubjectType
    {
        vSubjectType_EnrolmentCertificate,
        vSubjectType_AuthorizationTicket,
        vSubjectType_RootCertificate,
        vSubjectType_ETSITestSCMSECertificate,
        vSubjectType_IEEETestSCMSECertificate,
        vSubjectType_ETSITestAuthorizationTicket,
        vSubjectType_ETSIAuthorizationTicket,
        vSubjectType_IEEETestAuthorizationTicket,
        vSubjectType_ETSIRootCertificate,
        vSubjectType_ETSITrustListSigner,
        vSubjectType_ETSIEnrolmentAuthority,
        vSubjectType_ETSIAuthorizationAuthority,
        vSubjectType_IEEERootCertificate
    }

    public interface ICertificate
    {
        VSubjectType Type();
        byte[] HashedId8();
    }

    public interface IApi
    {
        bool GetCertificate(VProtocol protocol, byte[] rawCertificate, out ICertificate certificate);
        bool GetSubjectType(VProtocol protocol, byte[] rawCertificate, ref VSubjectType subjectType);
    }

    public class StandInApi : IApi
    {
        private class Certificate : ICertificate
        {
            private VSubjectType mType;
            private byte[] mHashedId8;

            public Certificate(VSubjectType type, byte[] hashedId8)
            {
                mType = type;
                mHashedId8 = hashedId8;
            }

            public VSubjectType Type()
            {
                return mType;
            }

            public byte[] HashedId8()
            {
                return mHashedId8;
            }
        }

        public bool GetCertificate(VProtocol protocol, byte[] rawCertificate, out ICertificate certificate)
        {
            certificate = null;
            VSubjectType subjectType = default(VSubjectType);
            if (!GetSubjectType(protocol, rawCertificate, ref subjectType))
            {
                return false;
            }
            byte[] hash = SHA256.Create().ComputeHash(rawCertificate);
            byte[] hashedId8 = new byte[8];
            System.Buffer.BlockCopy(hash, hash.Length - 8, hashedId8, 0, 8);
            certificate = new Certificate(subjectType, hashedId8);
            return true;
        }

        // version (1 byte), signer_info type (1 byte: 0 self, 1 digest followed by 8 bytes), subject_type
        public bool GetSubjectType(VProtocol protocol, byte[] rawCertificate, ref VSubjectType subjectType)
        {
            if (rawCertificate == null || rawCertificate.Length < 3)
            {
                return false;
            }
            int offset;
            switch (rawCertificate[1])
            {
                case 0:
                    offset = 2;
                    break;
                case 1:
                    offset = 10;
                    break;
                default:
                    return false;
            }
            if (rawCertificate.Length <= offset)
            {
                return false;
            }
            switch (rawCertificate[offset])
            {
                case 0:
                    subjectType = VSubjectType.vSubjectType_EnrolmentCertificate;
                    break;
                case 1:
                    subjectType = VSubjectType.vSubjectType_AuthorizationTicket;
                    break;
                case 2:
                    subjectType = VSubjectType.vSubjectType_ETSIAuthorizationAuthority;
                    break;
                case 3:
                    subjectType = VSubjectType.vSubjectType_ETSIEnrolmentAuthority;
                    break;
                case 4:
                    subjectType = VSubjectType.vSubjectType_RootCertificate;
                    break;
                default:
                    subjectType = (VSubjectType)(-1);
                    break;
            }
            return true;
        }
    }
}
