// Stand-in for Microsoft.Xna.Framework.GamerServices, the console's sign-in, marketplace and
// message-box services, which no package serves. Only the members that the game calls.
// The game is always a trial and nobody is signed in; only a test's own call changes either.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Alert,
        Warning
    }

    public enum NotificationPosition
    {
        BottomCenter
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class SignedInGamer
    {
        public bool IsSignedInToLive { get; internal set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamerCollection
    {
        // Filled only by a test's own call; the game never signs anybody in.
        internal readonly SignedInGamer[] Gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index] => Gamers[(int)index];
    }

    public static class Guide
    {
        static MessageBox Box;

        public static bool IsVisible { get; private set; }

        // Unpaid in every run; only a test's own call may set it false.
        public static bool IsTrialMode { get; internal set; } = true;

        public static NotificationPosition NotificationPosition { get; set; }

        public static void ShowMarketplace(PlayerIndex player)
        {
            // No marketplace here: the request is told and nothing is bought.
            Console.WriteLine("Marketplace asked for by player " + player);
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            if (IsVisible)
                throw new InvalidOperationException("The Guide is already visible.");

            Box = new MessageBox(player, buttons.ToList(), focusButton, state);
            Console.WriteLine("Message box: " + title + " / " + text + " / " + string.Join(" | ", Box.Buttons));
            IsVisible = true;
            Box.Callback = callback;
            return Box;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((MessageBox)result).Choice;
        }

        // Answers the open box from its player's pad: up and down move the focus, a fresh A picks
        // the focused button, a fresh B cancels. The answer is ready at once, but as on the
        // console the Guide stays visible until that button is released, so the game never sees
        // the press.
        internal static void Update()
        {
            if (Box == null)
                return;

            GamePadState pad = GamePad.GetState(Box.Player);
            if (Box.Answer != null)
            {
                if (pad.IsButtonUp(Box.Answer.Value))
                {
                    Box = null;
                    IsVisible = false;
                }
                return;
            }
            GamePadState old = Box.Old;
            Box.Old = pad;

            if (Pressed(pad, old, Buttons.DPadUp) || Pressed(pad, old, Buttons.LeftThumbstickUp))
                Box.Focus = Math.Max(0, Box.Focus - 1);
            else if (Pressed(pad, old, Buttons.DPadDown) || Pressed(pad, old, Buttons.LeftThumbstickDown))
                Box.Focus = Math.Min(Box.Buttons.Count - 1, Box.Focus + 1);
            else if (Pressed(pad, old, Buttons.A))
                Close(Box.Focus, Buttons.A);
            else if (Pressed(pad, old, Buttons.B))
                Close(null, Buttons.B);
        }

        static bool Pressed(GamePadState pad, GamePadState old, Buttons button)
        {
            return pad.IsButtonDown(button) && old.IsButtonUp(button);
        }

        static void Close(int? choice, Buttons answer)
        {
            Box.Choice = choice;
            Box.Answer = answer;
            Box.Done.Set();
            Box.Callback?.Invoke(Box);
        }

        class MessageBox : IAsyncResult
        {
            public readonly PlayerIndex Player;
            public readonly List<string> Buttons;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public AsyncCallback Callback;
            public GamePadState Old;
            public int Focus;
            public int? Choice;
            public Buttons? Answer;

            public MessageBox(PlayerIndex player, List<string> buttons, int focus, object state)
            {
                Player = player;
                Buttons = buttons;
                Focus = focus;
                AsyncState = state;
                Old = GamePad.GetState(player);
            }

            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle => Done;
            public bool CompletedSynchronously => false;
            public bool IsCompleted => Done.WaitOne(0);
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            Guide.Update();
            base.Update(gameTime);
        }
    }
}
