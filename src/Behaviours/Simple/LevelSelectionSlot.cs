/*
 * Binds a map slot to a Level by looking up its serialized world number and level name in the
 * current story during Awake. Each found level is stored in a shared dictionary so that
 * GetSlotForLevel can reach the slot. Entries are removed only by ClearSlotCollection. The tagged
 * light child starts inactive until ActivateChild turns it on.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Engine.Core; // Level, GameEngine
using Priravia.Engine.Save; // OptionsData
using Priravia.Engine.Tools; // ChildExtensions

namespace Priravia.Behaviours.Simple
{
    public class LevelSelectionSlot : MonoBehaviour
    {
        private static readonly Dictionary<Level, LevelSelectionSlot> levelSlots = new Dictionary<Level, LevelSelectionSlot>(330);

        public static LevelSelectionSlot GetSlotForLevel(Level level)
        {
            LevelSelectionSlot slot = null;
            // TryGetValue leaves slot null when the level has no registered slot.
            levelSlots.TryGetValue(level, out slot);
            return slot;
        }

        public static void ClearSlotCollection()
        {
            levelSlots.Clear();
        }


        private GameObject activatableChild = null;
        private Light levelLight = null;

        private Level theLevel = null;

        // settings
        [SerializeField, Range(1, 4), Tooltip("World number, from 1 to 4.")]
        private int world = 1;
        [SerializeField, Tooltip("Level name in the code, value can be '1', '3b' or '10babb' for exemple.")]
        private string level = "1";


        public Color Color
        {
            // levelLight stays null when the level was not found in Awake.
            get { return levelLight.color; }
        }

        protected void Awake()
        {
            // Needs the GameEngine singleton and its current story to be ready before this slot
            // wakes.
            theLevel = Singleton<GameEngine>.Instance.CurrentStory[world][level];
            activatableChild = this.GetChildWithTag("LightChild").gameObject;
            activatableChild.SetActive(false);

            if (theLevel != null)
            {
                // Dictionary.Add throws if another slot already registered the same level, for
                // example after a reload without ClearSlotCollection.
                levelSlots.Add(theLevel, this);
                // The light is a second LightChild-tagged object nested inside the first.
                levelLight = activatableChild.transform.GetChildWithTag("LightChild").GetComponent<Light>();
                // With advanced lighting turned off, the light object is disabled while the child
                // around it stays usable.
                if (!OptionsData.Settings.AdvancedLighting)
                    levelLight.gameObject.SetActive(false);
            }
            else
                Debug.LogError("Error on LevelSelectionSlot : The level " + world + "-" + level + " doesn't exist in that story.");
        }

        public void ActivateChild()
        {
            activatableChild.SetActive(true);
        }

    } // LevelSelectionSlot

} // Priravia.Behaviours.Simple
