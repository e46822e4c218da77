/*
 * Empty class with only a parameterless constructor; it holds no data.
 */
namespace PeltaTro.Sms
{
    public class MessageAuthor
    {
        public MessageAuthor()
        {
        }
    }
}
