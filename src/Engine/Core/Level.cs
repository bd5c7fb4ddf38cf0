/*
 * Describes one playable level and ties it into the level graph, its sound setup, its save
 * progress and its play cycle. Each constructor registers the level with its World and links it
 * both ways to its previous levels, which builds the NextLevels lists and the direction map used
 * to move between levels in the menu. A level that is not available in the menu is a later part of
 * a multi-part level: it shares the first part's timer and save record. The base layout drives
 * Do2_InitLayout and OnCutsceneComplete, while LevelStarted, PortalReached, LevelComplete and
 * ContinuePressed must run in that order, each guarded by a LevelState transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Options;
using Priravia.Engine.Platforms;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Engine.Core
{
	public class Level : GameStartedLayout, IDictionaryValue<string>
	{
		protected const string TIMER_PANEL_PREFAB = "Prefabs/Basic/TimerPanel";

		private TimerPanel timerPanel;

		/// <summary>
		/// Filled from both sides: this level's previous list grows in AddPreviousLevels, and its
		/// next list grows when a later level names this one as previous.
		/// </summary>
		private readonly List<Level> nextLevels = new List<Level>();
		private readonly List<Level> prevLevels = new List<Level>();
		/// <summary>
		/// One target level per direction; the first registration wins and later ones only log a
		/// warning.
		/// </summary>
		private readonly Dictionary<Direction, Level> navigation = new Dictionary<Direction, Level>();

		public Level( World world, string levelName, LevelLink2D[] prevLevels, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings, bool isAvailableInMenu = true )
		{
			World = world;
			LevelName = levelName;
			// Read before world.AddLevel, so it equals the number of levels registered earlier;
			// the demo navigation uses it as this level's index in World.
			LevelNo = world.LevelCount;
			// levelName needs at least one character or Substring throws; for example "A3" gives
			// ZoneId "A" and NumerInZone "3", and "A" alone gives an empty NumerInZone.
			ZoneId = levelName.Substring( 0, 1 );
			NumerInZone = levelName.Substring( 1 );
			IsIncludedInDemo = isIncludedInDemo;
			ScoreSettings = scoreSettings;
			IsAvailableInMenu = isAvailableInMenu;

			world.AddLevel( this );

			// Each flag depends on whether the runtime type's non-public CutsceneScript or
			// InGameDialogScript method passes IsOverride.
			HasInnerCutscene = GetType().GetMethod( "CutsceneScript", BindingFlags.Instance | BindingFlags.NonPublic ).IsOverride();
			HasInGameDialog = GetType().GetMethod( "InGameDialogScript", BindingFlags.Instance | BindingFlags.NonPublic ).IsOverride();

			PlayerJumpStyle = soundSettings.PlayerJumpStyle ?? string.Empty;

			// Names are expanded into world-specific paths, for example NormalMusic "Theme" in
			// world 2 becomes "Music/World2/Theme"; a null name stays null.
			NormalMusic = soundSettings.NormalMusic != null ? "Music/World" + WorldNo + "/" + soundSettings.NormalMusic : null;
			NormalAmbiance = soundSettings.NormalAmbiance != null ? "Ambiance/World" + WorldNo + "/" + soundSettings.NormalAmbiance : null;
			// Only a null snapshot falls back to "Menu"; an empty one becomes just "World2" in
			// world 2.
			NormalSnapshot = soundSettings.NormalSnapshot != null ? "World" + WorldNo + soundSettings.NormalSnapshot : "Menu";

			CutsceneMusic = soundSettings.CutsceneMusic != null ? "Music/World" + WorldNo + "/" + soundSettings.CutsceneMusic : null;
			CutsceneAmbiance = soundSettings.CutsceneAmbiance != null ? "Ambiance/World" + WorldNo + "/" + soundSettings.CutsceneAmbiance : null;
			CutsceneSnapshot = soundSettings.CutsceneSnapshot != null ? "World" + WorldNo + soundSettings.CutsceneSnapshot : "Menu";

			Position = new Vector2();

			// Read-only views over the private lists, so they show links added later without
			// allowing outside edits.
			PrevLevels = this.prevLevels.AsReadOnly();
			NextLevels = nextLevels.AsReadOnly();

			// Must run before the branch below, which reads PrevLevels[0].
			AddPreviousLevels( prevLevels );

			LoadTimer = new PauseTimer( 1f );

			if( IsAvailableInMenu )
			{
				FirstPart = this;

				LevelTimer = new CutsceneTimer( 1f );
			}
			else
			{
				// A later part needs at least one previous level, otherwise indexing throws; it
				// inherits the first part and its timer, so the time keeps running across parts.
				FirstPart = PrevLevels[0].FirstPart;

				LevelTimer = FirstPart.LevelTimer;
			}
		}

		public Level( World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings, bool isAvailableInMenu = true ) : this( world, levelName, new[] { prevLevel1 }, soundSettings, isIncludedInDemo, scoreSettings, isAvailableInMenu )
		{
		}

		public Level( World world, string levelName, LevelLink2D prevLevel1, LevelLink2D prevLevel2, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings, bool isAvailableInMenu = true ) : this( world, levelName, new[] { prevLevel1, prevLevel2 }, soundSettings, isIncludedInDemo, scoreSettings, isAvailableInMenu )
		{
		}

		public World World { get; private set; }
		public string LevelName { get; private set; }
		public int LevelNo { get; private set; }
		public string ZoneId { get; private set; }
		public string NumerInZone { get; private set; }
		public LevelScoreSettings ScoreSettings { get; private set; }
		public bool IsIncludedInDemo { get; private set; }
		public bool IsAvailableInMenu { get; private set; }
		public bool HasInnerCutscene { get; private set; }
		public bool HasInGameDialog { get; private set; }
		public bool InGameDialogComplete { get; private set; }
		public CutsceneLayout OuterCutscene { get; protected set; }

		public Vector2 Position { get; set; }
		public string PlayerJumpStyle { get; private set; }

		public virtual string NormalMusic { get; private set; }
		public virtual string NormalAmbiance { get; private set; }
		public string NormalSnapshot { get; private set; }
		public virtual string CutsceneMusic { get; private set; }
		public virtual string CutsceneAmbiance { get; private set; }
		public string CutsceneSnapshot { get; private set; }

		public IList<Level> PrevLevels { get; private set; }
		public IList<Level> NextLevels { get; private set; }
		public Level FirstPart { get; private set; }

		public Timer LevelTimer { get; private set; }
		public Timer LoadTimer { get; private set; }

		public int NextLevelCount
		{
			get
			{
				return nextLevels.Count;
			}
		}

		public int PrevLevelCount
		{
			get
			{
				return prevLevels.Count;
			}
		}

		public string ZoneName
		{
			get
			{
				return World.GetZoneName( ZoneId );
			}
		}

		public override string LayoutName
		{
			get
			{
				// For example story "S", difficulty "N", world 2 and level "A3" give "Level S N
				// 2-A3".
				return "Level " + StoryString + " " + GameEngine.Instance.DifficultyString + " " + WorldNo + "-" + LevelName;
			}
		}

		public string PreviewAnimName
		{
			get
			{
				return StoryString + "_" + GameEngine.Instance.DifficultyString + "_" + WorldNo + "_" + LevelName;
			}
		}

		public string TmpPreviewAnimName
		{
			get
			{
				// Same as PreviewAnimName but with the difficulty fixed to "N".
				return StoryString + "_N_" + WorldNo + "_" + LevelName;
			}
		}

		public string LevelSelectionName
		{
			get
			{
				return Lang.GetString( ZoneName ) + " " + NumerInZone;
			}
		}

		public string CommonDialogName
		{
			get
			{
				return "Level " + StoryString + " " + WorldNo + "-" + LevelName + " D";
			}
		}

		public string ShortName
		{
			get
			{
				return WorldNo + "-" + LevelName;
			}
		}

		public string DebugName
		{
			get
			{
				return StoryString + " " + WorldNo + "-" + LevelName;
			}
		}

		public virtual bool IsLastLevelOfStory
		{
			get { return false; }
		}

		public virtual bool IsBossLevel
		{
			get { return false; }
		}

		public bool HasOuterCutscene
		{
			// Also requires the overridable PlayOuterCutscene to agree, so a subclass can skip a
			// cutscene that is assigned.
			get { return OuterCutscene != null && PlayOuterCutscene(); }
		}

		public int WorldNo
		{
			get { return World.WorldNo; }
		}

		public string ChapterName
		{
			get { return World.ChapterName; }
		}

		public Story Story
		{
			get { return World.Story; }
		}

		public string StoryString
		{
			get { return Story.StoryString; }
		}

		public int StoryIndex
		{
			get { return Story.StoryIndex; }
		}

		public override bool Coop
		{
			get { return Story.Coop; }
		}

		/// <summary>
		/// Switches to the cutscene sound only while ShouldPlayCutscene holds, which is false after
		/// a restart; OnCutsceneComplete then sets the normal sound directly.
		/// </summary>
		public sealed override string Music
		{
			get { return ShouldPlayCutscene() ? CutsceneMusic : NormalMusic; }
		}

		public sealed override string Ambiance
		{
			get { return ShouldPlayCutscene() ? CutsceneAmbiance : NormalAmbiance; }
		}

		public override string Snapshot
		{
			get { return ShouldPlayCutscene() ? CutsceneSnapshot : NormalSnapshot; }
		}

		public DifficultyData SaveData
		{
			// Always read through FirstPart, so every part of a multi-part level shares one
			// progress record for the current mode.
			get { return FirstPart.DoGetSaveData( GameEngine.Instance.HardcoreMode ); }
		}

		/// <summary>
		/// Each link is recorded on both levels: this level reaches the previous one via
		/// link.Inverse, and the previous one reaches this level via link.Direction. A level
		/// already listed is skipped with an error, so repeated calls cannot create duplicate
		/// edges.
		/// </summary>
		public void AddPreviousLevels( params LevelLink2D[] prevLevels )
		{
			foreach( var link in prevLevels )
			{
				if( !this.prevLevels.Contains( link.Level ) )
				{
					this.prevLevels.Add( link.Level );
					AddNavigation( link.Inverse, link.Level );

					link.Level.nextLevels.Add( this );
					link.Level.AddNavigation( link.Direction, this );
				}
				else
				{
					Debug.LogError( "Level " + link.Level.DebugName + " is already registered as a previous level for level " + DebugName );
				}
			}
		}

		public virtual bool PlayOuterCutscene()
		{
			return true;
		}

		public bool CanSpawnBou()
		{
			return !( Coop || WorldNo == 4 );
		}

		public DifficultyData GetSaveData( bool hardcore )
		{
			return FirstPart.DoGetSaveData( hardcore );
		}

		private DifficultyData DoGetSaveData( bool hardcore )
		{
			// Progress is indexed by save slot, story, world, level name and hardcore flag.
			return ProgressData.Instance[GameEngine.Instance.SaveSlot][StoryIndex][WorldNo][LevelName][hardcore];
		}

		public string GetKey()
		{
			return LevelName;
		}

		public bool IsUnlocked()
		{
			return SaveData.unlocked;
		}

		public bool IsComplete()
		{
			return SaveData.complete;
		}

		public bool CanDisplayInMenu()
		{
			// Visible only when it is a menu level, allowed in the current demo or full build, and
			// either unlocked or the game runs in preview mode.
			return IsAvailableInMenu && ( IsIncludedInDemo || !GameEngine.Instance.IsDemo ) && ( GameEngine.Instance.IsPreview || IsUnlocked() );
		}

		/// <summary>
		/// True when every menu-visible next level is unlocked; in the demo it is always true.
		/// </summary>
		public bool AllPortalsExplored()
		{
			if( !GameEngine.Instance.IsDemo )
			{
				foreach( Level level in NextLevels )
				{
					if( level.IsAvailableInMenu && !level.IsUnlocked() )
					{
						return false;
					}
				}
			}

			return true;
		}

		public void AddNavigation( Direction direction, Level level )
		{
			// A null or None direction adds nothing, which is how LevelLink2D(level) creates a
			// link with no navigation.
			if( direction != null && direction != Direction.None )
			{
				if( !navigation.ContainsKey( direction ) )
				{
					navigation.Add( direction, level );
				}
				else
				{
					Debug.LogWarning( DebugName + " already has a navigation link in direction " + direction.Name + "." );
				}
			}
		}

		public void GenerateImplicitNavigation()
		{
			Direction.GenerateImplicitDirections( navigation );
		}

		public Level GetLevelInDirection( Direction direction )
		{
			// In the demo the stored map is ignored: Left and Right step through World by index to
			// the nearest demo level, and every other direction gives null.
			if( GameEngine.Instance.IsDemo )
			{
				if( direction == Direction.Left )
				{
					return GetPreviousDemoLevel();
				}
				if( direction == Direction.Right )
				{
					return GetNextDemoLevel();
				}
				return null;
			}

			Level level = null;
			// TryGetValue leaves level null when no link exists in that direction.
			navigation.TryGetValue( direction, out level );
			return level;
		}

		protected int ExitPortalIndex()
		{
			// Falls back to 0, the first next level, when there is no first player or that player
			// has no exit portal.
			return Player.FirstPlayer()?.ExitPortal?.Index ?? 0;
		}

		public Level GetPreviousDemoLevel()
		{
			for( int i = LevelNo - 1; i >= 0; --i )
			{
				Level level = World[i];
				if( level.IsIncludedInDemo )
				{
					return level;
				}
			}

			return null;
		}

		public Level GetNextDemoLevel()
		{
			for( int i = LevelNo + 1; i < World.LevelCount; ++i )
			{
				Level level = World[i];
				if( level.IsIncludedInDemo )
				{
					return level;
				}
			}

			return null;
		}

		/// <summary>
		/// Picks the next level by the exit portal index; for example with two next levels, index 1
		/// gives NextLevels[1] and index 2 gives null.
		/// </summary>
		private Level GetNextLevel()
		{
			if( GameEngine.Instance.IsDemo )
			{
				return GetNextDemoLevel();
			}

			int index = ExitPortalIndex();
			if( index < NextLevels.Count )
			{
				return NextLevels[index];
			}
			
			return null;
		}

		protected int IndexOfPreviousLayoutInNextLevels()
		{
			int index = -1;

			Layout layout = GameEngine.Instance.PreviousLayout;
			if( layout is Level )
			{
				index = NextLevels.IndexOf( ( Level )layout );
			}

			return index;
		}

		/// <summary>
		/// True on a restart or when the previous layout is any part of the same multi-part level,
		/// which keeps the shared timer from being reset as a new level.
		/// </summary>
		protected bool CommingFromSameLevel()
		{
			if( GameEngine.Instance.LayoutRestarted )
			{
				return true;
			}

			Layout layout = GameEngine.Instance.PreviousLayout;
			return layout is Level && ( ( Level )layout ).FirstPart == FirstPart;
		}

		protected sealed override void Do2_InitLayout()
		{
			LoadTimer.Start();
			LevelTimer.Reset( !CommingFromSameLevel() );
			
			SpeedrunManager.Instance.OnLevelStart();

			GravitySwitch.InvertGravity = false;
			HiddenBlocksFader.Instance.ResetToMin();
			GameEngine.Instance.CurrentPlayerJumpStyle = PlayerJumpStyle;

			// Only a fresh entry clears the flag, so a restart does not replay a dialog that was
			// already completed.
			if( HasInGameDialog && !GameEngine.Instance.LayoutRestarted )
			{
				InGameDialogComplete = false;
			}

			// A new panel is made on each init; it appears now only with the speedrun timer
			// option, otherwise LevelStarted shows it.
			timerPanel = CreateUiObject( TIMER_PANEL_PREFAB ).GetComponent<TimerPanel>();
			if( OptionsData.Settings.SpeedrunTimer )
			{
				timerPanel.FadeIn();
			}

			Do3_InitLayout();
		}


		protected virtual void Do3_InitLayout()
		{
		}

		protected sealed override void Do1_OnLayoutEnd()
		{
			SpeedrunManager.Instance.OnLevelEnd();

			MovingObject.ResetMovingObjectsCount();
			HiddenBlocksFader.Instance.ResetToMin();
			InvertableSceneryFader.Instance.ResetToMin();
			Do2_OnLayoutEnd();
		}

		protected virtual void Do2_OnLayoutEnd()
		{
		}

		protected override bool ShouldPlayCutscene()
		{
			return HasInnerCutscene && !GameEngine.Instance.LayoutRestarted;
		}

		protected sealed override void OnCutsceneComplete()
		{
			Player.ActivatePlayers();

			GameEngine.Instance.CurrentMusic = NormalMusic;
			GameEngine.Instance.CurrentAmbiance = NormalAmbiance;

			SpeedrunManager.Instance.OnCutsceneComplete();
			Do1_OnCutsceneComplete();

			// The dialog runs as a coroutine so play continues while it is running.
			if( HasInGameDialog && !InGameDialogComplete )
			{
				StartCoroutine( StartInGameDialog() );
			}
		}

		protected virtual void Do1_OnCutsceneComplete()
		{
		}

		/// <summary>
		/// Replays each instruction of the subclass script, then lets Bou follow the player if it
		/// still exists and waits 1.5 seconds. The flag is set only after that wait, so if the
		/// script has not finished it can start again.
		/// </summary>
		private IEnumerator<object> StartInGameDialog()
		{
			foreach( object instruction in InGameDialogScript() )
			{
				yield return instruction;
			}

			if( !Bou.Destroyed )
			{
				Bou.Instance.FollowPlayer();
			}

			yield return CutsceneTimer.WaitFor( 1.5f );

			// If OnlyPlayDialogOnce is false the flag stays false, and the dialog plays again
			// after the next cutscene.
			InGameDialogComplete = OnlyPlayDialogOnce();
		}

		protected virtual IEnumerable<object> InGameDialogScript()
		{
			yield break;
		}

		protected virtual bool OnlyPlayDialogOnce()
		{
			return true;
		}

		public void LevelStarted()
		{
			// Starts the level once, only when ChangeLevelState accepts the move from
			// CutsceneComplete; the shared timer starts here, not at init.
			if( LevelState != LevelState.LevelStarted && ChangeLevelState( LevelState.CutsceneComplete, LevelState.LevelStarted ) )
			{
				OnLevelStarted();
				Portal.UpdatePortals();
				LevelTimer.Start();
				timerPanel.FadeIn();
			}
		}

		protected virtual void OnLevelStarted()
		{
		}

		public void PortalReached()
		{
			if( ChangeLevelState( LevelState.LevelStarted, LevelState.PortalReached ) )
			{
				LevelTimer.Stop();

				Level level = GetNextLevel();
				// Progress is saved only on leaving the whole multi-part level, that is when there
				// is no next level or the next level starts a new first part; moving to a later
				// part saves nothing.
				if( level == null || level.FirstPart != FirstPart )
				{
					float time = LevelTimer.TimeSinceStarted;

					DifficultyData saveData = SaveData;
					saveData.complete = true;

					// The secret star counts as collected when the level has one and no
					// Collectable triggers remain.
					if( !saveData.collectablePickedUp && FirstPart.ScoreSettings.SecretStar && Trigger<Collectable>.Instances.IsEmpty() )
					{
						saveData.collectablePickedUp = true;
					}

					// A negative best time means none has been recorded, for example -1 is
					// replaced by 35, and a best of 40 is replaced by 35.
					if( time < saveData.bestTime || saveData.bestTime < 0f )
					{
						saveData.bestTime = time;
					}

					// Checked against the new best time, so a run that only matches an older best
					// still sets the flag; with limit 30 and best 28 it becomes true.
					if( !saveData.timeAttackComplete && saveData.bestTime <= FirstPart.ScoreSettings.TimeLimit )
					{
						saveData.timeAttackComplete = true;
					}

					// The next level is unlocked only if this one is unlocked, and its story is
					// marked outdated only when that state really changes.
					if( saveData.unlocked && level != null )
					{
						DifficultyData nextLevelSaveData = level.SaveData;
						if( !nextLevelSaveData.unlocked )
						{
							nextLevelSaveData.unlocked = true;
							level.Story.MarkAsOutdated();
						}
					}

					// Finishing the story in normal mode unlocks the first level of the same story
					// in hardcore mode.
					if( IsLastLevelOfStory && !GameEngine.Instance.HardcoreMode )
					{
						Story.FirstLevel().GetSaveData( true ).unlocked = true;
					}

					// A world counts as complete at the end of the story or when the next level
					// lies in another world.
					if( IsLastLevelOfStory || level != null && level.World != World )
					{
						Achievement.WorldCompleteCDW( Coop, GameEngine.Instance.HardcoreMode, WorldNo ).Unlock( null );
					}

					World.AllNormalStarsAchievement();
					World.TimeAttackAchievement();
					Story.ExplorerDAchievement();
					Story.AllStarsDAchievement();
					Story.AllStarsAchievement();
					Story.TimeAttackAchievement();

					ProgressData.Instance.Save();
				}

				Do1_OnPortalReached();
			}
		}

		protected virtual void Do1_OnPortalReached()
		{
		}

		public void LevelComplete()
		{
			if( ChangeLevelState( LevelState.PortalReached, LevelState.LevelComplete ) )
			{
				Level level = GetNextLevel();
				// The story ending comes first; leaving a multi-part level opens the pause menu,
				// while a later part keeps its time and moves on directly through ContinuePressed.
				if( IsLastLevelOfStory )
				{
					GameEngine.Instance.GoToLayout( Coop ? GameEngine.Instance.layoutEndingM : GameEngine.Instance.layoutEndingS );
				}
				else if( level == null || level.FirstPart != FirstPart )
				{
					UpdatePauseMenu();
				}
				else
				{
					LevelTimer.SaveTimeSinceStarted();
					ContinuePressed();
				}
			}
		}

		/// <summary>
		/// Open only when every crystal and every special level trigger is triggered; a level with
		/// neither is always open.
		/// </summary>
		public virtual bool PortalOpen( int index )
		{
			foreach( Crystal crystal in Trigger<Crystal>.Instances )
			{
				if( !crystal.Triggered )
				{
					return false;
				}
			}

			foreach( SpecialLevelTrigger specialLevelTrigger in ListedMainBehaviourModule<SpecialLevelTrigger>.Instances )
			{
				if( !specialLevelTrigger.Triggered )
				{
					return false;
				}
			}

			return true;
		}

		public override void Do1_JumpPressed( int playerIndex )
		{
			Player.OnJumpPressed( playerIndex );
		}

		public sealed override void RestartLevelPressed()
		{
			// Skipping takes priority over restarting; the restart sound is replaced by the skip
			// sound while LevelState still has its default value.
			if( SkipInsteadOfRestart() )
			{
				Fabric.EventManager.Instance.PostEvent( "Sfx/Menu/Skip" );
				Do1_Skip();
			}
			else if( LevelRestartAuthorized() )
			{
				Fabric.EventManager.Instance.PostEvent( LevelState == default( LevelState ) ? "Sfx/Menu/Skip" : "Sfx/Menu/RestartLevel" );
				Do1_OnRestart();
				GameEngine.Instance.RestartLayout();
			}
		}

		protected virtual bool LevelRestartAuthorized()
		{
			return true;
		}

		protected virtual void Do1_OnRestart()
		{
		}

		protected virtual void Do1_Skip()
		{
		}

		public override void ContinuePressed()
		{
			// After completion this picks where to go: forced level selection, the next level or
			// its outer cutscene, the demo ending, or level selection. Otherwise it only affects a
			// paused game.
			if( LevelState == LevelState.LevelComplete )
			{
				if( ForceReturnToLevelSelection() )
				{
					GameEngine.Instance.GoToLevelSelection();
				}
				else
				{
					Level level = GetNextLevel();

					if( IsPauseMenuOpened() )
					{
						Fabric.EventManager.Instance.PostEvent( "Sfx/Menu/NextLevel" );
					}

					if( level != null )
					{
						GameEngine.Instance.GoToLayout( level.HasOuterCutscene ? level.OuterCutscene : level );
					}
					else if( GameEngine.Instance.IsDemo )
					{
						GameEngine.Instance.GoToLayout( GameEngine.Instance.layoutDemoEnding );
					}
					else
					{
						GameEngine.Instance.GoToLevelSelection();
					}
				}
			}
			else if( GameEngine.Instance.Pause )
			{
				PausePressed();
			}
		}

		protected virtual bool ForceReturnToLevelSelection()
		{
			return false;
		}

		public virtual void OnPlayerDeath()
		{
		}
	}

	/// <summary>
	/// A link from a previous level: Direction leads from that level to the new one, and Inverse
	/// leads back.
	/// </summary>
	public class LevelLink2D
	{
		public LevelLink2D( Level level, Direction direction, Direction inverse )
		{
			Level = level;
			Direction = direction;
			Inverse = inverse;
		}

		public LevelLink2D( Level level, Direction direction ) : this( level, direction, direction.Inverse )
		{
		}

		/// <summary>
		/// Uses Direction.None, so the previous level gets no navigation entry toward the new
		/// level.
		/// </summary>
		public LevelLink2D( Level level ) : this( level, Direction.None )
		{
		}

		public Level Level { get; private set; }
		public Direction Direction { get; private set; }
		public Direction Inverse { get; private set; }
	}

	/// <summary>
	/// Holds normal and hardcore values side by side; the selector properties pick one using the
	/// mode at the time of reading.
	/// </summary>
	public class LevelScoreSettings
	{
		public LevelScoreSettings( float normalTimeLimit, float hardcoreTimeLimit, int normalJumpCount, int hardcoreJumpCount, bool normalSecretStar = false, bool hardcoreSecretStar = false )
		{
			NormalTimeLimit = normalTimeLimit;
			HardcoreTimeLimit = hardcoreTimeLimit;
			NormalJumpCount = normalJumpCount;
			HardcoreJumpCount = hardcoreJumpCount;
			NormalSecretStar = normalSecretStar;
			HardcoreSecretStar = hardcoreSecretStar;
		}

		public float NormalTimeLimit { get; private set; }
		public float HardcoreTimeLimit { get; private set; }
		public int NormalJumpCount { get; private set; }
		public int HardcoreJumpCount { get; private set; }
		public bool NormalSecretStar { get; private set; }
		public bool HardcoreSecretStar { get; private set; }

		public float TimeLimit
		{
			get
			{
				return GameEngine.Instance.HardcoreMode ? HardcoreTimeLimit : NormalTimeLimit;
			}
		}

		public int JumpCount
		{
			get
			{
				return GameEngine.Instance.HardcoreMode ? HardcoreJumpCount : NormalJumpCount;
			}
		}

		public bool SecretStar
		{
			get
			{
				return GameEngine.Instance.HardcoreMode ? HardcoreSecretStar : NormalSecretStar;
			}
		}
	}
}
