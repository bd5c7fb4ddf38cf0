/*
 * Platform using every base default, including no achievement support.
 */
using UnityEngine;

namespace Priravia.Engine.Platforms
{
	public class DefaultPlatform : Platform { }
}
