/*
 * Counts fetched news items that are not yet stored locally, by comparing Ids across the two
 * static lists held by ManagerActu.
 */
using CalbeVo.Diagnostic;
using System;

namespace Manager_Dynamik
{
    public class NewsManager : INewsManager
    {
        private readonly ILogManager _logger;

        public NewsManager(ILogManager logManager)
        {
            _logger = logManager;
        }


        public int GetCountNewsRead()
        {
            int count = 0;
            try
            {

                // Example: fetched Ids 1, 2, 3 with local Id 2 give 2. A null list on either side
                // throws, and the catch returns the count reached so far.
                foreach (var da in ManagerActu.ListContenu)
                {
                    if (ManagerActu.listeDynamikActuLocal.Find(i => i.Id == da.Id) == null)
                    {
                        count++;
                    }
                }
                return count;
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de déterminer le nombre de news", ex);
                return count;
            }
        }

    }
}
