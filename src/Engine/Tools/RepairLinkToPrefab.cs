/*
 * An empty MonoBehaviour whose only member is an explicit empty constructor.
 */
using UnityEngine;

namespace Priravia.Engine.Tools
{
    public class RepairLinkToPrefab : MonoBehaviour
    {
        public RepairLinkToPrefab()
        {
        }
    }
}
