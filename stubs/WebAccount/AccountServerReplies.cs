// Stand-in for WebAccount.AccountServerReplies (the game's web service): the hidden object that delivers the server's answers.
using UnityEngine;

namespace WebAccount
{
    internal sealed class AccountServerReplies : MonoBehaviour
    {
        void Update()
        {
            AccountServer.Deliver();
        }
    }
}
