/*
 * Platform contract for installing a server certificate validation callback.
 */
namespace RenvaLix.Interfaces
{
    public interface INativeConnectionHelper
    {
        void SetServerValidationCallback();
    }
}
