/*
 * Builds an options menu with sliders for sound and music volume, a tick box for vibration and a
 * Back entry, each starting from a value held in PlayerStatHolder when content loads. Each handler
 * writes its change straight into PlayerStatHolder, and the music change is also applied to
 * MediaPlayer at once. The settings are saved only when the screen is cancelled, just before it
 * exits.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Platformer
{
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields
        MenuEntry soundMenuEntry;
        MenuEntry musicMenuEntry;
        MenuEntry vibrationMenuEntry;
        MenuEntry back;

        SoundEffect monsterSpotted;
        #endregion

        #region Initialization
        /// <summary>
        /// Entries get empty text because their look comes from the textures assigned in
        /// LoadContent.
        /// </summary>
        public OptionsMenuScreen()
            : base("Options")
        {
            // Create our menu entries.
            soundMenuEntry = new MenuEntry(string.Empty);
            musicMenuEntry = new MenuEntry(string.Empty);
            vibrationMenuEntry = new MenuEntry(string.Empty);
            back = new MenuEntry("Back");

            // Hook up menu event handlers.
            soundMenuEntry.SliderChange += soundMenuEntryChanged;
            musicMenuEntry.SliderChange += musicMenuEntryChanged;
            vibrationMenuEntry.Selected += vibrateMenuEntrySelected;
            back.Selected += OnCancel;


            // Add entries to the menu.
            MenuEntries.Add(soundMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(vibrationMenuEntry);
            MenuEntries.Add(back);
        }

        /// <summary>
        /// The starting slider and tick-box values are read from PlayerStatHolder here.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            MenuTitleTexture = content.Load<Texture2D>("Menus/Buttons/Title Options");
            SoundMenuThud = content.Load<SoundEffect>("Sounds/Generic/Menu Thud");

            back.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Back");
            back.TextureSelected = content.Load<Texture2D>("Menus/Buttons/BackSelected");

            soundMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Sound");
            soundMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/SoundSelected");
            soundMenuEntry.SetSlider(content.Load<Texture2D>("Menus/Buttons/BorderRed"), content.Load<Texture2D>("Menus/Buttons/BorderGreen"), content.Load<Texture2D>("Menus/Buttons/ArrowLeft"), content.Load<Texture2D>("Menus/Buttons/ArrowRight"), PlayerStatHolder.SoundVolume);

            musicMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Music");
            musicMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/MusicSelected");
            musicMenuEntry.SetSlider(content.Load<Texture2D>("Menus/Buttons/BorderRed"), content.Load<Texture2D>("Menus/Buttons/BorderGreen"), content.Load<Texture2D>("Menus/Buttons/ArrowLeft"), content.Load<Texture2D>("Menus/Buttons/ArrowRight"), PlayerStatHolder.MusicVolume);

            vibrationMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Vibration");
            vibrationMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/VibrationSelected");
            vibrationMenuEntry.SetCheckBox(content.Load<Texture2D>("Menus/Buttons/TickboxUnticked"), content.Load<Texture2D>("Menus/Buttons/TickboxTicked"), PlayerStatHolder.VibrationTurnedOn);


            // This sound is played back whenever the sound slider moves.
            monsterSpotted = content.Load<SoundEffect>("Sounds/MonsterA/Spotted");
        }

        #endregion

        #region Handle Input

        void soundMenuEntryChanged(object sender, PlayerIndexEventArgs e)
        {
            // The new value is stored before the sample sound plays.
            PlayerStatHolder.SoundVolume = soundMenuEntry.SliderValue;
            SoundHelper.PlaySound(monsterSpotted, -0.5f);
        }

        void musicMenuEntryChanged(object sender, PlayerIndexEventArgs e)
        {
            PlayerStatHolder.MusicVolume = musicMenuEntry.SliderValue;

            try
            {
            // Dividing by 10 maps a stored value of 10 to MediaPlayer's full volume of 1.0 and 5
            // to 0.5; any exception from the assignment is swallowed, leaving the stored value in
            // place.
            MediaPlayer.Volume = PlayerStatHolder.MusicVolume / 10f;
            }
            catch (Exception)
            {

            }
        }

        void vibrateMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Unticking only stores false; no vibration call is made in that case.
            PlayerStatHolder.VibrationTurnedOn = vibrationMenuEntry.CheckedStatus;

            if (vibrationMenuEntry.CheckedStatus)
            {
                // Vibrate the controller for 0.25 seconds
                PlayerStatHolder.VibrationActive = GamePad.SetVibration(PlayerStatHolder.ControllingPlayerHolder.Value, 1.0f, 1.0f);

                // The 0.25-second timer is set only when SetVibration reports success.
                if (PlayerStatHolder.VibrationActive)
                    PlayerStatHolder.VibrationTime = 0.25f;
            }
        }

        /// <summary>
        /// Back's Selected event is attached to OnCancel in the constructor, so leaving through it
        /// also saves all options.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            PlayerStatHolder.SaveOptions();
            ExitScreen();
        }

        #endregion
    }
}
