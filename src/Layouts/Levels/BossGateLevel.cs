/*
 * Keeps the level's portals shut until all four gate locks have finished moving. At layout init it
 * takes the first four objects tagged "Moving Platform" and subscribes to each one's StopMoving
 * event. Each time a lock stops, every lock is checked. Once all have moved and none is still
 * moving, the switches are disabled, the portals are refreshed, the gate tag is triggered and the
 * camera shakes.
 */
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
	public class BossGateLevel : Level
	{
		private const string GATE_TAG = "gate";
		private const int GATE_LOCK_COUNT = 4;

		private bool gateOpened;
		private TranslatingObject[] gateLocks = new TranslatingObject[GATE_LOCK_COUNT];

		public BossGateLevel(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings)
		{
		}
        protected sealed override void Do3_InitLayout()
        {
			gateOpened = false;

			GameObject[] lockGameObjects = GameObject.FindGameObjectsWithTag("Moving Platform");
			for (int i = 0; i < GATE_LOCK_COUNT; i++)
			{
				// Indexing throws if fewer than four tagged objects exist; any extras are ignored,
				// and which four are taken depends on the order FindGameObjectsWithTag returns.
				gateLocks[i] = lockGameObjects[i].GetComponent<TranslatingObject>();
				gateLocks[i].MoveTo.StopMoving += OnGateLockStopMoving;
			}
		}
		public override bool PortalOpen(int index)
		{
			return base.PortalOpen(index) && gateOpened;
		}

		private void OnGateLockStopMoving()
		{
			// Returns early while any lock has not yet moved or is still moving, so the gate opens
			// only when the last lock stops.
			foreach (TranslatingObject gateLock in gateLocks)
				if (!gateLock.Moved || gateLock.MoveTo.Moving)
					return;
			
			foreach (Switch switchComp in Trigger<Switch>.Instances)
				switchComp.EffectEnabled = false;

			gateOpened = true;
			Portal.UpdatePortals();
			Triggerable.TriggerObjectsWithTags(GATE_TAG);
			MainCamera.Instance.Shake(1f, 1);
		}
	}
}
