/*
 * Draws an asteroid tinted from white toward red as its hit count nears its hit limit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SeminarPraha_1_vzor
{
    public class AsteroidSprite : Sprite
    {
        public int Hit = 0;
        public int TotalHit = 3;
        public float Speed = 0.05f;

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            float ratio = Hit / (float)TotalHit;
            // Zero hits give b 255, plain white; Hit equal to TotalHit gives b 0, pure red.
            int b = 255 - (int)(ratio * 255);
            spriteBatch.Draw(Texture, Rect, new Color(255, b, b));
        }
    }
}
