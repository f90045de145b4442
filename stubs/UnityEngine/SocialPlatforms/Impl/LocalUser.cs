// Stand-in for UnityEngine.SocialPlatforms.Impl.LocalUser (Unity engine): a local player whose sign-in always succeeds.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        bool signedIn;

        public bool authenticated { get { return signedIn; } }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            if (callback != null) callback(true);
        }
    }
}
