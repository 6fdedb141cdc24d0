/*
 * Platform contract for showing a progress dialog with a message and hiding it.
 */
namespace RenvaLix.Interfaces
{
    public interface IProgressDialogHelper
    {
        void Show(string message);

        void Hide();
    }
}
