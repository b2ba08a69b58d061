/*
 * A Spine object that is advanced through a parameterless Update call.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}
