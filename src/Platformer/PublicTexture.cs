/*
 * Loads a fixed set of projectile, explosion, glow and smoke textures through an XNA
 * ContentManager and exposes each one as a read-only property, so game code can share one loaded
 * instance per sprite instead of loading assets itself. All loading happens in the constructor in
 * a single pass, and nothing reloads later. A caller creates one instance once content can be
 * loaded and hands it to whatever draws projectiles. Because ContentManager caches assets by name,
 * properties that name the same asset hold the same Texture2D, and unloading or disposing that
 * ContentManager affects every property here.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace Platformer
{
    /// <summary>
    /// Holds no state beyond the texture properties, and the constructor assigns each of them once.
    /// </summary>
    public class PublicTexture
    {


        /// <summary>
        /// Setters are private, so outside code can read a texture but never replace it.
        /// </summary>
        public Texture2D OrangeExplode { get; private set; }
        public Texture2D GreenExplode { get; private set; }
        public Texture2D GreenLaser { get; private set; }
        public Texture2D GreenLaserBright { get; private set; }
        public Texture2D BlueLaser { get; private set; }
        public Texture2D BlueLaserBright { get; private set; }
        public Texture2D LightBlueExplode { get; private set; }
        public Texture2D RedLaser { get; private set; }
        public Texture2D RedLaserBright { get; private set; }
        public Texture2D RedExplode { get; private set; }
        public Texture2D RedBrightExplode { get; private set; }
        public Texture2D AcidSpit { get; private set; }
        public Texture2D AcidSpitExplode { get; private set; }
        /// <summary>
        /// The Weak and Strong red laser properties load the same asset names as RedLaser,
        /// RedExplode, RedLaserBright and RedBrightExplode. Through the ContentManager cache, each
        /// pair therefore refers to one Texture2D object, and changing that asset changes both.
        /// </summary>
        public Texture2D RedLaserWeak { get; private set; }
        public Texture2D RedLaserWeakExplode { get; private set; }
        public Texture2D RedLaserStrong { get; private set; }
        public Texture2D RedLaserStrongExplode { get; private set; }
        public Texture2D ZapperWeak { get; private set; }
        public Texture2D ZapperStrong { get; private set; }
        public Texture2D ZapperWeakExplode { get; private set; }
        public Texture2D ZapperStrongExplode { get; private set; }
        public Texture2D ZapperGlowWeak { get; private set; }
        public Texture2D ZapperGlowStrong { get; private set; }
        public Texture2D PurpleLaser { get; private set; }
        public Texture2D PurpleLaserBright { get; private set; }
        public Texture2D PurpleExplode { get; private set; }
        public Texture2D PurpleBrightExplode { get; private set; }
        public Texture2D FlameSpitWeak { get; private set; }
        public Texture2D FlameSpitStrong { get; private set; }
        public Texture2D FlameBlueSpit { get; private set; }
        public Texture2D FlameSpitExplode { get; private set; }
        public Texture2D BossFlameSpit { get; private set; }

        /// <summary>
        /// These textures come from the assets named CannonPlasmaWeak and CannonPlasmaStrong. They
        /// are not the PlasmaHot and PlasmaWeak assets behind the CannonPlasma properties, so the
        /// two families are separate images.
        /// </summary>
        public Texture2D CannonAcidWeak { get; private set; }
        public Texture2D CannonAcidWeakExplode { get; private set; }
        public Texture2D CannonAcidStrong { get; private set; }
        public Texture2D CannonAcidStrongExplode { get; private set; }

        /// <summary>
        /// The freeze and plasma cannon families each carry a glow texture alongside projectile and
        /// explosion, while the flame family below has none.
        /// </summary>
        public Texture2D CannonFreeze { get; private set; }
        public Texture2D CannonFreezeGlow { get; private set; }
        public Texture2D CannonFreezeExplode { get; private set; }
        public Texture2D CannonFreezeWeak { get; private set; }
        public Texture2D CannonFreezeWeakExplode { get; private set; }

        public Texture2D CannonPlasmaCool { get; private set; }
        public Texture2D CannonPlasmaCoolExplode { get; private set; }
        public Texture2D CannonPlasma { get; private set; }
        public Texture2D CannonPlasmaGlow { get; private set; }
        public Texture2D CannonPlasmaExplode { get; private set; }

        public Texture2D CannonFlame { get; private set; }
        public Texture2D CannonFlameExplode { get; private set; }
        public Texture2D CannonFlameRed { get; private set; }

        /// <summary>
        /// This is the only texture read from the Sprites folder rather than Projectiles.
        /// </summary>
        public Texture2D smokeTexture { get; private set; }
        /// <summary>
        /// Asset paths are relative to the ContentManager's RootDirectory. Loading a Texture2D
        /// needs the graphics device, so this must run once the device exists, for example in
        /// LoadContent. If any asset is missing, Load throws ContentLoadException and no instance
        /// is returned, but textures loaded before the failure stay in the ContentManager's cache.
        /// </summary>
        public PublicTexture(ContentManager content)
        {
            // The weak freeze variant uses its own projectile and explosion assets, separate from
            // the full-strength pair.
            CannonFreeze = content.Load<Texture2D>("Projectiles/Freezing");
            CannonFreezeExplode = content.Load<Texture2D>("Projectiles/FreezeExplode");
            CannonFreezeGlow = content.Load<Texture2D>("Projectiles/FreezeGlow");
            CannonFreezeWeak = content.Load<Texture2D>("Projectiles/FreezingWeak");
            CannonFreezeWeakExplode = content.Load<Texture2D>("Projectiles/FreezeWeakExplode");


            // CannonPlasmaCool reads the asset named PlasmaWeak, so Cool here means the weak
            // plasma image.
            CannonPlasma = content.Load<Texture2D>("Projectiles/PlasmaHot");
            CannonPlasmaExplode = content.Load<Texture2D>("Projectiles/PlasmaHotExplode");
            CannonPlasmaGlow = content.Load<Texture2D>("Projectiles/PlasmaGlow");
            CannonPlasmaCool = content.Load<Texture2D>("Projectiles/PlasmaWeak");
            CannonPlasmaCoolExplode = content.Load<Texture2D>("Projectiles/PlasmaWeakExplode");



            // CannonFlameRed gets no explosion texture of its own in this class.
            CannonFlame = content.Load<Texture2D>("Projectiles/Flaming");
            CannonFlameExplode = content.Load<Texture2D>("Projectiles/FlameExplode");
            CannonFlameRed = content.Load<Texture2D>("Projectiles/FlamingRed");



            OrangeExplode = content.Load<Texture2D>("Projectiles/OrangeExplode");

            GreenLaser = content.Load<Texture2D>("Projectiles/GreenLaser");
            GreenLaserBright = content.Load<Texture2D>("Projectiles/GreenLaserBright");
            BlueLaser = content.Load<Texture2D>("Projectiles/BlueLaser");
            BlueLaserBright = content.Load<Texture2D>("Projectiles/BlueLaserBright");
            GreenExplode = content.Load<Texture2D>("Projectiles/GreenExplode");
            LightBlueExplode = content.Load<Texture2D>("Projectiles/LightBlueExplode");
            RedLaserBright = content.Load<Texture2D>("Projectiles/RedLaserBright");
            RedLaser = content.Load<Texture2D>("Projectiles/RedLaser");
            RedBrightExplode = content.Load<Texture2D>("Projectiles/RedBrightExplode");
            RedExplode = content.Load<Texture2D>("Projectiles/RedExplode");
            AcidSpit = content.Load<Texture2D>("Projectiles/AcidSpit");
            AcidSpitExplode = content.Load<Texture2D>("Projectiles/AcidSpitExplode");
            CannonAcidWeak = content.Load<Texture2D>("Projectiles/CannonPlasmaWeak");
            CannonAcidWeakExplode = content.Load<Texture2D>("Projectiles/CannonPlasmaWeakExplode");
            CannonAcidStrong = content.Load<Texture2D>("Projectiles/CannonPlasmaStrong");
            CannonAcidStrongExplode = content.Load<Texture2D>("Projectiles/CannonPlasmaStrongExplode");
            // These four loads repeat asset names already loaded just above, so the cache returns
            // the existing objects instead of reading the files again.
            RedLaserWeak = content.Load<Texture2D>("Projectiles/RedLaser");
            RedLaserWeakExplode = content.Load<Texture2D>("Projectiles/RedExplode");
            RedLaserStrong = content.Load<Texture2D>("Projectiles/RedLaserBright");
            RedLaserStrongExplode = content.Load<Texture2D>("Projectiles/RedBrightExplode");
            // Zapper assets without a Weak suffix back the Strong properties; for example,
            // ZapperStrong reads ZapperBall and ZapperGlowStrong reads ZapperGlow.
            ZapperWeak = content.Load<Texture2D>("Projectiles/ZapperBallWeak");
            ZapperStrong = content.Load<Texture2D>("Projectiles/ZapperBall");
            ZapperWeakExplode = content.Load<Texture2D>("Projectiles/ZapperBallWeakExplode");
            ZapperStrongExplode = content.Load<Texture2D>("Projectiles/ZapperBallExplode");
            ZapperGlowWeak = content.Load<Texture2D>("Projectiles/ZapperGlowWeak");
            ZapperGlowStrong = content.Load<Texture2D>("Projectiles/ZapperGlow");
            PurpleLaser = content.Load<Texture2D>("Projectiles/PurpleLaser");
            PurpleLaserBright = content.Load<Texture2D>("Projectiles/PurpleLaserBright");
            PurpleExplode = content.Load<Texture2D>("Projectiles/PurpleExplode");
            PurpleBrightExplode = content.Load<Texture2D>("Projectiles/PurpleBrightExplode");
            // The weak and strong spits read the FlameCoolSpit and FlameHotSpit assets.
            // FlameSpitExplode is the only flame spit explosion loaded, covering these along with
            // FlameBlueSpit and BossFlameSpit.
            FlameSpitWeak = content.Load<Texture2D>("Projectiles/FlameCoolSpit");
            FlameSpitStrong = content.Load<Texture2D>("Projectiles/FlameHotSpit");
            FlameSpitExplode = content.Load<Texture2D>("Projectiles/FlameSpitExplode");
            FlameBlueSpit = content.Load<Texture2D>("Projectiles/FlameBlueSpit");
            BossFlameSpit = content.Load<Texture2D>("Projectiles/BossFlameSpit");
            smokeTexture = content.Load<Texture2D>("Sprites/Smoke");



        }

    }
}
