/*
 * Derives random values from the injected service's inclusive integer draws: a boolean from a draw
 * in 0..1, and a list member from a draw over the list's indexes.
 */
using System.Collections.Generic;

using Core.Autofac.Extension;

namespace Core.Framework.Extension.Random {
    [Export(InstanceKind.Default, typeof(IRandomValuesService))]
    public class RandomValuesService : IRandomValuesService {
        private readonly IRandomNumbersService _randomNumbersService;
        public RandomValuesService(IRandomNumbersService randomNumbersService) {
            this._randomNumbersService = randomNumbersService;
        }

        public bool GetRandomBoolean() {
            return this._randomNumbersService.GetNumberInclusive(0, 1) == 1;
        }

        public T GetRandomMember<T>(IList<T> items) {
            // The list must be non-empty; for a Count of 3 the draw is from 0..2, so every member
            // is reachable.
            return items[this._randomNumbersService.GetNumberInclusive(0, items.Count - 1)];
        }
    }
}
