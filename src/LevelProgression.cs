/*
 * Tracks which of the nine levels are completed and unlocked. At Start, DetermineUnlockedLevels
 * unlocks everything when no save system is enabled or the save marks all levels unlocked;
 * otherwise it reads each level's finished flag from the save into completedLevels and, in Sequels
 * mode, unlocks the sequels configured for each completed level, while LevelPacks mode adds none.
 * Start then snapshots levelSequels and unlockedLevels as defaults, so the defaults include
 * whatever the save unlocked.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelProgression : MonoBehaviour
{
	public enum UnlockTypes {
		/// <summary>
		/// Numbering starts at 1, so Sequels is 2 and no member has the value 0.
		/// </summary>
		LevelPacks = 1,
		Sequels
	};

	[System.Serializable]
	public class LevelPack {
		public List<GameLevel> levels;
	}

	[System.Serializable]
	public class LevelSequels {
		public GameLevel finishedLevel;
		public GameLevel[] subsequentLevels;
	}

	BuiltLevels builtLevels;
	public UnlockTypes unlockingType = UnlockTypes.LevelPacks;
	/// <summary>
	/// Each entry maps one finished level to the levels it unlocks; GetSequelsFromLevel uses only
	/// the first entry for a given level.
	/// </summary>
	public List<LevelSequels> levelSequels = new List<LevelSequels>();

	public List<GameLevel> unlockedLevels = new List<GameLevel>();

	public List<GameLevel> completedLevels = new List<GameLevel>();

	private List<LevelSequels> defaultLevelSequels = new List<LevelSequels>();
	private List<GameLevel> defaultUnlockedLevels = new List<GameLevel>();


	//
	// Returns array of levels available from param
	// level being finished. Returns null if no 
	// subsequent levels available.
	//
	public GameLevel[] GetSequelsFromLevel(GameLevel lvl) {
		foreach(LevelSequels levelSequels_ in levelSequels) {
			if(levelSequels_.finishedLevel == lvl) {
				return levelSequels_.subsequentLevels;
			}
		}

		return null;
	}

	void DetermineUnlockedLevels() {
		SaveGameSystem saveGameSystem = FindObjectOfType<SaveGameSystem>();
		// The enabled check uses whichever SaveGameSystem FindObjectOfType finds, while the
		// finished flags below are read through the SaveGameSystem singleton.
		if(!saveGameSystem || !saveGameSystem.saveSystemEnabled) {
			// Savegame system disabled or not defined, unlock everything
			UnlockAllLevels();
		}
		else if(saveGameSystem && saveGameSystem.allLevelsUnlocked) {
			UnlockAllLevels();
		}
		else {
			// finished levels queried from SaveGameSystem
			GameLevel[] levelsToQuery = {
				GameLevel.Candy,
				GameLevel.Elevator,
				GameLevel.ForestCabin,
				GameLevel.ForestLog,
                GameLevel.NightBedroom,
				GameLevel.Science,
				GameLevel.Shuttle,
				GameLevel.Synth,
				GameLevel.WaterSub
			};
			
			int numFinished = 0;
			foreach(GameLevel gl in levelsToQuery) {
				bool finished = SingletonMonoBehaviour<SaveGameSystem>.Instance.GetFinishedLevel(gl);
				if(finished) {
					numFinished++;
					
					// The guard keeps completedLevels free of duplicates when the inspector
					// already lists a finished level.
					if(!completedLevels.Contains(gl)) {
						completedLevels.Add(gl);
					}
				}
			}

			switch(unlockingType) {

            case UnlockTypes.Sequels:
                // Sequels are unlocked for every entry in completedLevels, including ones set in
                // the inspector rather than read from the save; a level with no configured sequels
                // is skipped. Example: a Candy entry listing Synth and Science adds both unless
                // already unlocked.
                foreach (GameLevel completedLevel in completedLevels) {
                    if (completedLevels.Contains (completedLevel)) {
                    
                        GameLevel[] sequels = GetSequelsFromLevel (completedLevel);
                        if(null == sequels) {
                            continue; // no more levels to add for this level completion
                        }

                        foreach (GameLevel sequel in sequels) {
                            if (!unlockedLevels.Contains (sequel)) {
                                unlockedLevels.Add (sequel);
                            }
                        }
                    } else {
                        completedLevels.Add (completedLevel);
                        GameLevel[] sequels = GetSequelsFromLevel (completedLevel);

                        foreach (GameLevel sequel in sequels) {
                            if (!unlockedLevels.Contains (sequel)) {
                                unlockedLevels.Add (sequel);
                            }
                        }
                    }
                }
                break;
		
            default:
                break;
            }
        }
    }

    //
    // Put every level in the unretrieved state open
    //
    void UnlockAllLevels() {
        // Appends all nine levels without checking what is already listed; LevelIsUnlocked only
        // tests membership, so repeats do not change its answer.
        unlockedLevels.Add( GameLevel.Candy );
        unlockedLevels.Add( GameLevel.Elevator );
        unlockedLevels.Add( GameLevel.ForestCabin );
        unlockedLevels.Add( GameLevel.ForestLog );
        unlockedLevels.Add( GameLevel.NightBedroom );
        unlockedLevels.Add( GameLevel.Science );
        unlockedLevels.Add( GameLevel.Shuttle );
        unlockedLevels.Add( GameLevel.Synth );
        unlockedLevels.Add( GameLevel.WaterSub );
    }

    public bool LevelIsUnlocked(GameLevel lvl) {
        if (unlockedLevels.Contains (lvl)) {
            return true;
        } else {
            return false;
        }
    }

    // Call only in-editor
    public void RecalculateDefaultLevels() {
        // Copies the lists, not the LevelSequels objects inside them, so editing an entry's fields
        // also changes the default.
        defaultLevelSequels = new List<LevelSequels>( levelSequels );
        defaultUnlockedLevels = new List<GameLevel>( unlockedLevels );
    }

    // Call only in editor
    public void ResetProgressionToDefault() {
        Debug.Log("Resetting progression to default...");

        // Clears completed and unlocked levels and restores levelSequels from the snapshot taken
        // by RecalculateDefaultLevels.
        completedLevels.Clear();
        levelSequels = new List<LevelSequels>( defaultLevelSequels );
        unlockedLevels.Clear();
    }

    public bool FinishingLevelFinishesGame(GameLevel lvl) {

        // check if we already have finished the game
        bool finishedGame = SingletonMonoBehaviour<SaveGameSystem>.Instance.GetBool("DATA_FINISHED_GAME_ONCE");

        // Once the finished-game flag is saved, no level counts as the ending.
        if(finishedGame) {
            // Don't treat it as ending, even if it is
            return false;				
        }

        List<GameLevel> levelsToUnlock = new List<GameLevel> (); // Temporary list
        levelsToUnlock.Add (GameLevel.Candy);
        levelsToUnlock.Add (GameLevel.Elevator);
        levelsToUnlock.Add (GameLevel.ForestCabin);
        levelsToUnlock.Add (GameLevel.ForestLog);
        levelsToUnlock.Add (GameLevel.NightBedroom);
        levelsToUnlock.Add (GameLevel.Science);
        levelsToUnlock.Add (GameLevel.Shuttle);
        levelsToUnlock.Add (GameLevel.Synth);
        levelsToUnlock.Add (GameLevel.WaterSub);

        int compLevelsCount = completedLevels.Count;

        // Removes each completed level from the nine; completed entries outside them are ignored
        // by Remove. Example: with eight completed and only WaterSub left, finishing WaterSub
        // returns true and any other level false; with two or more left the result is false.
        for (int i = 0; i < compLevelsCount; i++) {
            levelsToUnlock.Remove (completedLevels [i]);
        }

        if(levelsToUnlock.Count == 1 && lvl == levelsToUnlock[0]) {
            return true;
        } else {
            return false;
        }
    }


	void Start () {
		builtLevels = GetComponent<BuiltLevels>();
	
		DetermineUnlockedLevels();			
		RecalculateDefaultLevels();
	}
}
