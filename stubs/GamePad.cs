// Stand-in for the phone's Back key (Microsoft.Xna.Framework.Input.GamePad): Back is pressed while Escape is held.
namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Back);
            return GamePadState.Default;
        }
    }
}
