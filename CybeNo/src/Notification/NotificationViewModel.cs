namespace CybeNo
{
    /// <summary>
    /// What a notification shows: its title, its text and the kind of notification that sets its
    /// header (NotificationStyle.xaml binds to these).
    /// </summary>
    public class NotificationViewModel
    {
        public NotificationViewModel(string text, string title, TypeNotification typeNotif)
        {
            Text = text;
            Title = title;
            TypeNotif = typeNotif;
        }

        public string Text { get; }

        public string Title { get; }

        public TypeNotification TypeNotif { get; }
    }
}
