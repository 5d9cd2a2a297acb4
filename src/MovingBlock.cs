/*
 * A block entity moves at a set velocity and bounces off collision tiles of value 9 or 1. On a
 * bounce it pauses, then reverses along the axis of the hit, and it draws two eyes that follow the
 * player or its own motion. SetParameters records the start position and velocity that Reset
 * restores. A tile-collision handler zeroes Velocity and stores the reversed velocity, and
 * customUpdate counts the pause down. It runs base movement only while no pause is active and
 * restores the stored velocity once the timer expires.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace GrappleBoy
{
    public class MovingBlock : Entity
    {
        protected Texture2D blockSprite;

        public bool TouchingPlayer;
        protected bool LookAtPlayer;
        protected Vector2 eyePos = Vector2.One;

        // Pause
        private float pauseTimer;
        /// <summary>
        /// Pause length in milliseconds, since customUpdate subtracts ElapsedGameTime.Milliseconds
        /// from the timer.
        /// </summary>
        protected int pauseTime = 50;

        // Start pos
        private Vector2 preservedVelocity = Vector2.Zero;
        private Vector2 startPos = Vector2.Zero;
        private Vector2 startVel = Vector2.Zero;

        public MovingBlock(Game1 game) : base(game)
        {
            width = 126;
            height = 126;
            Weight = 0;
            collidesWithEntities = false;
            collidesWithTiles = true;

            blockSprite = game.Content.Load<Texture2D>("Sprites/blockSprites");
        }

        public override void Reset()
        {
            // Set back at initial pos
            Center = startPos;
            Velocity = startVel;

            TouchingPlayer = false;
            eyePos = Vector2.One;

            // Reset the pause
            pauseTimer = 0;
            preservedVelocity = Vector2.Zero;

            base.Reset();
        }

        /// <summary>
        /// Must be called to place the block, because startPos and startVel stay zero otherwise and
        /// Reset would move it to the origin.
        /// </summary>
        public void SetParameters(Vector2 position, Vector2 velocity, int width, int height, int pauseTime)
        {
            Center = position;
            Velocity = velocity;
            this.width = width;
            this.height = height;
            this.pauseTime = pauseTime;

            TouchingPlayer = false;

            // Start pos
            startPos = position;
            startVel = velocity;
        }

        public override void customUpdate(GameTime gameTime)
        {
            Vector2 eyeVec = Vector2.Zero;

            // Make the eyes look at the player
            if (Velocity == Vector2.Zero || LookAtPlayer)
            {
                eyeVec = Game1.Player.Center - Center;
            }
            else
            {
                // Follow velocity vector
                eyeVec = Velocity;
            }

            eyeVec.Normalize();
            // The direction becomes a pupil offset of at most 5 pixels.
            eyeVec *= 5;
            
            // Easing 10% per frame, e.g. eyePos (1,1) moving toward (5,0) becomes (1.4,0.9).
            eyePos = Vector2.Lerp(eyePos, eyeVec, 0.1f);

            if (pauseTimer > 0)
            {
                // With pauseTime 50 and 16 ms frames the timer runs 34, 18, 2, -14, so movement
                // resumes on the fourth frame.
                pauseTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (pauseTimer <= 0)
                {
                    // Resume movement
                    pauseTimer = 0;
                    Velocity = preservedVelocity;
                    preservedVelocity = Vector2.Zero;
                }
            }
            else base.customUpdate(gameTime);
        }

        #region Collision

        protected override void onTileCollision_Ceiling(int currentJ)
        {
            int tile = game.CurrentLevel.Grid_Collision[minI, currentJ];

            // Only tile values 9 and 1 bounce the block; other tiles are ignored here and the base
            // handler is not called.
            if (tile != 9 && tile != 1)
                return;


            // Pushes the top edge one pixel past the next tile boundary, e.g. with tile size 32
            // and MinY 70: 32 - 6 + 1 = 27, giving 97.
            Move(new Vector2(0, Game1.TileSize - MinY % Game1.TileSize + 1));

            // Pauses and reverses the block's direction
            pauseTimer = pauseTime;
            preservedVelocity = Velocity * -1;
            // Flipping X back leaves only the vertical component reversed.
            preservedVelocity.X *= -1;

            Velocity = Vector2.Zero;
        }
        
        protected override void onTileCollision_Floor(int currentJ)
        {
            int tile = game.CurrentLevel.Grid_Collision[maxI, currentJ];

            if (tile != 9 && tile != 1)
                return;

            // Lifts the bottom edge one pixel above the tile boundary, e.g. MaxY 70 with tile size
            // 32 moves up 7 to 63.
            Move(new Vector2(0, -(MaxY % Game1.TileSize + 1)));

            // Pauses and reverses the block's direction
            pauseTimer = pauseTime;
            preservedVelocity = Velocity * -1;
            preservedVelocity.X *= -1;

            Velocity = Vector2.Zero;
        }

        protected override void onTileCollision_LeftSide(int currentI)
        {
            int tile = game.CurrentLevel.Grid_Collision[currentI, minJ];

            if (tile != 9 && tile != 1)
                return;

            // Pauses and reverses the block's direction
            pauseTimer = pauseTime;
            preservedVelocity = Velocity * -1;
            // Only the horizontal component ends up reversed.
            preservedVelocity.Y *= -1;

            base.onTileCollision_LeftSide(currentI);
            // Cleared after the base call so the block stays still for the whole pause, whatever
            // the base handler set.
            Velocity = Vector2.Zero;
        }
        protected override void onTileCollision_RightSide(int currentI)
        {
            int tile = game.CurrentLevel.Grid_Collision[currentI, maxJ];

            if (tile != 9 && tile != 1)
                return;

            // Pauses and reverses the block's direction
            pauseTimer = pauseTime;
            preservedVelocity = Velocity * -1;
            preservedVelocity.Y *= -1;

            base.onTileCollision_RightSide(currentI);
            Velocity = Vector2.Zero;
        }

        #endregion

        public override void customDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(blockSprite, Bounds, Color.White);

            // two eyes, their pupils moved by eyePos
            for (int side = -1; side <= 1; side += 2)
            {
                // Eyes sit width/5 either side of center and height/8 above it, e.g. ±25.2 and
                // -15.75 for a 126 block.
                Vector2 eye = Center + new Vector2(side * width / 5f, -height / 8f);
                spriteBatch.Draw(game.Empty, new Rectangle((int)eye.X - 6, (int)eye.Y - 6, 12, 12), Color.White);
                // The 6x6 pupil is centered on the eye, shifted by eyePos, so it stays inside the
                // 12x12 white square.
                spriteBatch.Draw(game.Empty, new Rectangle((int)(eye.X + eyePos.X) - 3, (int)(eye.Y + eyePos.Y) - 3, 6, 6), Color.Black);
            }
        }
    }
}
