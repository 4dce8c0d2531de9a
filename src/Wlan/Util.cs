namespace Vector.CANalyzer.Wlan
{
    public class Util
    {
        public delegate void Help();

        internal enum PrivKeyMode { kNone, kPlain, kCrypt }; 

        /// <summary>
        /// Each constant is a distinct bit, so values combine with OR and test with AND.
        /// </summary>
        public const int kPrivKey = 0x01;
        public const int kPC = 0x02;
        public const int kPCAC = 0x04;
        public const int kRCAC = 0x08;
        public const int kOtherC = 0x10;

        /// <summary>
        /// Emits two uppercase hex digits per byte, high nibble first, e.g. {0x0A, 0xFB} gives
        /// "0AFB"; an empty array gives "".
        /// </summary>
        internal static string ByteToString(byte[] value)
        {
            if (value == null)
                return null;

            string result = "";
            foreach (byte val in value)
            {
                char[] HexDigits = {'0', '1', '2', '3', '4', '5', '6', '7',
		                            '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
                result += HexDigits[(val & 0xF0) >> 4];
                result += HexDigits[val & 0x0F];
            }
            return result;
        }

        /// <summary>
        /// Non-hex characters are skipped and an unpaired trailing digit is dropped, e.g. "0a-Fb"
        /// gives {0x0A, 0xFB}.
        /// </summary>
        internal static byte[] StringToByte(string value)
        {
            if (value == null)
                return null;

            byte[] result = new byte[value.Length];

            byte d;

            int n = 0, s = 0, top = value.Length;
            while (s < top)
            {
                // 0xFF means no digit found yet, since a digit is at most 15.
                uint c = 0xFF;
                while (c == 0xFF && s < top)
                {
                    d = (byte)value[s++];

                    if ('0' <= d && d <= '9')
                        c = (uint)(d - '0');
                    else if ('a' <= d && d <= 'f')
                        c = (uint)(d - 'a' + 10);
                    else if ('A' <= d && d <= 'F')
                        c = (uint)(d - 'A' + 10);
                }
                if (c == 0xFF)
                    break;

                uint x = 0xFF;
                while (x == 0xFF && s < top)
                {
                    d = (byte)value[s++];

                    if ('0' <= d && d <= '9')
                        x = (uint)(d - '0');
                    else if ('a' <= d && d <= 'f')
                        x = (uint)(d - 'a' + 10);
                    else if ('A' <= d && d <= 'F')
                        x = (uint)(d - 'A' + 10);
                }
                if (x == 0xFF)
                    break;

                result[n++] = (byte)((c << 4) | x);
            }

            // Trim to the whole bytes actually decoded.
            byte[] result2 = new byte[n];
            System.Buffer.BlockCopy(result, 0, result2, 0, n);
            return result2;
        }
    }
}
