/*
 * Hashes strings to unsigned integers and combines two such hashes into one number.
 */
namespace Core.obdaVia
{
    internal static class ObdaViaNumericHashCalculator
    {
        public static uint CalculateHash(string customString)
        {
            var hash = 1u;
            foreach (var code in customString)
            {
                // Multiplication binds before XOR, so "A" gives (1*397) ^ 65 = 460; an empty
                // string returns 1.
                hash = hash * 397 ^ code;
            }
            return hash;
        }

        public static uint CompositeHash(uint leftHash, uint rightHash)
        {
            checked
            {
                // Each hash keeps only its last four decimal digits, so the result stays at most
                // 99,999,999 and never overflows; 123456789 and 42 give 67890042.
                return ((leftHash % 10000)*10000) + (rightHash % 10000);
            }
        }
    }
}
