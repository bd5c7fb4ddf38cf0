/*
 * A purple teleporter type; it can only target another purple teleporter.
 */
namespace Priravia.Behaviours.Main {
	public class TeleporterPurple : Teleporter<TeleporterPurple> { }
}
