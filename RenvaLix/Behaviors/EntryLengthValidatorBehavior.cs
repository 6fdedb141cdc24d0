/*
 * A Xamarin.Forms behavior that caps an Entry's text at MaxLength. It subscribes to TextChanged
 * when attached and unsubscribes when detached, so a detached Entry is no longer trimmed.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace RenvaLix.Behaviors
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);

            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.TextChanged -= OnEntryTextChanged;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;
            if (entry.Text.Length > MaxLength)
            {
                string entryText = entry.Text;
                // Only one character is cut per event. Setting entry.Text raises TextChanged
                // again, so with MaxLength 5, pasting 8 characters trims three times, down to 5.
                entryText = entryText.Remove(entryText.Length - 1);
                entry.Text = entryText;
            }
        }
    }
}
