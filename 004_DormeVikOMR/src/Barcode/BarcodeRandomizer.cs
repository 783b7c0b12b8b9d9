namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Summary description for BarcodeRandomizer.
    /// </summary>
    internal class BarcodeRandomizer
    {
        /// <summary>
        /// Scatters input bit i to position RandomVector[i]. Input longer than 80 characters, or
        /// vector entries of 80 or more, throw. Positions that are not written stay '0'.
        /// </summary>
        internal char[] Randomize(char[] input)
        {
            string result = "".PadLeft(80, '0');
            char[] resultChars = result.ToCharArray();

            for (int i = 0; i < input.Length; i++)
            {
                // Select the index into the result string from the random vector
                int randomizedIndex = BarcodeBase.RandomVector[i];
                resultChars[randomizedIndex] = input[i];
            }
            return resultChars;
        }
        
        /// <summary>
        /// Reverses Randomize by means of the reverse vector; a null input is passed through as
        /// null.
        /// </summary>
        internal char[] Unrandomize(char[] randomInput)
        {
            if (randomInput == null)
                return null;
            
            string result = "".PadLeft(80, '0');
            char[] resultChars = result.ToCharArray();

            for (int i = 0; i < randomInput.Length; i++)
            {
                // Select the index into the result string from the random vector
                int unrandomizedIndex = BarcodeBase.RandomVectorReverse[i];
                resultChars[unrandomizedIndex] = randomInput[i];
            }
            return resultChars;
        }
    }
}
