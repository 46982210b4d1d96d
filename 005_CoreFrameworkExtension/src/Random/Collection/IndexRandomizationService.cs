/*
 * Produces a random permutation of 0..collectionLength-1. For each position it draws a random
 * index, and if that index is taken it probes forward to the next free one, wrapping to 0. A bool
 * array records taken indexes, so each value appears exactly once.
 */
using System.Collections.Generic;

using Core.Autofac.Extension;

namespace Core.Framework.Extension.Random.Collection {
    [Export(InstanceKind.Default, typeof(IIndexRandomizationService))]
    public class IndexRandomizationService : IIndexRandomizationService {
        private readonly IRandomNumbersService _randomNumbersService;
        public IndexRandomizationService(IRandomNumbersService randomNumbersService) {
            this._randomNumbersService = randomNumbersService;
        }

        public int[] FillRandomIndexes(int collectionLength) {
            var randomIndexes = new int[collectionLength];
            // Lengths 0 and 1 return the zero-filled array directly, which is either empty or the
            // single index 0.
            if (collectionLength <= 1) {
                return randomIndexes;
            }

            var usedIndexes = new bool[collectionLength];

            for (var i = 0; i < collectionLength; i++) {
                var randomIndex = this._randomNumbersService.GetNumberInclusive(0, collectionLength - 1);

                if (usedIndexes[randomIndex]) {
                    // With length 4, used indexes {1, 2} and a draw of 1, probing checks 2 (used)
                    // and then returns 3.
                    randomIndex = GetNextFreeIndex(usedIndexes, randomIndex, collectionLength);
                }

                randomIndexes[i] = randomIndex;
                usedIndexes[randomIndex] = true;
            }

            return randomIndexes;
        }

        private static int GetNextFreeIndex(IList<bool> usedIndexes, int index, int collectionLength) {
            var result = index;
            // Stops at the first free slot or after cycling back to the start. The caller probes
            // only while a free index remains, so a free slot is always found first.
            do {
                result = result + 1;
                if (result >= collectionLength) {
                    result = 0;
                }
            } while (usedIndexes[result] && result!=index);

            return result;
        }
    }
}
