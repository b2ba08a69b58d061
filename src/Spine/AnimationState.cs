/*
 * Spine contracts for constraints that carry an update order, and for objects backed by a resource
 * from the rendering runtime.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}

	/// <summary>Spine objects that implement this interface use a RendererObject, an object from the rendering
	/// runtime that exists outside of the Spine runtime. This could be a texture, an atlas etc.</summary>
	public interface IHasRendererObject {
		object RendererObject { get; }
	}
}
