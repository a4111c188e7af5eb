/*
 * Holds the request for one message box: title, text, button labels, icon and player, plus flags
 * and the pending async result.
 */
using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace I_Want_It {
    class error {
        public List<string> Buttons;
        public MessageBoxIcon Alert;
        public bool No_Load = false;
        public PlayerIndex Player;
        public IAsyncResult Result;
        public bool Requested = false;
        public bool Show = false;
        public string Text;
        public string Title;
    }
}
