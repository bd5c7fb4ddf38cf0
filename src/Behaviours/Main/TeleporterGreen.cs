/*
 * A green teleporter type; it can only target another green teleporter.
 */
namespace Priravia.Behaviours.Main {
	public class TeleporterGreen : Teleporter<TeleporterGreen> { }
}
