// LogConstants imports this namespace; it holds no types yet.
namespace Core.Framework.Extension.Logs
{
}
