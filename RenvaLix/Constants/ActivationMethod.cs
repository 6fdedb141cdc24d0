/*
 * Three activation choices; with no explicit values they are 0, 1 and 2.
 */
namespace RenvaLix.Constants
{
    public enum ActivationMethod
    {
        Email,
        SMS,
        CustomEmail
    }
}
