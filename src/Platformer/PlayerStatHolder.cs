using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using EasyStorage;

namespace Platformer
{
    /// <summary>
    /// Holds everything about the signed in player that has to outlive a single screen:
    /// the controlling pad, the profile, the save device, the player statistics and the
    /// options chosen in the options menu.
    /// </summary>
    static class PlayerStatHolder
    {
        #region Fields

        /// <summary>
        /// The pad that pressed start on the press start screen.
        /// </summary>
        public static PlayerIndex? ControllingPlayerHolder;

        /// <summary>
        /// The statistics of the player, loaded from the save device.
        /// </summary>
        public static PlayerStats PlayerStatistics;

        /// <summary>
        /// The profile the game is played with.
        /// </summary>
        public static SignedInGamer ProfileSignedIn;

        /// <summary>
        /// The device every file of the game is saved to.
        /// </summary>
        public static SaveDevice SaveDevice;

        /// <summary>
        /// Volume of the sound effects, from 0 to 10.
        /// </summary>
        public static int SoundVolume = DefaultSoundVolume;

        /// <summary>
        /// Volume of the music, from 0 to 10.
        /// </summary>
        public static int MusicVolume = DefaultMusicVolume;

        /// <summary>
        /// True while the pad is vibrating.
        /// </summary>
        public static bool VibrationActive;

        /// <summary>
        /// Time left before the vibration of the pad is stopped.
        /// </summary>
        public static float VibrationTime;

        /// <summary>
        /// Whether the player wants the pad to vibrate.
        /// </summary>
        public static bool VibrationTurnedOn = true;

        /// <summary>
        /// Defaults used until an options file is loaded.
        /// </summary>
        private const int DefaultSoundVolume = 10;
        private const int DefaultMusicVolume = 8;

        #endregion

        #region File names

        /// <summary>
        /// Every file of the game lives in this container. Renaming it, or any file name below,
        /// leaves existing saves where the game no longer looks for them.
        /// </summary>
        public const string containerName = "GrandTheftFroot";
        public const string fileName_game = "PlayerStats";
        public const string fileName_unlocks = "SecretUnlocks";
        public const string fileName_unlockEnemies = "EnemyUnlocks";

        /// <summary>
        /// The challenge number is added to the end of this name.
        /// </summary>
        public const string fileName_challengeMode = "ChallengeMode";

        private const string fileName_options = "Options";

        #endregion

        #region Options

        /// <summary>
        /// Reads the sound volume, the music volume and the vibration setting from the
        /// save device. The current values are kept when there is no options file.
        /// </summary>
        public static void LoadOptions()
        {
            // Without a ready save device nothing is read and the current values stay.
            if ((SaveDevice != null) && SaveDevice.IsReady)
            {
                // Check to see whether the options exist.
                if (SaveDevice.FileExists(containerName, fileName_options))
                {
                    // Load the file.
                    SaveDevice.Load(containerName, fileName_options,
                        delegate(Stream stream)
                        {
                            // Read the data from the file when the action executes.
                            try
                            {
                                // The three lines are read in the order SaveOptions writes them. A
                                // line that fails to parse stops the read: values before it are
                                // already replaced, the rest keep their current values, and the
                                // exception is dropped.
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    SoundVolume = int.Parse(reader.ReadLine());
                                    MusicVolume = int.Parse(reader.ReadLine());
                                    VibrationTurnedOn = bool.Parse(reader.ReadLine());
                                }
                            }
                            catch (Exception)
                            {
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Writes the sound volume, the music volume and the vibration setting to the
        /// save device.
        /// </summary>
        public static void SaveOptions()
        {
            // Without a ready save device the options are not written and no error is raised.
            if ((SaveDevice != null) && SaveDevice.IsReady)
            {
                // The file is written later; save the values as they are now
                int soundVolume = SoundVolume;
                int musicVolume = MusicVolume;
                bool vibrationTurnedOn = VibrationTurnedOn;

                SaveDevice.SaveAsync(containerName, fileName_options,
                    delegate(Stream stream)
                    {
                        // Write the data to the file when the action executes.
                        try
                        {
                            using (StreamWriter write = new StreamWriter(stream))
                            {
                                // Line order here must stay the same as the reads in LoadOptions.
                                write.WriteLine(soundVolume);
                                write.WriteLine(musicVolume);
                                write.WriteLine(vibrationTurnedOn);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
            }
        }

        #endregion
    }
}
