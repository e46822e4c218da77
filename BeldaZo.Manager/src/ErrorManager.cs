namespace BeldaZo.Manager
{
    /// <summary>
    /// Text of an error code answered by the SESAM-Vitale libraries (SSV, SRT), as the managers
    /// log it and put it in their exceptions.
    /// </summary>
    public static class ErrorManager
    {
        public static string GetErrorMessage(int code)
        {
            return $"Erreur SESAM-Vitale 0x{code:X4}";
        }
    }
}
