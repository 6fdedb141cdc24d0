/*
 * A menu entry built from a title and an image. Its badge shows only when NotificationBadgeValue
 * is above zero, so zero or a negative value hides it.
 */
namespace RenvaLix.Entities
{
    public class ItemMenu
    {
        public ItemMenu(string Title, string Image)
        {
            this.Title = Title;
            this.Image = Image;
        }

        public string Title { get; set; }
        public string Image { get; set; }
        public int NotificationBadgeValue { get; set; }
        public bool IsNotificationBadgeVisible { get { return (NotificationBadgeValue > 0); } }
    }
}
