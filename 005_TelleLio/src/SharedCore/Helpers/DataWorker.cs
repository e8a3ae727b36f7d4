using System.Collections.Generic;
using TelleLio.Models.Models;

namespace SharedCore.Helpers
{
    /// <summary>
    /// Keeps downloaded lists in the signed-in user's cache files.
    /// </summary>
    public class DataWorker
    {
        public void SaveFilterOptions(List<BIFilterOption> pOptions)
        {
            DataHelper.SaveCachedListData(pOptions, "cached_filterOptions", AccountHandler.GetCurrentUserId());
        }
    }
}
