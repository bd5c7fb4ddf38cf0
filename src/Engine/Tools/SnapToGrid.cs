/*
 * An empty MonoBehaviour whose only member is an explicit empty constructor.
 */
using UnityEngine;
using Priravia.Engine.Options;

namespace Priravia.Engine.Tools
{
    public class SnapToGrid : MonoBehaviour
    {
        public SnapToGrid()
        {
        }
    }
}
