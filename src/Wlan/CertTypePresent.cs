/*
 * Bundles four per-category flags; the dialog keeps one set for available certificate categories
 * and one deciding which checked categories enable the private-key choices.
 */
namespace Vector.CANalyzer.Wlan
{
    public class CertTypePresent
    {
        public CertTypePresent(bool rootCa, bool pseudonymCa, bool pseudonym, bool other)
        {
            RootCA = rootCa;
            PseudonymCA = pseudonymCa;
            Pseudonym = pseudonym;
            Other = other;
        }

        public bool RootCA { get; set; }
        public bool PseudonymCA { get; set; }
        public bool Pseudonym { get; set; }
        public bool Other { get; set; }
    }
}
