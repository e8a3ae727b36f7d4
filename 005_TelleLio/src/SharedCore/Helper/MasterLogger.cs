using SharedCore.DataServices;
using SharedCore.Domain;
using System;

namespace SharedCore.Helper
{
    /// <summary>
    /// Writes failures to the console and keeps them in the local LogItem table.
    /// </summary>
    public static class MasterLogger
    {
        public static void LogMsg(string pMessage, Exception pException)
        {
            Write(pMessage, pException?.ToString());
        }

        public static void LogMsg(Exception pException)
        {
            Write(pException.Message, pException.ToString());
        }

        /// <summary>
        /// For callers that are not async (the store itself, before it is ready): console only.
        /// </summary>
        public static void SyncLogMsg(string pTag, string pMessage)
        {
            Console.WriteLine(pTag + ": " + pMessage);
        }

        private static void Write(string pMessage, string pDetails)
        {
            Console.WriteLine(pMessage + (pDetails != null ? Environment.NewLine + pDetails : ""));
            try
            {
                var db = DatabaseConnection.Instance;
                db.Insert(new LogItem() { DateLogged = DateTime.UtcNow, Message = pMessage, StackMessage = pDetails });
            }
            catch (Exception)
            {
            }
        }
    }
}
