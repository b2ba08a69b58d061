/*
 * Spine mixing options: which pose to blend from, and whether mixing in or out.
 */
namespace Spine {
	public enum MixPose {
		Setup,
		Current,
		CurrentLayered
	}

	public enum MixDirection {
		In, Out
	};
}
