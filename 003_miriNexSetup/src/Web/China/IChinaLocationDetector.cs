/*
 * Asynchronous location check; its nullable bool allows an undetermined answer.
 */
using System.Threading.Tasks;

namespace miriNex.Setup.Web.China
{
    public interface IChinaLocationDetector
    {
        Task<bool?> IsInChinaAsync();
    }
}
