/*
 * Holds a title, an icon source and a page Type for one master menu entry.
 */
using System;
namespace RenvaLix.Entities
{
    class MasterPageItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}
