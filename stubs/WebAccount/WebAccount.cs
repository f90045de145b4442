// Stand-in for WebAccount.WebAccount (the game's web service): the server's clock.
using System;

namespace WebAccount
{
    public static class WebAccount
    {
        public static DateTime ServerUtcNow()
        {
            return DateTime.UtcNow;
        }
    }
}
