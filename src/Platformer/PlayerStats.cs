/*
 * Holds the player's level, experience, allocated points, items and one-off event flags. It fills
 * them with fresh-game defaults, then overwrites them from up to three plain-text files (main
 * stats, secret unlocks, enemy unlocks) read through PlayerStatHolder's shared save device.
 * SaveStats, SaveUnlocks and SaveEnemyUnlocks write the same one-value-per-line formats back, so
 * the write order in SaveStats must stay in step with the read order in the constructor.
 * SetChallengeStats switches the object into challenge mode, after which normal saves and
 * experience gain are ignored and only SaveChallenge and LoadChallenge touch storage, each through
 * a per-challenge file. Derived properties turn points and level into health, weapon power, jump
 * time and acceleration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EasyStorage;
using System.IO;


namespace Platformer
{
    class PlayerStats
    {
        public enum BlasterTypeEnum
        {
            None,
            Basic,
            Upgraded
        }
        /// <summary>
        /// The amount needed to finish level n is ExperienceBase + (n - 1) * ExperienceIncrement,
        /// giving 750 at level 1, 1300 at level 2 and 1850 at level 3; LevelUp keeps
        /// ExperienceNeeded on this sequence and CalculateTotalExperience sums it.
        /// </summary>
        private const int ExperienceIncrement = 550;
        private const int ExperienceBase = 750;
        /// <summary>
        /// Level cap: LevelUp and AddExperience stop here, and PlayerHealth, WeaponPower and
        /// MoveAcceleration add a bonus only when PlayerLevel equals this value exactly.
        /// </summary>
        private const int MaxPlayerLevel = 50;
        public bool ChallengeModeActive;
        public int PlayerLevel;
        public int Experience;
        /// <summary>
        /// Experience required to finish the current level, not a running total; Experience holds
        /// progress within that level only.
        /// </summary>
        public int ExperienceNeeded;   // to calculate experience
        public int HealthPoints;  
        public int WeaponPoints;  
        public int JumpPoints;    
        public int ManaPoints;
        /// <summary>
        /// Grows by two on every level-up except the one that reaches the cap.
        /// </summary>
        public int PointsToAllocate;
        public int Coins;
        public int HealthPacks;
        public int Fruits;
        public BlasterTypeEnum BlasterType;
        public bool HasArmour;
        public bool HasAutoInjector;
        public bool HasVisitedShop;
        public bool HasFiredWeapon;

        public bool HasTakenDamage;
        public bool HasLevelledUp;
        public bool HasCollectedCoin;
        public bool HasTakenHack;
        public bool HasHackedTerminal;
        public bool HasCollectedFroot;
        public bool HasBeenGassed;
        public bool HasBeenInLava;
        public bool HasBeenInThorns;
        public bool HasBeenInAcid;
        public bool HasBeenInGoo;
        public bool HasBeenZapped;
        public bool HasBeenSpiked;
        /// <summary>
        /// Unlike the other Has flags this is an int, and it is saved and read back as an int.
        /// </summary>
        public int HasCollectedSecret;
        public int PlayerWorld;
        /// <summary>
        /// Each list is stored in its own file, one value per line, separately from the main stats
        /// file.
        /// </summary>
        public List<int> SecretUnlocks;
        public List<byte> EnemyUnlocks;
        public List<int> WorldsLoaded;

        /// <summary>
        /// A negative value means no best time is recorded yet; SaveChallenge replaces it when it
        /// is negative or when the new total is lower.
        /// </summary>
        public double LowestTimeTaken = -1;
        /// <summary>
        /// Accumulates in memory only; neither it nor LowestTimeTaken is part of the main stats
        /// file.
        /// </summary>
        public double TotalTimeTaken;

        /// <summary>
        /// Defaults are set first so that a missing, unreadable or partly read save still leaves a
        /// usable fresh-game state. ChallengeModeActive is never loaded, so a new object always
        /// starts in normal mode.
        /// </summary>
        public PlayerStats()
        {
            SecretUnlocks = new List<int>();
            EnemyUnlocks = new List<byte>();
            WorldsLoaded = new List<int>();
            ChallengeModeActive = false;
            PlayerLevel = 1;
            Experience = 0;
            ExperienceNeeded = ExperienceBase;
            PointsToAllocate = 0;
            HealthPoints = 0;
            WeaponPoints = 0;
            ManaPoints = 0;
            JumpPoints = 0;
            Coins = 0;
            HealthPacks = 1;
            Fruits = 0;
            BlasterType = BlasterTypeEnum.None;
            HasArmour = false;
            HasAutoInjector = false;
            HasVisitedShop = false;

            HasTakenDamage = false;
            HasTakenHack = false;
            HasHackedTerminal = false;
            HasCollectedFroot = false;
            HasLevelledUp = false;
            HasBeenGassed = false;
            HasBeenInLava = false;
            HasBeenInThorns = false;
            HasBeenInAcid = false;
            HasBeenInGoo = false;
            HasBeenZapped = false;
            HasBeenSpiked = false;
            HasCollectedSecret = 0;

            HasFiredWeapon = false;
            HasCollectedCoin = false;
            PlayerWorld = 1;

            // With no device, or one that is not ready, nothing is loaded and the defaults stand.
            if ((PlayerStatHolder.SaveDevice != null) && PlayerStatHolder.SaveDevice.IsReady)
            {
                // Check to see whether the save exists.
                if (PlayerStatHolder.SaveDevice.FileExists(PlayerStatHolder.containerName, PlayerStatHolder.fileName_game))
                {
                    // Load the file.
                    PlayerStatHolder.SaveDevice.Load(PlayerStatHolder.containerName, PlayerStatHolder.fileName_game,
                        delegate(Stream stream)
                        {
                            // Read the data from the file when the action executes.
                            try
                            {
                                // Lines are read in exactly the order SaveStats writes them;
                                // adding, removing or reordering a field in one place without the
                                // other shifts every later value. A parse failure or a short file
                                // throws into the empty catch, leaving the fields already read
                                // overwritten and the rest at their defaults.
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    PlayerLevel = int.Parse(reader.ReadLine());
                                    Experience = int.Parse(reader.ReadLine());
                                    ExperienceNeeded = int.Parse(reader.ReadLine());
                                    PointsToAllocate = int.Parse(reader.ReadLine());
                                    HealthPoints = int.Parse(reader.ReadLine());
                                    WeaponPoints = int.Parse(reader.ReadLine());
                                    ManaPoints = int.Parse(reader.ReadLine());
                                    JumpPoints = int.Parse(reader.ReadLine());
                                    Coins = int.Parse(reader.ReadLine());
                                    HealthPacks = int.Parse(reader.ReadLine());
                                    Fruits = int.Parse(reader.ReadLine());
                                    // The blaster is stored as the enum's integer value; the cast
                                    // does not check range, so an unknown number becomes an
                                    // unnamed enum value.
                                    BlasterType = (BlasterTypeEnum)int.Parse(reader.ReadLine());
                                    HasArmour = bool.Parse(reader.ReadLine());
                                    HasAutoInjector = bool.Parse(reader.ReadLine());
                                    PlayerWorld = int.Parse(reader.ReadLine());
                                    HasVisitedShop = bool.Parse(reader.ReadLine());
                                    HasTakenDamage = bool.Parse(reader.ReadLine());
                                    HasTakenHack = bool.Parse(reader.ReadLine());
                                    HasHackedTerminal = bool.Parse(reader.ReadLine());
                                    HasCollectedFroot = bool.Parse(reader.ReadLine());
                                    HasLevelledUp = bool.Parse(reader.ReadLine());
                                    HasBeenGassed = bool.Parse(reader.ReadLine());
                                    HasBeenInLava = bool.Parse(reader.ReadLine());
                                    HasBeenInThorns = bool.Parse(reader.ReadLine());
                                    HasBeenInAcid = bool.Parse(reader.ReadLine());
                                    HasBeenInGoo = bool.Parse(reader.ReadLine());
                                    HasBeenZapped = bool.Parse(reader.ReadLine());
                                    HasBeenSpiked = bool.Parse(reader.ReadLine());
                                    HasCollectedSecret = int.Parse(reader.ReadLine());
                                    HasCollectedCoin = bool.Parse(reader.ReadLine());
                                    HasFiredWeapon = bool.Parse(reader.ReadLine());
                                }
                            }
                            catch (Exception)
                            {
                            }
                        });
                }


                
                // Check to see whether the unlocks exists.
                if (PlayerStatHolder.SaveDevice.FileExists(PlayerStatHolder.containerName, PlayerStatHolder.fileName_unlocks))
                {
                    // Load the file.
                    PlayerStatHolder.SaveDevice.Load(PlayerStatHolder.containerName, PlayerStatHolder.fileName_unlocks,
                        delegate(Stream stream)
                        {
                            // Read the data from the file when the action executes.
                            try
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    // Reads one integer per line until the end of the stream; a
                                    // bad line ends the read through the catch, keeping the
                                    // entries added before it.
                                    while (!reader.EndOfStream)
                                    {
                                        SecretUnlocks.Add(int.Parse(reader.ReadLine()));
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        });
                }



                // Check to see whether the enemy unlocks exists.
                if (PlayerStatHolder.SaveDevice.FileExists(PlayerStatHolder.containerName, PlayerStatHolder.fileName_unlockEnemies))
                {
                    // Load the file.
                    PlayerStatHolder.SaveDevice.Load(PlayerStatHolder.containerName, PlayerStatHolder.fileName_unlockEnemies,
                        delegate(Stream stream)
                        {
                            // Read the data from the file when the action executes.
                            try
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    while (!reader.EndOfStream)
                                    {
                                        // byte.Parse rejects anything outside 0 to 255, so such a
                                        // line ends the read the same way.
                                        EnemyUnlocks.Add(byte.Parse(reader.ReadLine()));
                                    }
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
        /// Skipped in challenge mode so a challenge run cannot change the normal unlock file.
        /// SecretUnlocks is enumerated inside the delegate rather than copied at call time.
        /// </summary>
        public void SaveUnlocks()
        {
            if (ChallengeModeActive)
                return;
            if ((PlayerStatHolder.SaveDevice != null) && PlayerStatHolder.SaveDevice.IsReady)
            {
                PlayerStatHolder.SaveDevice.SaveAsync(PlayerStatHolder.containerName, PlayerStatHolder.fileName_unlocks,
                    delegate(Stream stream)
                    {
                        // Write the data to the file when the action executes.
                        try
                        {
                            using (StreamWriter write = new StreamWriter(stream))
                            {
                                foreach (int i in SecretUnlocks)
                                {
                                    write.WriteLine(i);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
            }
        }

        /// <summary>
        /// Same pattern as SaveUnlocks for EnemyUnlocks, written to its own file and skipped in
        /// challenge mode.
        /// </summary>
        public void SaveEnemyUnlocks()
        {
            if (ChallengeModeActive)
                return;
            if ((PlayerStatHolder.SaveDevice != null) && PlayerStatHolder.SaveDevice.IsReady)
            {
                PlayerStatHolder.SaveDevice.SaveAsync(PlayerStatHolder.containerName, PlayerStatHolder.fileName_unlockEnemies,
                    delegate(Stream stream)
                    {
                        // Write the data to the file when the action executes.
                        try
                        {
                            using (StreamWriter write = new StreamWriter(stream))
                            {
                                foreach (byte i in EnemyUnlocks)
                                {
                                    write.WriteLine(i);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
            }
        }

        /// <summary>
        /// Works only in challenge mode. Each health pack used adds 35 to TotalTimeTaken before the
        /// best time is compared, so a total of 100.0 with 2 packs used becomes 170.0.
        /// </summary>
        public void SaveChallenge(int challenge, int healthPacksUsed)
        {

            if (!this.ChallengeModeActive)
                return;
            this.TotalTimeTaken += healthPacksUsed * 35;
            if (LowestTimeTaken < 0 || LowestTimeTaken > TotalTimeTaken)
                LowestTimeTaken = TotalTimeTaken;

            // The challenge number is appended to the base file name, giving each challenge its
            // own file that LoadChallenge builds the same way.
            string fileNameTimes = PlayerStatHolder.fileName_challengeMode;
            fileNameTimes += challenge.ToString();
            if ((PlayerStatHolder.SaveDevice != null) && PlayerStatHolder.SaveDevice.IsReady)
            {
                PlayerStatHolder.SaveDevice.SaveAsync(PlayerStatHolder.containerName, fileNameTimes,
                    delegate(Stream stream)
                    {
                        // Write the data to the file when the action executes.
                        try
                        {
                            using (StreamWriter write = new StreamWriter(stream))
                            {
                                // Doubles are written with the invariant culture so the decimal
                                // separator matches what LoadChallenge parses, whatever the system
                                // locale.
                                write.WriteLine(TotalTimeTaken.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                write.WriteLine(healthPacksUsed);
                                write.WriteLine(LowestTimeTaken.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
            }
        }


        /// <summary>
        /// The out values are zeroed first so they are assigned on every path. Returns false
        /// outside challenge mode, when the device is not ready, when the file is missing or when
        /// parsing fails.
        /// </summary>
        public bool LoadChallenge(int challenge, out double lastTimeTaken, out int healthPacks, out double bestTimeTaken)
        {
            double timeTaken = 0, bestTime = 0;
            int healthPacksUsed = 0;
            lastTimeTaken = timeTaken;
            healthPacks = healthPacksUsed;
            bestTimeTaken = bestTime;
            if (!this.ChallengeModeActive)
                return false;
            // Set inside the load delegate; the out values are copied only if it is true by the
            // time Load returns.
            bool bLoaded = false;
            string fileNameTimes = PlayerStatHolder.fileName_challengeMode;
            fileNameTimes += challenge.ToString();

            if ((PlayerStatHolder.SaveDevice != null) && PlayerStatHolder.SaveDevice.IsReady)
            {
                // Check to see whether the save exists.
                if (PlayerStatHolder.SaveDevice.FileExists(PlayerStatHolder.containerName, fileNameTimes))
                {
                    // Load the file.
                    PlayerStatHolder.SaveDevice.Load(PlayerStatHolder.containerName, fileNameTimes,
                        delegate(Stream stream)
                        {
                            // Read the data from the file when the action executes.
                            try
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    timeTaken = Double.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                                    healthPacksUsed = int.Parse(reader.ReadLine()); 
                                    bestTime = Double.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                                    bLoaded = true;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        });
                }
            }
            if (bLoaded)
            {
                lastTimeTaken = timeTaken;
                healthPacks = healthPacksUsed;
                bestTimeTaken = bestTime;
                // The stored best also becomes LowestTimeTaken, so the next SaveChallenge compares
                // its total against it.
                LowestTimeTaken = bestTime;
            }
            return bLoaded;
        }

        /// <summary>
        /// Skipped in challenge mode so the fixed challenge loadout never overwrites the normal
        /// save.
        /// </summary>
        public void SaveStats()
        {
            if (ChallengeModeActive)
                return;
            

            if ((PlayerStatHolder.SaveDevice != null) && PlayerStatHolder.SaveDevice.IsReady)
            {
                
                PlayerStatHolder.SaveDevice.SaveAsync(PlayerStatHolder.containerName, PlayerStatHolder.fileName_game,
                    delegate(Stream stream)
                    {
                        // Write the data to the file when the action executes.
                        try
                        {
                            // Must match the constructor's read order line for line. Bools are
                            // written as True or False, which bool.Parse reads back, and the
                            // blaster type as its integer.
                            using (StreamWriter write = new StreamWriter(stream))
                            {
                                write.WriteLine(PlayerLevel);
                                write.WriteLine(Experience);
                                write.WriteLine(ExperienceNeeded);
                                write.WriteLine(PointsToAllocate);
                                write.WriteLine(HealthPoints);
                                write.WriteLine(WeaponPoints);
                                write.WriteLine(ManaPoints);
                                write.WriteLine(JumpPoints);
                                write.WriteLine(Coins);
                                write.WriteLine(HealthPacks);
                                write.WriteLine(Fruits);
                                write.WriteLine((int)BlasterType);
                                write.WriteLine(HasArmour);
                                write.WriteLine(HasAutoInjector);
                                write.WriteLine(PlayerWorld);
                                write.WriteLine(HasVisitedShop);
                                write.WriteLine(HasTakenDamage);
                                write.WriteLine(HasTakenHack);
                                write.WriteLine(HasHackedTerminal);
                                write.WriteLine(HasCollectedFroot);
                                write.WriteLine(HasLevelledUp);
                                write.WriteLine(HasBeenGassed);
                                write.WriteLine(HasBeenInLava);
                                write.WriteLine(HasBeenInThorns);
                                write.WriteLine(HasBeenInAcid);
                                write.WriteLine(HasBeenInGoo);
                                write.WriteLine(HasBeenZapped);
                                write.WriteLine(HasBeenSpiked);
                                write.WriteLine(HasCollectedSecret);
                                write.WriteLine(HasCollectedCoin);
                                write.WriteLine(HasFiredWeapon);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
            }
        }

        /// <summary>
        /// Experience from level 1 through the end of the current level; at level 2 this is 750 +
        /// 1300 = 2050.
        /// </summary>
        public int TotalExperienceNeeded
        {
            get
            {
                return CalculateTotalExperience(PlayerLevel);
            }
        }
        /// <summary>
        /// Progress in the current level plus the full amounts of every completed level; at level 3
        /// with Experience 100 the result is 100 + 2050 = 2150.
        /// </summary>
        public int TotalExperienceGained
        {
            get
            {
                int experienceGained = Experience;
                if (PlayerLevel > 1)
                    experienceGained = Experience + CalculateTotalExperience(PlayerLevel - 1);
                return experienceGained;
            }
        }


        public bool IsMaxLevel
        {
            get
            {
                if (PlayerLevel == MaxPlayerLevel)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Sums the requirement of each level from 1 to nLevel: the first term is level nLevel's
        /// own amount and the loop adds levels 1 to nLevel - 1. For nLevel 3: 1850 + 750 + 1300 =
        /// 3900. For nLevel 1 or less the loop does not run, so 1 gives 750.
        /// </summary>
        public static int CalculateTotalExperience(int nLevel)
        {
            int total = ExperienceBase + (nLevel - 1) * ExperienceIncrement;
            for (int i = 1; i < nLevel; i++)
            {
                total += ExperienceBase + (i - 1) * ExperienceIncrement;
            }
            return total;
        }
        /// <summary>
        /// 100 plus 35 per health point, with 13 extra points at the cap; 17 points give 100 + 17 *
        /// 35 = 695.
        /// </summary>
        public int PlayerHealth
        {
            get
            {
                int healthPoints = HealthPoints;
                if (PlayerLevel == MaxPlayerLevel)
                    healthPoints += 13;
                return 100 + healthPoints * 35;
            }
        }
        /// <summary>
        /// 10 plus 9 per weapon point, with 8 extra points at the cap, then times 1.5 rounded for
        /// the upgraded blaster; 16 points give 154, or 231 upgraded.
        /// </summary>
        public int WeaponPower
        {
            get
            {
                int weaponPoints = WeaponPoints;
                if (PlayerLevel == MaxPlayerLevel)
                    weaponPoints += 8;
                int power = 10 + weaponPoints * 9;
                if (BlasterType == BlasterTypeEnum.Upgraded)
                    power = (int)Math.Round(power * 1.5f);
                return power;
            }
        }
        /// <summary>
        /// 0.25 * (1 + 0.0375 * (JumpPoints + 4) / 2); 0 points give 0.26875 and 20 points give
        /// 0.3625.
        /// </summary>
        public float JumpTime
        {
            get
            {
                float jumpTime = JumpPoints + 4;
                jumpTime = 1 + 0.0375f * jumpTime / 2;
                return 0.25f * jumpTime;
            }
        }
        /// <summary>
        /// 13000 plus 100 per (JumpPoints + 3), with 4 more at the cap; 0 points give 13300, the
        /// same as BaseMoveAcceleration.
        /// </summary>
        public float MoveAcceleration
        {
            get
            {
                float acceleration = (float)JumpPoints + 3;
                if (PlayerLevel == MaxPlayerLevel)
                    acceleration += 4;
                return 13000f + (acceleration) * 100f;
            }
        }
        public float BaseMoveAcceleration
        {
            get
            {
                return 13300f;
            }
        }

        /// <summary>
        /// Advances exactly one level per call, whatever the surplus experience.
        /// </summary>
        private void LevelUp()
        {
            if (PlayerLevel == MaxPlayerLevel)
                return;
            PlayerLevel++;
            if (PlayerLevel == MaxPlayerLevel)
            {
                // At the cap the bar is pinned to the last requirement so it reads full, and no
                // further experience is accepted.
                Experience = ExperienceNeeded;
            }
            else
            {
                // Surplus carries into the new level but is clamped below its requirement, so one
                // call never leaves enough for a second level. With Experience 900 of 750 the
                // result is level 2 with 150 of 1300; with 3000 of 750 the 2250 surplus is clamped
                // to 1299.
                Experience -= ExperienceNeeded;
                ExperienceNeeded += ExperienceIncrement;
                if (Experience >= ExperienceNeeded)
                    Experience = ExperienceNeeded - 1;
            }
            if (PlayerLevel != MaxPlayerLevel)
                PointsToAllocate += 2;
        }
        /// <summary>
        /// Returns true only when a level was gained; because LevelUp clamps the surplus, even a
        /// very large award raises the level by at most one per call.
        /// </summary>
        public bool AddExperience(int xp)
        {
            if (ChallengeModeActive)
                return false;
            if (PlayerLevel == MaxPlayerLevel)
                return false;
            bool bLevelledUp = false;
            Experience += xp;
            if (Experience >= ExperienceNeeded)
            {
                LevelUp();
                bLevelledUp = true;
            }
            return bLevelledUp;
        }
        public bool HasPoints()
        {
            return PointsToAllocate > 0;
        }

        /// <summary>
        /// Sets the flag first, then overwrites the stats with a fixed level-35 loadout and sets
        /// every event flag. The unlock lists and the time fields are left as they are.
        /// </summary>
        public void SetChallengeStats()
        {
            this.ChallengeModeActive = true;
            PlayerLevel = 35;
            Experience = 0;
            ExperienceNeeded = ExperienceBase;
            PointsToAllocate = 0;
            HealthPoints = 17;
            WeaponPoints = 16;
            ManaPoints = 15;
            JumpPoints = 20;
            Coins = 0;
            HealthPacks = 6;
            Fruits = 0;
            BlasterType = BlasterTypeEnum.Basic;
            HasArmour = true;
            HasAutoInjector = false;
            HasVisitedShop = true;

            HasTakenDamage = true;
            HasTakenHack = true;
            HasHackedTerminal = true;
            HasCollectedFroot = true;
            HasLevelledUp = true;
            HasBeenGassed = true;
            HasBeenInLava = true;
            HasBeenInThorns = true;
            HasBeenInAcid = true;
            HasBeenInGoo = true;
            HasBeenZapped = true;
            HasBeenSpiked = true;
            HasCollectedSecret = 0;

            HasFiredWeapon = true;
            HasCollectedCoin = true;
            PlayerWorld = 7;
        }

    }
}
