/*
 * Shuffles an array into a new array. It asks the index randomization service for a permutation of
 * positions, then writes each source element to its assigned target position, leaving the source
 * array unmodified.
 */
using System.Collections.Generic;
using System.Linq;

using Core.Autofac.Extension;

namespace Core.Framework.Extension.Random.Collection {
    [Export(InstanceKind.Default, typeof(ICollectionRandomizationService))]
    public class CollectionRandomizationService : ICollectionRandomizationService {
        private readonly IIndexRandomizationService _indexRandomizationService;
        public CollectionRandomizationService(IIndexRandomizationService indexRandomizationService) {
            this._indexRandomizationService = indexRandomizationService;
        }

        public T[] ShuffleArray<T>(T[] sourceArray) {
            // A single element is returned as a copy so the caller still gets a fresh array; an
            // empty array falls through and yields an empty result.
            if (sourceArray.Length == 1) {
                return sourceArray.ToArray();
            }

            var randomIndexes = this._indexRandomizationService.FillRandomIndexes(sourceArray.Length);

            return RemapValues(sourceArray, randomIndexes);
        }

        private static T[] RemapValues<T>(IList<T> sourceArray, IList<int> randomIndexes) {
            var result = new T[sourceArray.Count];

            for (var i = 0; i < randomIndexes.Count; i++) {
                // Element i moves to position randomIndexes[i], which requires the indexes to form
                // a permutation of 0..Count-1.
                result[randomIndexes[i]] = sourceArray[i];
            }

            return result;
        }
    }
}
