namespace CalbeVo.Net
{
    /// <summary>
    /// Finds the online service (the SMS server and its admin interface) that the clients of this
    /// machine talk to.
    /// </summary>
    public static class RemoteServiceFinder
    {
        /// <summary>
        /// Address of the online service read from the servers register (local data first, then
        /// shared data); null when it is not registered.
        /// </summary>
        public static ServiceDescription FindFromCyvelixData(this ServiceFinder finder)
        {
            return finder.FindFromCyvelixData(ECyvelixServerRegister.OnlineService);
        }
    }
}
