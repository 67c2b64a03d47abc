/*
 * Keeps a list of short-lived explosion particles for a level. AddExplosion appends particles
 * stamped with the current game time, UpdateParticles recomputes each one's position, colour and
 * scale from its age and drops it once older than MaxAge, and DrawParticles draws what remains.
 * Ages are measured in milliseconds of total game time, so MaxAge is in milliseconds too.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


namespace Platformer
{
    class ParticleSystem
    {
        Random randomizer = new Random();

        private Level level;

        // List of particles
        List<ParticleData> particleList;

        // Different Particle Textures
        Texture2D explosionTexture;        


        public Level Level
        {
            get { return level; }
        }        

        public ParticleSystem(Level level)
        {
            this.level = level;

            LoadContent();

            this.particleList = new List<ParticleData>();
        }

        private void LoadContent()
        {
        }

        #region Adding Particle Effects

        /// <summary>
        /// Adds numberOfParticles particles at one point; a count of zero or less adds none.
        /// </summary>
        public void AddExplosion(Vector2 explosionPos, int numberOfParticles, float size, float maxAge, GameTime gameTime)
        {
            for (int i = 0; i < numberOfParticles; i++)
            {
                AddExplosionParticle(explosionPos, size, maxAge, gameTime);
            }
        }

        private void AddExplosionParticle(Vector2 explosionPos, float explosionSize, float maxAge, GameTime gameTime)
        {
            ParticleData explosionParticle = new ParticleData();

            // Set the position origin point
            explosionParticle.OrginalPosition = explosionPos;
            explosionParticle.Position = explosionParticle.OrginalPosition;

            // Set the timing based on game time                
            explosionParticle.BirthTime = (float)gameTime.TotalGameTime.TotalMilliseconds;            
            explosionParticle.MaxAge = maxAge;
            explosionParticle.Scaling = 0.75f;

            // Set the color based on the transperency 
            explosionParticle.ModColor = Color.LightGray;
            explosionParticle.OriginalColor = explosionParticle.ModColor;

            // Calculate the velocity of the particle
            float speed = (float)randomizer.NextDouble() * explosionSize;
            // Speed is random in [0, explosionSize); rotating the +X vector by minus a
            // whole-degree angle from 0 to 179 gives a vector with zero or negative Y, pointing up
            // the screen.
            Vector2 velocity = new Vector2(speed, 0);
            float rotationVelocity = MathHelper.ToRadians(randomizer.Next(180));
            velocity = Vector2.Transform(velocity, Matrix.CreateRotationZ(-rotationVelocity));
            explosionParticle.Direction = velocity * 2.0f;

            explosionParticle.Accelaration = -explosionParticle.Direction;

            explosionParticle.ParticleSize = explosionSize;

            // Set the particle textue
            explosionParticle.texture = explosionTexture;

            particleList.Add(explosionParticle);
        }
        #endregion

        public void UpdateParticles(GameTime gameTime)
        {
            float now = (float)gameTime.TotalGameTime.TotalMilliseconds;

            // Walking backwards lets RemoveAt drop expired particles without skipping the next
            // one.
            for (int i = particleList.Count - 1; i >= 0; i--)
            {
                ParticleData particle = particleList[i];

                float timeAlive = now - particle.BirthTime;

                // A particle lives while now − BirthTime is at most MaxAge.
                if (timeAlive > particle.MaxAge)
                {
                    particleList.RemoveAt(i);
                }
                else
                {
                    // relativeAge runs from 0 to 1 over a life; the final position is a rise of 32
                    // × relativeAge² pixels straight up from the start, 8 pixels at half life.
                    float relativeAge = timeAlive / particle.MaxAge;

                    particle.Position = 0.5f * particle.Accelaration * relativeAge * relativeAge + particle.Direction * relativeAge + particle.OrginalPosition;

                    // new code to make the particles rise with time so they look like they are moving away into the sky
                    particle.Position = 0.5f * new Vector2(0f, -64f) * relativeAge * relativeAge + particle.OrginalPosition;
                

                    // Decay color
                    float invertedAge = 1.0f - relativeAge / 2;

                    Color color = particle.OriginalColor;

                    // invertedAge falls from 1 to 0.5, so at half life LightGray's 211 channels
                    // become 158 and alpha 255 becomes 191.
                    color.R = (byte)(color.R * (invertedAge));
                    color.G = (byte)(color.G * (invertedAge));
                    color.B = (byte)(color.B * (invertedAge));
                    color.A = (byte)(color.A * (invertedAge));

                    particle.ModColor = color;

                    // Distance from the original position and multiply it by the size of the particle
                    // to replicate an inital size of the particle

                    Vector2 distanceFromOrginialPosition = particle.Position - particle.OrginalPosition;
                    float distance = distanceFromOrginialPosition.Length();
                    // Scale grows with distance from the start: with ParticleSize 10 at half life,
                    // 8 / 10 × 0.75 gives 0.6, and at birth it is 0.
                    particle.Scaling = (distance / particle.ParticleSize) * 0.75f;

                    // Replace the particle list object with the new data
                    particleList[i] = particle;
                }

            }
        }

        public void DrawParticles(SpriteBatch batch)
        {
            for (int i = 0; i < particleList.Count; ++i)
            {
                ParticleData particle = particleList[i];

                Vector2 textureOrigin = new Vector2(particle.texture.Width / 2, particle.texture.Height / 2);
                
                // Each particle is rotated by its list index in radians, centred on the middle of
                // its texture and drawn at layer depth 1.
                batch.Draw(explosionTexture, particle.Position, null, particle.ModColor, i, textureOrigin, particle.Scaling, SpriteEffects.None, 1.0f);
            }
        }
    }
}
