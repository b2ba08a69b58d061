/*
 * Spine-Unity contracts for components that expose skeleton data, animation state and the
 * skeleton, plus delegates for mesh generation and bone updates. ISkeletonAnimation raises local,
 * world and complete update events.
 */
namespace Spine.Unity {
	public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

	public interface IHasSkeletonDataAsset {
		SkeletonDataAsset SkeletonDataAsset { get; }
	}

	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}

	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}

	public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;
		Spine.Skeleton Skeleton { get; }
	}
}
