/*
 * Holds a sprite's position, size and texture and draws the texture stretched over that rectangle;
 * a size left at zero takes the texture's dimensions on load.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
namespace SeminarPraha_1_vzor
{
    public class Sprite
    {
        public Vector2 Position, Size;
        public Texture2D Texture;

        public Rectangle Rect
        {
            get
            {
               // Truncates to whole pixels: position (10.7, 200.2) gives left 10, top 200.
               return new Rectangle((int)Position.X, (int)Position.Y, (int)Size.X, (int)Size.Y);
 
            }
        }
        public void LoadContent(string assetName, ContentManager content)
        {
            Texture = content.Load<Texture2D>(assetName);
            if (Size == Vector2.Zero)
                Size = new Vector2(Texture.Width, Texture.Height);
        }

        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Draw(Texture, Rect, Color.White);
        }
    }
}
