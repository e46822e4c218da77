namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// SMS settings of a practice, read from its Cabinet{n}.ini by the DAL's SmsRepository. No
    /// setting is read by name anywhere, so it carries none yet.
    /// </summary>
    public class SmsV3
    {
    }
}
