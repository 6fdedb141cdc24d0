/*
 * Reports success as a flag plus an error message string.
 */
namespace RenvaLix.Entities
{
    public class Result
    {
        public bool IsSuccessful { get; set; }
        public string ErrorMessage { get; set; }
    }
}
