using UnityEngine;
using Steamworks;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Platforms
{
	/// <summary>
	/// Steam-backed platform. It resolves a per-account save folder, pulls and pushes Steam stats
	/// from Update, and forwards the Steam overlay state to the engine.
	/// </summary>
	public class SteamPlatform : Platform
	{
		//Our GameID
		private CGameID gameId;

		//Did we get the stats from Steam?
		private bool statsSuccesfullyPulled = false;

		//To test out Steam Stats, we should push new stats only after we've successfully requested latest ones  
		private bool needPullStats = false;
		/// <summary>
		/// Set by TriggerAchievement. It clears only once StoreStats accepts the request, and a
		/// push waits until stats have been pulled.
		/// </summary>
		private bool needPushStats = false;

		#region Callbacks
		//Callbacks for getting/setting stats and achievements
		//Creating a "Callback" is Steam's way of getting a response to particular function calls
		//These variables are our storage for those respons
		protected Callback<UserStatsReceived_t> userStatsReceived;
		protected Callback<UserStatsStored_t> userStatsStored;
		protected Callback<UserAchievementStored_t> userAchievementStored;
		protected Callback<GameOverlayActivated_t> gameOverlayAcivateCallback;
		#endregion

		private string saveDirectoryPath = string.Empty;

		public SteamPlatform()
		{
		}

		public sealed override string SaveDirectoryPath()
		{
			// The path is resolved once and then cached. An empty string means it has not been
			// resolved yet.
			if(saveDirectoryPath == string.Empty) {
				// 500 is the buffer size handed to Steam for the returned path.
				uint res = SteamApps.GetAppInstallDir(new AppId_t(Singleton<GameEngine>.Instance.SteamAppId()), out saveDirectoryPath, 500);
				// The result is unsigned, so this only catches zero, which means Steam gave no
				// directory. In that case the base platform path is used.
				if(res <= 0) {
					Debug.LogError("Could not get steam app install directory for Priravia.");
					saveDirectoryPath = base.SaveDirectoryPath();
				}
				else {
					// Saves are kept per Steam account, e.g. <install dir>/Saves/<steam id>.
					saveDirectoryPath += "/Saves/" + SteamUser.GetSteamID().m_SteamID;
				}
			}
			return saveDirectoryPath;
		}

		protected sealed override void Do1_Awake()
		{
			if(SteamManager.Initialized) {
				Debug.LogFormat("### SteamManager Initialized. Account: {0}. ###", SteamFriends.GetPersonaName());
			}
			else {
				Debug.LogWarning("### Awake - SteamManager Not Initialized ###");
			} 
		}
		
		protected void OnEnable()
		{
			if(SteamManager.Initialized) {
				gameId = new CGameID(SteamUtils.GetAppID());
				
				userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
				userStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
				userAchievementStored = Callback<UserAchievementStored_t>.Create(OnUserAchievementStored);
				gameOverlayAcivateCallback = Callback<GameOverlayActivated_t>.Create(OnGameOverlay);

				// Reset here so a push never runs on stale data after re-enabling.
				statsSuccesfullyPulled = false;
				needPullStats = true;
			}
			else {
				Debug.LogWarning("### OnEnable - SteamManager Not Initialized ###");
			} 
		}

		private void Update()
		{
			// A failed RequestCurrentStats or StoreStats keeps its flag set, so it is retried
			// every frame.
			if(SteamManager.Initialized) {
				//As this is demonstration code, we Pull in Update()
				//Typically, this would be done on Awake/Start/OnEnable
				if(needPullStats)
					needPullStats = !SteamUserStats.RequestCurrentStats();
				
				//As this is demonstration code, we Push in Update()
				//Typically, this would be done on events, such as Achievement Completions, or level loads/ends		
				if(statsSuccesfullyPulled && needPushStats)
					needPushStats = !SteamUserStats.StoreStats();
			}
			else {
				Debug.LogWarning("### Update - SteamManager Not Initialized ###");
			} 
		}


		private void OnUserStatsReceived(UserStatsReceived_t pCallback)
		{
			if(SteamManager.Initialized) {
				// Callbacks for other app IDs are ignored.
				if(pCallback.m_nGameID == (ulong)gameId) {
					if(pCallback.m_eResult == EResult.k_EResultOK) {
						Debug.Log("### Pulled stats from Steam. ###");
						statsSuccesfullyPulled = true;

						//If we are just pulling this info for the first time, check to see if any Achievements have already been unlocked
						Achievement.CheckForUnlockedAchievements();
					}
					else {
						Debug.LogWarningFormat("### Failed to pull stats from Steam: {0} ### ", pCallback.m_eResult);
					}
				}
			}
			else {
				Debug.LogWarning("### OnUserStatsReceived - SteamManager Not Initialized ###");
			} 
		}

		private void OnUserStatsStored(UserStatsStored_t pCallback)
		{
			if(pCallback.m_nGameID == (ulong)gameId) {
				if(pCallback.m_eResult == EResult.k_EResultOK) {
					Debug.Log("### Succesfully pushed stats to Steam. ###");
				}
				else if(pCallback.m_eResult == EResult.k_EResultInvalidParam) {
					Debug.LogError("### Some stats failed to validate during push to Steam. They've been reverted. ###");
					// One or more stats were over the allowed limit
					// Refresh what we've got!
					UserStatsReceived_t rec = new UserStatsReceived_t {
						m_eResult = EResult.k_EResultOK,
						m_nGameID = (ulong) gameId
					};
					// Reruns the received handler with a made-up OK result, so unlocked
					// achievements are rechecked against the values Steam reverted to.
					OnUserStatsReceived(rec);
				}
				else {
					Debug.LogErrorFormat("### Failed to push stats to Steam: {0}. ###", pCallback.m_eResult);
				}
			}
		}

		private void OnUserAchievementStored(UserAchievementStored_t pCallback)
		{
			if(pCallback.m_nGameID == (ulong)gameId) {
				// A max progress of zero means a full unlock rather than a progress update.
				if(pCallback.m_nMaxProgress == 0) {
					Debug.LogFormat("### Achievement unlocked pushed to Steam: {0}. ###", pCallback.m_rgchAchievementName);
				}
				else {
					Debug.LogFormat("### Achievement progress pushed to Steam: {0} - {1}/{2}. ###", pCallback.m_rgchAchievementName, pCallback.m_nCurProgress, pCallback.m_nMaxProgress);
				}
			}
		}

		private void OnGameOverlay(GameOverlayActivated_t callback)
		{
			// The flag is a byte, and any nonzero value means the overlay opened.
			if(callback.m_bActive == 0) {
				Singleton<GameEngine>.Instance.OnGameOverlay(false);
			}
			else {
				Singleton<GameEngine>.Instance.OnGameOverlay(true);
			}
		}

		public sealed override bool IsAchievementAlreadyUnlocked(Achievement achievement)
		{
			bool unlocked = false;
			// If Steam cannot report the achievement, it is treated as still locked.
			if(!SteamUserStats.GetAchievement(achievement.Name, out unlocked)) {
				Debug.LogWarningFormat("### Failed to pull Achievement: {0}. ###", achievement.Name);
			}

			return unlocked;
		}

		public sealed override void TriggerAchievement(Achievement achievement)
		{
			SteamUserStats.SetAchievement(achievement.Name);
			// Only marks the stats dirty. The actual push happens in Update after a successful
			// pull.
			needPushStats = true;
			Debug.LogFormat("### Achievement Unlocked: {0}. Will push to Steam. ###", achievement.Name);
		}


	}
}
