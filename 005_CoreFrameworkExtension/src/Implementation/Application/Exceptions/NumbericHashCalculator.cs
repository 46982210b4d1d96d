/*
 * Computes a 32-bit string hash and merges two hashes into one number.
 */
namespace Core.Framework.Extension.Implementation.Application.Exceptions
{
    public static class NumbericHashCalculator
    {
        public static uint CalculateHash(string customString)
        {
            unchecked {
                uint hash = 1;

                // A null string throws here; an empty one yields 1.
                foreach (var c in customString)
                {
                    // For "A" (65): 1*397 = 397, then 397 ^ 65 = 460.
                    hash = (hash*397) ^ c;
                }
                return hash;
            }
        }

        public static uint CompositeHash(uint leftHash, uint rightHash)
        {
            unchecked {
                // Keeps the last four decimal digits of each, e.g. 123456 and 789 give 3456*10000
                // + 789 = 34560789; the maximum is 99999999.
                return (leftHash%10000)*10000 + (rightHash%10000);
            }
        }
    }
}
