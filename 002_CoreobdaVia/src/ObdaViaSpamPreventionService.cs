using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia
{
    public class ObdaViaSpamPreventionService : IObdaViaSpamPreventionService
    {
        private readonly ObdaViaInstanceCounter<uint> _titleCounter = new ObdaViaInstanceCounter<uint>();

        /// <summary>
        /// True only the first time a title is registered, so a repeated report is not sent again.
        /// </summary>
        public bool Register(string title)
        {
            return _titleCounter.Increment(ObdaViaNumericHashCalculator.CalculateHash(title)) == 1;
        }
    }
}
