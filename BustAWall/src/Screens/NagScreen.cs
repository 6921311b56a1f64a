/*
 * Message box advertising the full game. UnlockGame, which callers wire up as its Accepted
 * handler, opens the marketplace or explains why it cannot.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;
using HighScoreManagement;

namespace BustAWall.Screens
{
    public class NagScreen : MessageBoxScreen
    {
        public void UnlockGame(object sender, PlayerIndexEventArgs e)
        {
            SignedInGamer sg = Gamer.SignedInGamers[e.PlayerIndex];
            // The marketplace opens only when the guide is closed and the gamer is signed in to
            // Live with purchase privileges.
            if (!Guide.IsVisible && sg != null && sg.IsSignedInToLive && sg.Privileges.AllowPurchaseContent)
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            else
            {
                string message = "You must be signed into XBOX Live\nwith purchase privileges\nto unlock this game.";
                var message_screen = new MessageBoxScreen(
                    HighscoreComponent.NameFromPlayer(e.PlayerIndex) + " is Not Allowed",
                    message, MessageBoxButton.AcceptOnly, TimeSpan.Zero);
                message_screen.IsPopup = false;
                // Cancelling the explanation box also passes the cancel on to this nag screen,
                // using the original player's event arguments.
                message_screen.Cancelled += delegate(object s1, PlayerIndexEventArgs e1)
                {
                    OnCancelled(e);
                };
                this.ScreenManager.AddScreen(message_screen, e.PlayerIndex);
            }
        }

        public NagScreen(MessageBoxButton buttons, TimeSpan showFor)
            : base("Bust A Wall Information", string.Empty, buttons, showFor)
        {
            this.Message =
                  "Unlock the FULL GAME for:\n\n" +
                  " - 35 Unique levels of action\n" +
                  " - Your personal score records\n" +
                  " - World score records\n" +
                  " - No time restrictions";
            this.IsPopup = false;
        }

        /// <summary>
        /// The default form shows OK and Cancel buttons with a zero showFor time.
        /// </summary>
        public NagScreen()
            : this(MessageBoxButton.OkayAndCancel, TimeSpan.Zero)
        {
        }
    }
}
