/*
 * Platform contract for writing a single line of log text.
 */
namespace RenvaLix.Interfaces
{
    public interface ILogHelper
    {
        void WriteLine(string message);
    }
}
