/*
 * Two public static fields form mutable state shared by all code in the process.
 */
namespace RenvaLix.Entities
{
    public class GlobalVariable
    {
        public static string TAG_FROM_PAGE = "";
        public static bool TAG_LOADING = true;
    }
}
