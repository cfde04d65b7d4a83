// Stand-in for the phone's touch screen (Microsoft.Xna.Framework.Input.Touch.TouchPanel): the left mouse
// button is one finger.
namespace Microsoft.Xna.Framework.Input.Touch
{
    public static class TouchPanel
    {
        static bool wasDown;

        public static TouchCollection GetState()
        {
            MouseState mouse = Mouse.GetState();
            bool down = mouse.LeftButton == ButtonState.Pressed;
            bool touched = down || wasDown;
            TouchLocationState state = !down ? TouchLocationState.Released
                : wasDown ? TouchLocationState.Moved : TouchLocationState.Pressed;
            wasDown = down;
            if (!touched)
                return new TouchCollection(new TouchLocation[0]);
            // The touch id is always 1 here, while the real panel gives each new touch its own id.
            return new TouchCollection(new[] { new TouchLocation(1, state, new Vector2(mouse.X, mouse.Y)) });
        }
    }
}
