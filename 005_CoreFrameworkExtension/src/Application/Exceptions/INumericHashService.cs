namespace Core.Framework.Extension.Application.Exceptions
{
    /// <summary>
    /// A hash code calculator whose codes are numbers.
    /// </summary>
    public interface INumericHashService : IHashCodeCalculator
    {
    }
}
