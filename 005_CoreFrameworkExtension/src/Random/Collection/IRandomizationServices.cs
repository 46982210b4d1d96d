namespace Core.Framework.Extension.Random.Collection {
    public interface ICollectionRandomizationService {
        /// <summary>
        /// A new array holding the same items in random order.
        /// </summary>
        T[] ShuffleArray<T>(T[] sourceArray);
    }

    public interface IIndexRandomizationService {
        /// <summary>
        /// A random permutation of 0 .. collectionLength - 1.
        /// </summary>
        int[] FillRandomIndexes(int collectionLength);
    }
}
