/*
 * Runs a small particle effect for one spot in a level. An instance spawns a set number of
 * particles at random points inside a Width by Height box from its position; each Update ages,
 * moves and fades them, and each Draw renders them when the effect is near the camera. Sparkle
 * particles are respawned as they expire so the effect keeps going, while Smoke (LightSmoke
 * becomes Smoke with fewer particles) and FadingGlow particles are not; once none remain,
 * ShouldRemove turns true for the owner to drop the effect. Randomness comes from the level's
 * random generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    class Sparkles
    {
        /// <summary>
        /// MaxShowTime keeps the starting lifetime so Update can work out the fraction of life
        /// remaining.
        /// </summary>
        public class SparkleData
        {
            public Vector2 Position;
            public Color Color;
            public float ShowTime;
            public float MaxShowTime;
            public float Velocity;
            public float Size;
            public FaceDirection DriftDirection;

            public SparkleData(Vector2 pos, Color col, float fTime, float vel)
            {
                Position = pos;
                Color = col;
                ShowTime = fTime;
                MaxShowTime = fTime;
                Velocity = vel;
                Size = 1.0f;
                DriftDirection = FaceDirection.None;
            }
        }

        Texture2D texture;
        List<SparkleData> sparkles;
        Vector2 position;
        int Width;
        int Height;
        SparkleTypeEnum sparkleType;
        /// <summary>
        /// Set once in Update when no particles remain, and never cleared.
        /// </summary>
        bool _shouldRemove = false;
        Level level;
        public bool ShouldRemove
        {
            get { return _shouldRemove; }
        }
        public Level Level
        {
            get
            {
                return this.level;
            }
        }
        public Sparkles(Level level, Vector2 position, int Width, int Height, SparkleTypeEnum type) : this(level, position, Width, Height, type, null)
        {
        }
        /// <summary>
        /// A supplied texture skips content loading; otherwise LoadContent picks one from
        /// sparkleType before the LightSmoke remap below, which still selects the smoke sprite.
        /// </summary>
        public Sparkles(Level level, Vector2 position, int Width, int Height, SparkleTypeEnum type, Texture2D texture)
        {
            this.level = level;
            this.position = position;
            this.Width = Width;
            this.Height = Height;
            this.sparkleType = type;
            if (texture != null)
            {
                this.texture = texture;
            }
            else
                LoadContent();
            sparkles = new List<SparkleData>();
            int sparkleNum = 5;
            if (type == SparkleTypeEnum.Smoke)
                sparkleNum = 40;
            else if (type == SparkleTypeEnum.LightSmoke)
            {
                // From here on LightSmoke behaves exactly like Smoke; only the particle count
                // differs.
                sparkleNum = 5;
                sparkleType = SparkleTypeEnum.Smoke;
            }
            else if (type == SparkleTypeEnum.FadingGlow)
            {
                sparkleNum = 1;
            }
            for (int i = 0; i < sparkleNum; i++)
            {
                SparkleData sparkle = CreateSparkle();
                sparkles.Add(sparkle);
            }
        }

        private SparkleData CreateSparkle()
        {
            int posX = level.random.Next(Width);
            int posY = level.random.Next(Height);
            // Each particle gets a near-white grey from 225 to 254; FadingGlow overrides this with
            // a fixed dim, translucent grey.
            int col = 225 + level.random.Next(30);
            Color color = new Color(col, col, col, 255);
            if (sparkleType == SparkleTypeEnum.FadingGlow)
            {
                color = new Color(75, 75, 75, 75);
            }

            float fTimeBase = 25;
            float fVelBase = 34;
            if (sparkleType == SparkleTypeEnum.Smoke)
            {
                fTimeBase = 50;
                fVelBase = 50;
            }
            // Lifetime in seconds: Sparkle gives (25 + 0..24) / 50, 0.5 to 0.98; Smoke gives (50 +
            // 0..49) / 50, 1.0 to 1.98; FadingGlow always gets 1.
            float fTime = (fTimeBase + level.random.Next((int)fTimeBase)) / 50;
            if (sparkleType == SparkleTypeEnum.FadingGlow)
                fTime = 1;
            // Rising speed: 34 to 67 units per second for sparkles, 50 to 99 for smoke.
            float fVel = fVelBase + level.random.Next((int)fVelBase);
            SparkleData sparkle = new SparkleData(position + new Vector2(posX, posY), color, fTime, fVel);
            // Drift is chosen by horizontal third of the box; with Width 90, x below 30 drifts
            // left, above 60 drifts right, and the middle stays put.
            if (posX < Width / 3)
                sparkle.DriftDirection = FaceDirection.Left;
            else if (posX > Width - Width / 3)
                sparkle.DriftDirection = FaceDirection.Right;
            else
                sparkle.DriftDirection = FaceDirection.None;
            return sparkle;
        }

        public void LoadContent()
        {
            if (sparkleType == SparkleTypeEnum.Sparkle)
                texture = Level.Content.Load<Texture2D>("Sprites/Sparkle");
            else
                texture = Level.Content.Load<Texture2D>("Sprites/Smoke");
        }
        public void Update(GameTime gameTime)
        {
            // Calculate the duration.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Create a list of the expired sparkles.
            List< SparkleData > removeSparkles = new List<SparkleData>();
            for (int i = 0; i < sparkles.Count; i++)
            {
                // Testing above zero before subtracting means a particle is listed for removal
                // only on the frame it expires, never twice.
                if (sparkles[i].ShowTime > 0.0f)
                {
                    sparkles[i].ShowTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    sparkles[i].ShowTime = Math.Max(0.0f, sparkles[i].ShowTime);
                    if (sparkles[i].ShowTime <= 0.0f)
                        removeSparkles.Add(sparkles[i]);
                }
                if (sparkleType != SparkleTypeEnum.FadingGlow)
                {
                    // Negative Y moves the particle up the screen at its own speed.
                    Vector2 vec2 = new Vector2(0, -1 * sparkles[i].Velocity * elapsed);
                    sparkles[i].Position += vec2;

                    if (sparkleType != SparkleTypeEnum.Sparkle)
                    {  // Smoke
                        // Smoke drifts sideways at a fifth of its rising speed, applied only when
                        // the random draw is 50 to 99, so on about half the frames.
                        Vector2 vec2Drift = new Vector2(sparkles[i].Velocity * elapsed / 5, 0);
                        if (sparkles[i].DriftDirection == FaceDirection.Left)
                            vec2Drift.X = vec2Drift.X * -1;
                        else if (sparkles[i].DriftDirection == FaceDirection.None)
                            vec2Drift.X = 0;
                        if (this.level.random.Next(100) > 49)
                            sparkles[i].Position += vec2Drift;
                    }
                }
                Color col = sparkles[i].Color;
                // Size takes the doubled remaining fraction unclamped (1.5 times for FadingGlow),
                // so smoke shrinks from twice size to nothing, while the colour scale is clamped
                // at 1 and leaves the colour unchanged until half the life has passed. With 0.3 of
                // 1.2 seconds left, the fade is 0.5, giving size 0.5 and half brightness.
                float fFade = sparkles[i].ShowTime / sparkles[i].MaxShowTime;
                if (sparkleType != SparkleTypeEnum.FadingGlow)
                    fFade *= 2;
                else
                    fFade *= 1.5f;
                sparkles[i].Size = fFade;
                if (fFade > 1.0f) fFade = 1.0f;
                col.R = (byte)(col.R * fFade);
                col.G = (byte)(col.G * fFade);
                col.B = (byte)(col.B * fFade);
                col.A = (byte)(col.A * fFade);
                sparkles[i].Color = col;
            }
            // Remove the expired sparkles, replacing them for the sparkle type.
            foreach (SparkleData sparkle in removeSparkles)
            {
                sparkles.Remove(sparkle);
                // Only the Sparkle type respawns, which keeps its count constant; other types
                // empty out.
                if (sparkleType == SparkleTypeEnum.Sparkle)
                {
                    SparkleData newSparkle = CreateSparkle();
                    sparkles.Add(newSparkle);
                }
            }
            if (sparkles.Count == 0)
                _shouldRemove = true;

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The visible window is the camera position less the effect size (not below zero) up
            // to the camera position plus the viewport less the texture size. The whole effect is
            // skipped when its origin lies outside it.
            float xLimit = level.cameraPositionXAxis - this.Width;
            float yLimit = level.cameraPositionYAxis - this.Height;
            if (xLimit < 0.0f)
                xLimit = 0.0f;
            if (yLimit < 0.0f)
                yLimit = 0.0f;
            float xLimitMax = level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width - texture.Width;
            float yLimitMax = level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height - texture.Height;
            Vector2 drawTest = position;
            if (drawTest.X >= xLimit && drawTest.X <= xLimitMax && drawTest.Y >= yLimit && drawTest.Y <= yLimitMax)
            {
                for (int i = 0; i < sparkles.Count; i++)
                {
                    if (sparkleType == SparkleTypeEnum.Smoke)
                    {
                        Vector2 vec = sparkles[i].Position;
                        // Smoke is centred on its particle by offsetting half the scaled texture
                        // and is culled per particle; other types are drawn at full size with the
                        // particle position as the top-left corner.
                        vec -= new Vector2(texture.Width*sparkles[i].Size / 2, texture.Height * sparkles[i].Size / 2);
                        if (vec.X  >= xLimit && vec.X <= xLimitMax && vec.Y  >= yLimit && vec.Y <= yLimitMax)
                        {
                            spriteBatch.Draw(texture, vec,
                                null, sparkles[i].Color, 0.0f, new Vector2(0, 0), sparkles[i].Size, SpriteEffects.None, 0);
                        }
                    }
                    else
                    {
                        spriteBatch.Draw(texture, sparkles[i].Position,
                            sparkles[i].Color);
                    }
                }
            }

        }
    }
}
