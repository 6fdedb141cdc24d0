/*
 * Resolved through DependencyService to show short messages, such as server error text.
 */
namespace RenvaLix.Interfaces
{
    public interface IToastHelper
    {
        void Show(string message);
    }
}
