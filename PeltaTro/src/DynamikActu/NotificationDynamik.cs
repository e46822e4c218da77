/*
 * Notification payload carrying a type, test and urgency flags, a duration, and the DynamikActu
 * item with its id.
 */
namespace PeltaTro.DynamikActu
{
    public class NotificationDynamik
    {
        public NotificationType Type { get; set; }
        public bool IsTest { get; set; }
        public int Duration { get; set; }
        public bool IsUrgence { get; set; }
        public int IdDynamik { get; set; }
        public DynamikActu DynamikActu { get; set; }
        
    }
    
}
