// Stand-in for the host's skin manager service (the real host is not available).
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// Advice initialises the user with this manager; setting Skin calls every advised user.
    /// </summary>
    public class SkinManager : ISkinManager
    {
        private readonly List<ISkinUser> _users = new List<ISkinUser>();
        private string _skin = "";

        public string Skin
        {
            get { return _skin; }
            set
            {
                _skin = value;
                foreach (var user in _users.ToArray())
                {
                    user.OnSkinChanged(this, EventArgs.Empty);
                }
            }
        }

        public void Advice(ISkinUser skinUser)
        {
            _users.Add(skinUser);
            skinUser.InitializeSkin(this);
        }
    }
}
