#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Platformer
{
    /// <summary>
    /// Screen Class that displays the World Map when the player wants to move to a level
    /// </summary>
    internal class PlayerMapScreen : GameScreen
    {
        #region Screen Runtime Variables
        /// <summary>
        /// Texture for back button
        /// </summary>
        Texture2D backTexture;
        /// <summary>
        /// Position of back button
        /// </summary>
        Vector2 backPosition;
        /// <summary>
        /// Texture for select button
        /// </summary>
        Texture2D selectTexture;
        /// <summary>
        /// Position of select button
        /// </summary>
        Vector2 selectPosition;
        /// <summary>
        /// Texture for status button
        /// </summary>
        Texture2D statusTexture;
        /// <summary>
        /// Position of status button
        /// </summary>
        Vector2 statusPosition;
        /// <summary>
        /// Texture for database button
        /// </summary>
        Texture2D databaseTexture;
        /// <summary>
        /// Position of database button
        /// </summary>
        Vector2 databasePosition;
        /// <summary>
        /// Background texture for the World Map
        /// </summary>
        Texture2D backgroundTexture;
        /// <summary>
        /// The Texture that holds the map on the screen
        /// </summary>
        Texture2D worldMapTexture;
        /// <summary>
        /// Rectangle holding the dimensions of the background
        /// </summary>
        Rectangle backgroundPosition;
        /// <summary>
        /// Rectangle holding the dimensions of the world map
        /// </summary>
        Rectangle worldMapPosition;
        /// <summary>
        /// Rectangle for the shadow for the world map
        /// </summary>
        Rectangle worldMapPositionShadow;
        /// <summary>
        /// Texture of the World Map Connector (Horizontal)
        /// </summary>
        Texture2D worldConnectTexture;
        /// <summary>
        /// Texture of the World Map Connector (Vertical)
        /// </summary>
        Texture2D worldConnectTextureVert;
        /// <summary>
        /// Texture for 'World1' on the screen
        /// </summary>
        Texture2D world1Texture;
        /// <summary>
        /// Texture for 'World2' on the screen
        /// </summary>
        Texture2D world2Texture;
        /// <summary>
        /// Texture for 'World3' on the screen
        /// </summary>
        Texture2D world3Texture;
        /// <summary>
        /// Texture for 'World4' on the screen
        /// </summary>
        Texture2D world4Texture;
        /// <summary>
        /// Texture for 'World5' on the screen
        /// </summary>
        Texture2D world5Texture;
        /// <summary>
        /// Texture for 'World6' on the screen
        /// </summary>
        Texture2D world6Texture;
        /// <summary>
        /// Texture for 'World1' Title on screen
        /// </summary>
        Texture2D world1TitleTexture;
        /// <summary>
        /// Texture for 'World2' Title on screen
        /// </summary>
        Texture2D world2TitleTexture;
        /// <summary>
        /// Texture for 'World3' Title on screen
        /// </summary>
        Texture2D world3TitleTexture;
        /// <summary>
        /// Texture for 'World4' Title on screen
        /// </summary>
        Texture2D world4TitleTexture;
        /// <summary>
        /// Texture for 'World5' Title on screen
        /// </summary>
        Texture2D world5TitleTexture;
        /// <summary>
        /// Texture for 'World6' Title on screen
        /// </summary>
        Texture2D world6TitleTexture;
        /// <summary>
        /// Texture for the locked world on world map
        /// </summary>
        Texture2D mapLockedTexture;
        /// <summary>
        /// Texture for the 'PDA' on world map
        /// </summary>
        Texture2D mapPDATexture;
        /// <summary>
        /// Texture for the 'Circuit Board' on world map
        /// </summary>
        Texture2D mapCircuitTexture;
        /// <summary>
        /// World 1 Position
        /// </summary>
        Vector2 world1Position;
        /// <summary>
        /// World 1 Connector position
        /// </summary>
        Vector2 world1ConnectorPosition;
        /// <summary>
        /// World 2 Position
        /// </summary>
        Vector2 world2Position;
        /// <summary>
        /// World 2 Connector position
        /// </summary>
        Vector2 world2ConnectorPosition;
        /// <summary>
        /// World 3 Position
        /// </summary>
        Vector2 world3Position;
        /// <summary>
        /// World 3 Connector position
        /// </summary>
        Vector2 world3ConnectorPosition;
        /// <summary>
        /// World 4 Position
        /// </summary>
        Vector2 world4Position;
        /// <summary>
        /// World 4 Connector position
        /// </summary>
        Vector2 world4ConnectorPosition;
        /// <summary>
        /// World 5 Position
        /// </summary>
        Vector2 world5Position;
        /// <summary>
        /// World 5 Connector position
        /// </summary>
        Vector2 world5ConnectorPosition;
        /// <summary>
        /// World 6 Position
        /// </summary>
        Vector2 world6Position;
        /// <summary>
        /// The position of the map PDA
        /// </summary>
        Vector2 mapPDAPosition;
        /// <summary>
        /// The position of the map Circuit
        /// </summary>
        Vector2 mapCircuitPosition;
        /// <summary>
        /// World 1's on screen title position
        /// </summary>
        Vector2 world1TitlePosition;
        /// <summary>
        /// World 2's on screen title position
        /// </summary>
        Vector2 world2TitlePosition;
        /// <summary>
        /// World 3's on screen title position
        /// </summary>
        Vector2 world3TitlePosition;
        /// <summary>
        /// World 4's on screen title position
        /// </summary>
        Vector2 world4TitlePosition;
        /// <summary>
        /// World 5's on screen title position
        /// </summary>
        Vector2 world5TitlePosition;
        /// <summary>
        /// World 6's on screen title position
        /// </summary>
        Vector2 world6TitlePosition;
        /// <summary>
        /// Players current position on the 'World Map'
        /// </summary>
        int worldPosition;
        /// <summary>
        /// Locked world position
        /// </summary>
        int lockedPosition;
        /// <summary>
        /// Map indices run 1, 2, 3 left to right on the top row and 6, 5, 4 left to right on the
        /// bottom row, with 3 joined down to 4. Each array lists the indices that have a neighbour
        /// in that direction.
        /// </summary>
        int[] rightMovement = new int[] { 1, 2, 5, 6 };
        int[] leftMovement = new int[] { 2, 3, 4, 5 };
        /// <summary>
        /// Only 3 and 4 are joined vertically, so down works only from 3 and up only from 4.
        /// </summary>
        int[] upMovement = new int[] { 4 };
        int[] downMovement = new int[] { 3 };

        /// <summary>
        /// Contains all the game content
        /// </summary>
        ContentManager content;
        #endregion

        #region Constructors
        public PlayerMapScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // PlayerWorld is mapped to a map index by integer division. With the shop visited, 5
            // to 14 give 3, 15 to 24 give 4, 25 to 34 give 5 and 35 to 44 give 6. Up to 4 gives 1,
            // and above 4 without a shop visit gives 2.
            int currentLevel = PlayerStatHolder.PlayerStatistics.PlayerWorld;
            if (currentLevel > 4)
            {
                if (PlayerStatHolder.PlayerStatistics.HasVisitedShop)
                    worldPosition = ((currentLevel - 5) / 10) + 3;
                else
                    worldPosition = 2;

            }
            else
                worldPosition = 1;

            // Only the index right after the furthest reached world is marked locked. Every move
            // changes the index by exactly one, so the player cannot step past it to anything
            // beyond.
            lockedPosition = worldPosition + 1;
        }
        #endregion

        #region Event Handlers + Handle Input

        /// <summary>
        /// Allows the screen to process the left and right arrow keys
        /// and move the world map index appropriately
        /// </summary>
        /// <param name="input">User input to use for processing on screen</param>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Select, cancel, status and database are exclusive within one frame. The map movement
            // below is checked whichever of these fired.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Index 2 is the shop, so level-select numbers skip it: index 1 opens 1, index 3
                // opens 2, and index 6 opens 5. The shop itself goes straight to a GameplayScreen.
                int currentPlayerWorld = worldPosition;
                //If the player selected a certain part of the map, load the needed screen
                if (currentPlayerWorld > 2)
                {
                    //Load the Player Level Select Screen
                    LoadingScreen.Load(ScreenManager, false, playerIndex,
                                        new PlayerLevelSelectScreen(currentPlayerWorld - 1));
                }
                else if (currentPlayerWorld == 1)
                {
                    //Load the Training Level
                    LoadingScreen.Load(ScreenManager, false, playerIndex,
                                        new PlayerLevelSelectScreen(currentPlayerWorld));
                }
                else
                {
                    //Load the Supplies Shop level
                    LoadingScreen.Load(ScreenManager, true, playerIndex, new GameplayScreen(0, 0, false, false, false));
                }
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                //Exit out to Main Menu
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new BackgroundScreen(),
                                    new MainMenuScreen());
            }
            else if ( input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex) ||
                      input.IsNewKeyPress(Keys.S, ControllingPlayer, out playerIndex))
            {
                //Bring up Player's Current Status
                ScreenManager.AddScreen(new PlayerStatusScreen(true), playerIndex);
            }
            else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex) ||
                     input.IsNewKeyPress(Keys.X, ControllingPlayer, out playerIndex))
            {
                //Bring up the Database Screen
                ScreenManager.AddScreen(new PlayerDatabaseScreen(), playerIndex);
            }

            //Move around the map
            if (input.IsMenuRight(ControllingPlayer) && rightMovement.Contains(worldPosition))
            {
                // The bottom row runs 6, 5, 4 from left to right, so moving right there lowers the
                // index (6 to 5, 5 to 4). On the top row it raises it (1 to 2, 2 to 3).
                int rightPosition = (worldPosition < 4) ? 1 : -1;
                worldPosition += rightPosition;
            }
            // Each direction check sees the index left by the one before it, so two directions in
            // one frame can chain. Down and up together at 3 move to 4 and straight back.
            if (input.IsMenuLeft(ControllingPlayer) && leftMovement.Contains(worldPosition))
            {
                // This mirrors the right move: on the bottom row left raises the index (4 to 5, 5
                // to 6), and on the top row it lowers it (3 to 2, 2 to 1).
                int leftPosition = (worldPosition > 3) ? 1 : -1;
                worldPosition += leftPosition;
            }
            if (input.IsMenuDown(ControllingPlayer) && downMovement.Contains(worldPosition))
            {
                worldPosition += 1;
            }
            if (input.IsMenuUp(ControllingPlayer) && upMovement.Contains(worldPosition))
            {
                worldPosition -= 1;
            }

            // Keeps the index within the six drawn worlds, including a start value above 6 coming
            // from the constructor.
            if (worldPosition < 1)
            {
                worldPosition = 1;
            }
            else if (worldPosition > 6)
            {
                worldPosition = 6;
            }

            // Trial mode caps movement at world 3, matching Draw, which shows worlds 4 to 6 as
            // locked in trial mode.
            if (worldPosition > 3 && Guide.IsTrialMode == true)
            {
                worldPosition = 3;
            }

            // This runs last so it overrides the clamp and the trial cap; landing on the locked
            // world pushes back to the one before it.
            if (worldPosition == lockedPosition)
            {
                worldPosition = lockedPosition - 1;
            }
        }

        #endregion

        #region Load / Unload Content
        /// <summary>
        /// Load the content for this screen
        /// </summary>
        public override void LoadContent()
        {
            // The manager is reused if content is loaded again, and UnloadContent releases
            // everything below together.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>("Menus/Maps/mapscreen");
            backTexture = content.Load<Texture2D>("Menus/Buttons/BButton");
            selectTexture = content.Load<Texture2D>("Menus/Buttons/AButton");
            statusTexture = content.Load<Texture2D>("Menus/Buttons/YButton");
            databaseTexture = content.Load<Texture2D>("Menus/Buttons/XButton");

            worldMapTexture = content.Load<Texture2D>("Menus/Maps/WorldSelect_Map");
            worldConnectTexture = content.Load<Texture2D>("Menus/Parts/WorldMapConnector");
            worldConnectTextureVert = content.Load<Texture2D>("Menus/Parts/WorldMapConnectorVert");
            world1Texture = content.Load<Texture2D>("Menus/Parts/World1");
            world2Texture = content.Load<Texture2D>("Menus/Parts/World2");
            world3Texture = content.Load<Texture2D>("Menus/Parts/World3");
            world4Texture = content.Load<Texture2D>("Menus/Parts/World4");
            world5Texture = content.Load<Texture2D>("Menus/Parts/World5");
            world6Texture = content.Load<Texture2D>("Menus/Parts/World6");
            world1TitleTexture = content.Load<Texture2D>("Menus/Titles/Training Grounds");
            world2TitleTexture = content.Load<Texture2D>("Menus/Titles/Supplies Shop");
            world3TitleTexture = content.Load<Texture2D>("Menus/Titles/Mountain Pass");
            world4TitleTexture = content.Load<Texture2D>("Menus/Titles/Storage Facility");
            world5TitleTexture = content.Load<Texture2D>("Menus/Titles/Volcano Pass");
            world6TitleTexture = content.Load<Texture2D>("Menus/Titles/Processing Plant");
            mapLockedTexture = content.Load<Texture2D>("Menus/Parts/MapLocked");
            mapPDATexture = content.Load<Texture2D>("Menus/Parts/MapPDA");
            mapCircuitTexture = content.Load<Texture2D>("Menus/Parts/MapCircuit");

            // Layout uses the title-safe area so the map and buttons stay visible on televisions
            // that crop the edges. Only the background fills the whole viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 screenOffset = new Vector2(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y);
            backgroundPosition = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            worldMapPosition = new Rectangle(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y,
                                              viewport.TitleSafeArea.Width, viewport.TitleSafeArea.Height);
            // Rectangle is a value type, so this is a copy, and offsetting it by 5 pixels leaves
            // the map rectangle where it is.
            worldMapPositionShadow = worldMapPosition;
            worldMapPositionShadow.Offset(5, 5);

            //Setting World Connector Positions
            float worldMaxWidth = (((world1Texture.Width * 3) + (worldConnectTexture.Width * 2)) / 2);
            // This is half the grid height: two tile rows plus the vertical connector. Like the
            // width above, it is integer division done before conversion to float, so an odd total
            // loses half a pixel.
            float worldMaxHeight = (((world1Texture.Height * 2) + (worldConnectTextureVert.Height)) / 2);
            // Centres the three-by-two grid in the safe area, then shifts it down by the database
            // button height to clear that button. Example: safe width 1280, tiles 100 wide and
            // connectors 50 wide give half width (300 + 100) / 2 = 200, so X starts 440 in.
            world1Position = screenOffset + new Vector2((viewport.TitleSafeArea.Width / 2) - worldMaxWidth, (viewport.TitleSafeArea.Height / 2) - worldMaxHeight + databaseTexture.Height);
            // Every tile is placed using world1Texture's size, so all six world textures must
            // share its dimensions. Horizontal connectors start at a tile's right edge, halfway
            // down.
            world1ConnectorPosition = world1Position + new Vector2(world1Texture.Width, world1Texture.Height/2);

            world2Position = new Vector2(world1ConnectorPosition.X + worldConnectTexture.Width, world1Position.Y);
            world2ConnectorPosition = world2Position + new Vector2(world1Texture.Width, world1Texture.Height/2);

            world3Position = new Vector2(world2ConnectorPosition.X + worldConnectTexture.Width, world1Position.Y);
            // The vertical connector hangs from the bottom centre of world 3.
            world3ConnectorPosition = world3Position + new Vector2(world1Texture.Width/2, world1Texture.Height);

            // The bottom row starts under world 1 and is built left to right as 6, 5, 4. That puts
            // world 4 under world 3, at the end of the vertical connector.
            world6Position = new Vector2(world1Position.X, world3ConnectorPosition.Y + worldConnectTextureVert.Height);
            world5ConnectorPosition = world6Position + new Vector2(world1Texture.Width, world1Texture.Height / 2);
            world5Position = new Vector2(world5ConnectorPosition.X + worldConnectTexture.Width, world6Position.Y);
            world4ConnectorPosition = world5Position + new Vector2(world1Texture.Width, world1Texture.Height / 2);
            world4Position = new Vector2(world4ConnectorPosition.X + worldConnectTexture.Width, world6Position.Y);

            // Buttons sit 50 pixels above the bottom of the safe area, with back inset from the
            // left, select inset from the right and status centred.
            backPosition = screenOffset + new Vector2(150, viewport.TitleSafeArea.Height - 50);
            selectPosition = screenOffset + new Vector2(viewport.TitleSafeArea.Width - 200, viewport.TitleSafeArea.Height - 50);
            statusPosition = screenOffset + new Vector2(viewport.TitleSafeArea.Width / 2, viewport.TitleSafeArea.Height - 50);
            // Database sits at the top centre; the world titles and the grid are offset below its
            // height.
            databasePosition = screenOffset + new Vector2(viewport.TitleSafeArea.Width / 2, 5);

            world1TitlePosition = new Vector2(screenOffset.X + ((viewport.TitleSafeArea.Width / 2) - (world1TitleTexture.Width / 2)), databasePosition.Y + databaseTexture.Height + 10);
            world2TitlePosition = new Vector2(screenOffset.X + ((viewport.TitleSafeArea.Width / 2) - (world2TitleTexture.Width / 2)), databasePosition.Y + databaseTexture.Height + 10);
            world3TitlePosition = new Vector2(screenOffset.X + ((viewport.TitleSafeArea.Width / 2) - (world3TitleTexture.Width / 2)), databasePosition.Y + databaseTexture.Height + 10);
            world4TitlePosition = new Vector2(screenOffset.X + ((viewport.TitleSafeArea.Width / 2) - (world4TitleTexture.Width / 2)), databasePosition.Y + databaseTexture.Height + 10);
            world5TitlePosition = new Vector2(screenOffset.X + ((viewport.TitleSafeArea.Width / 2) - (world5TitleTexture.Width / 2)), databasePosition.Y + databaseTexture.Height + 10);
            world6TitlePosition = new Vector2(screenOffset.X + ((viewport.TitleSafeArea.Width / 2) - (world6TitleTexture.Width / 2)), databasePosition.Y + databaseTexture.Height + 10);

            mapPDAPosition = new Vector2(viewport.TitleSafeArea.Right - mapPDATexture.Width, viewport.TitleSafeArea.Top);
            mapCircuitPosition = new Vector2(viewport.TitleSafeArea.Left, (viewport.TitleSafeArea.Top + viewport.TitleSafeArea.Height) / 2);

            // Progress is saved every time this screen loads its content.
            if (PlayerStatHolder.PlayerStatistics != null)
                PlayerStatHolder.PlayerStatistics.SaveStats();

            //Play the required Sounds
            SoundHelper.PlayMusic(content.Load<Song>("Sounds/Music/Map Music"),
                                   SongTypeEnum.MapScreen);
        }

        /// <summary>
        /// Unload the content for this screen
        /// </summary>
        public override void UnloadContent()
        {
            // Releases every texture and the song loaded through this screen's manager, so Draw
            // must not run afterwards.
            content.Unload();
        }
        #endregion

        /// <summary>
        /// Method is called in order to draw the Player Map Screen accordingly
        /// </summary>
        /// <param name="gameTime">Game Time of Game (used for Animations)</param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // The colour channels are scaled along with alpha, so under premultiplied-alpha
            // blending the screen fades to transparent during transitions instead of tinting.
            Color colorWhite = new Color();
            colorWhite.R = (byte)(255 * TransitionAlpha);
            colorWhite.G = (byte)(255 * TransitionAlpha);
            colorWhite.B = (byte)(255 * TransitionAlpha);
            colorWhite.A = (byte)(255 * TransitionAlpha);
            // Dark grey (25 of 255) for the map's drop shadow, faded the same way.
            Color colorBlack = new Color();
            colorBlack.R = (byte)(25 * TransitionAlpha);
            colorBlack.G = (byte)(25 * TransitionAlpha);
            colorBlack.B = (byte)(25 * TransitionAlpha);
            colorBlack.A = (byte)(255 * TransitionAlpha);
            //Variables set; now draw the map.
            spriteBatch.Begin();
            spriteBatch.Draw(backgroundTexture, backgroundPosition, colorWhite);
            // The shadow is drawn before the map, so the offset copy shows only along the lower
            // and right edges.
            spriteBatch.Draw(worldMapTexture, worldMapPositionShadow, colorBlack);
            spriteBatch.Draw(worldMapTexture, worldMapPosition, colorWhite);
            spriteBatch.Draw(worldConnectTexture, world1ConnectorPosition, colorWhite);
            spriteBatch.Draw(worldConnectTexture, world2ConnectorPosition, colorWhite);
            spriteBatch.Draw(worldConnectTextureVert, world3ConnectorPosition, colorWhite);
            spriteBatch.Draw(worldConnectTexture, world4ConnectorPosition, colorWhite);
            spriteBatch.Draw(worldConnectTexture, world5ConnectorPosition, colorWhite);

            //Pulsating the world when its on
            double time = gameTime.TotalGameTime.TotalSeconds;
            // Sine plus one runs from 0 to 2, so the scale below swings between 1.0 and 1.3,
            // completing one cycle about every 1.05 seconds.
            float lerp = (float)(Math.Sin(time * 6) + 1.0f);
            // Scale up height and width by 15%, depending on the lerp value
            float pulsatingScale = 1.0f + (lerp * 0.15f);
            // Half the extra size is subtracted from the position so the tile grows about its
            // centre while the origin stays at zero. Example: a 100 pixel tile at scale 1.3 gives
            // an offset of 15.
            float offsetX = (world1Texture.Width * (pulsatingScale - 1)) / 2;
            float offsetY = (world1Texture.Height * (pulsatingScale - 1)) / 2; 
            
            // Only the selected world pulses; the rest draw at natural size.
            if (worldPosition == 1)
            {
                spriteBatch.Draw(world1Texture, world1Position-new Vector2(offsetX,offsetY), null, colorWhite, 0.0f, new Vector2(0,0), pulsatingScale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(world1Texture, world1Position, colorWhite);
            }

            if (worldPosition == 2)
            {
                spriteBatch.Draw(world2Texture, world2Position-new Vector2(offsetX, offsetY), null, colorWhite, 0.0f, new Vector2(0, 0), pulsatingScale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(world2Texture, world2Position, colorWhite);
            }

            if (worldPosition == 3)
            {
                spriteBatch.Draw(world3Texture, world3Position - new Vector2(offsetX, offsetY), null, colorWhite, 0.0f, new Vector2(0, 0), pulsatingScale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(world3Texture, world3Position, colorWhite);
            }

            if (worldPosition == 4)
            {
                spriteBatch.Draw(world4Texture, world4Position - new Vector2(offsetX, offsetY), null, colorWhite, 0.0f, new Vector2(0, 0), pulsatingScale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(world4Texture, world4Position, colorWhite);
            }

            if (worldPosition == 5)
            {
                spriteBatch.Draw(world5Texture, world5Position - new Vector2(offsetX, offsetY), null, colorWhite, 0.0f, new Vector2(0, 0), pulsatingScale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(world5Texture, world5Position, colorWhite);
            }

            if (worldPosition == 6)
            {
                spriteBatch.Draw(world6Texture, world6Position - new Vector2(offsetX, offsetY), null, colorWhite, 0.0f, new Vector2(0, 0), pulsatingScale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(world6Texture, world6Position, colorWhite);
            }

            //Display the Locked States
            if (lockedPosition < 3)
            {
                // Lock overlays draw on top of the tiles. A world shows locked when its index is
                // at or past lockedPosition, so a lockedPosition of 3 marks worlds 3 to 6.
                spriteBatch.Draw(mapLockedTexture, world2Position, colorWhite);
            }

            if (lockedPosition < 4)
            {
                spriteBatch.Draw(mapLockedTexture, world3Position, colorWhite);
            }

            // Trial mode shows worlds 4 to 6 locked regardless of progress, matching the cap in
            // HandleInput.
            if (lockedPosition < 5 || Guide.IsTrialMode)
            {
                spriteBatch.Draw(mapLockedTexture, world4Position, colorWhite);
            }

            if (lockedPosition < 6 || Guide.IsTrialMode)
            {
                spriteBatch.Draw(mapLockedTexture, world5Position, colorWhite);
            }

            if (lockedPosition < 7 || Guide.IsTrialMode)
            {
                spriteBatch.Draw(mapLockedTexture, world6Position, colorWhite);
            }

            spriteBatch.Draw(mapPDATexture, mapPDAPosition, colorWhite);

            if (worldPosition == 1)
            {
                spriteBatch.Draw(world1TitleTexture, world1TitlePosition, colorWhite);
            }
            else if (worldPosition == 2)
            {
                spriteBatch.Draw(world2TitleTexture, world2TitlePosition, colorWhite);
            }
            else if (worldPosition == 3)
            {
                spriteBatch.Draw(world3TitleTexture, world3TitlePosition, colorWhite);
            }
            else if (worldPosition == 4)
            {
                spriteBatch.Draw(world4TitleTexture, world4TitlePosition, colorWhite);
            }
            else if (worldPosition == 5)
            {
                spriteBatch.Draw(world5TitleTexture, world5TitlePosition, colorWhite);
            }
            else if (worldPosition == 6)
            {
                spriteBatch.Draw(world6TitleTexture, world6TitlePosition, colorWhite);
            }


            spriteBatch.Draw(backTexture, backPosition, colorWhite);
            spriteBatch.Draw(selectTexture, selectPosition, colorWhite);
            spriteBatch.Draw(statusTexture, statusPosition, colorWhite);
            spriteBatch.Draw(databaseTexture, databasePosition, colorWhite);
            // Back's label sits to the right of its icon. The other labels end 2 pixels left of
            // their icons, placed by their measured width.
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Back", 
                new Vector2(backPosition.X+backTexture.Width+5, backPosition.Y+5), colorWhite, 2);
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Select",
                new Vector2(selectPosition.X - Fonts.ButtonNamesFont.MeasureString("Select").X - 2,
                            selectPosition.Y + 5), colorWhite, 2);
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Stats",
                new Vector2(statusPosition.X - Fonts.ButtonNamesFont.MeasureString("Stats").X - 2,
                            statusPosition.Y + 5), colorWhite, 2);
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Database",
                new Vector2(databasePosition.X - Fonts.ButtonNamesFont.MeasureString("Database").X - 2,
                            databasePosition.Y + 5), colorWhite, 2);

            spriteBatch.End();


            base.Draw(gameTime);
        }
    }
}
