/*
 * Describes a barcode whose ServiceId and PageNumber fields are stored as bits in the inherited
 * 80-character Data array, and builds the printable OMR sequence from it. The data is first
 * randomized, then a CRC10 is computed over the randomized bits, then P and Q parity are computed
 * over the randomized bits followed by the CRC. All four parts are concatenated in that order.
 */
namespace DormeVik.OMR.Barcode
{
    public class Barcode : BarcodeBase
    {
        public Barcode() : base ()
        {
            Fields.Add("ServiceId", 5, true);
            Fields.Add("PageNumber", 6, true);
        }

        public int ServiceId
        {
            get
            {
                // GetValue reads the field's bits with the highest index first, parses them as an
                // unsigned binary number, and the cast narrows that uint to int.
                return (int)base.GetValue("ServiceId");
            }
            set
            {
                base.SetValue("ServiceId", value);
            }
        }

        public int PageNumber
        {
            get
            {
                return (int)base.GetValue("PageNumber");
            }
            set
            {
                base.SetValue("PageNumber", value);
            }
        }

        public char[] ToOmrBarcodeData()
        {
            BarcodeRandomizer randomizer = new BarcodeRandomizer();
            char[] rnd = randomizer.Randomize(Data);

            BarcodeChecksum check = new BarcodeChecksum();
            char[] crc = check.CalculateCRC10(rnd);

            BarcodeParity parity = new BarcodeParity();
            // The parity input is the randomized data plus the CRC, so the CRC has to exist before
            // P and Q can be computed.
            char[] parityInput = (new string(rnd) + new string(crc)).ToCharArray();
            char[] P = parity.CalculateP(parityInput);
            char[] Q = parity.CalculateQ(parityInput);

            return (new string(rnd) + new string(crc) + new string(P) + new string(Q)).ToCharArray();
        }
    }
}
