// Stand-in for WebAccount.WebAccount (the game's web service): the server's clock.
using System;

namespace WebAccount
{
    public static class WebAccount
    {
        public static DateTime ServerUtcNow()
        {
            return DateTime.UtcNow + AccountServer.ahead;
        }

        // Host-facing: time passes on the server, so that its league rounds end.
        public static void PassDays(int days)
        {
            AccountServer.PassTime(TimeSpan.FromDays(days));
        }
    }
}
