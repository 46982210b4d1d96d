/*
 * A unit of work that is finished by either Commit or Rollback.
 */
namespace miriNex.Setup.FileSystem
{
    public interface ITransaction
    {
        void Commit();

        void Rollback();
    }
}
