/*
 * Spine skeleton animation contract exposing bone-update events, LateUpdate and its Skeleton.
 */
using Spine;

public interface ISkeletonAnimation
{
	event UpdateBonesDelegate UpdateLocal;
	event UpdateBonesDelegate UpdateWorld;
	event UpdateBonesDelegate UpdateComplete;

	void LateUpdate();
	Skeleton Skeleton { get; }
}
