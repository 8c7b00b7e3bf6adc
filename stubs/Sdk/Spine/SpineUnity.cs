// Stand-in for the Spine runtime's Unity part (spine-unity): SkeletonAnimation, which plays its AnimationState each
// frame by Time.deltaTime times its timeScale, SkeletonUtility with the bone objects it spawns, and the
// SkeletonDataAsset and AtlasAsset assets, whose files are not shipped (their skeleton is SkeletonData.Blank).
using Spine;
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject
{
    SkeletonData data;
    public SkeletonData GetSkeletonData(bool quiet) => data ??= SkeletonData.Blank();
}

public class AtlasAsset : ScriptableObject { }

public class SkeletonUtilityBone : MonoBehaviour
{
    public enum Mode { Follow, Override }
    public string boneName;
    public Mode mode;
}

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        Skeleton sk;
        AnimationState st;

        void Init()
        {
            if (sk != null) return;
            var data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : SkeletonData.Blank();
            sk = new Skeleton(data);
            st = new AnimationState(data);
        }
        public Skeleton skeleton { get { Init(); return sk; } }
        public Skeleton Skeleton => skeleton;
        public AnimationState state { get { Init(); return st; } }

        void Update() => state.Update(Time.deltaTime * timeScale);
    }

    public class SkeletonUtility : MonoBehaviour
    {
        public Transform boneRoot { get; private set; }

        /// Makes an object for each bone of the skeleton under a root object, in the bones' hierarchy.
        public GameObject SpawnHierarchy(SkeletonUtilityBone.Mode mode, bool pos, bool rot, bool sca)
        {
            var root = new GameObject("SkeletonUtility-Root");
            root.transform.SetParent(transform, false);
            boneRoot = root.transform;
            foreach (var b in GetComponent<SkeletonAnimation>().skeleton.data.Bones)
                if (b.parent == null) Spawn(b, boneRoot, mode);
            return root;
        }

        static void Spawn(Bone b, Transform parent, SkeletonUtilityBone.Mode mode)
        {
            var go = new GameObject(b.name);
            go.transform.SetParent(parent, false);
            var ub = go.AddComponent<SkeletonUtilityBone>();
            ub.boneName = b.name;
            ub.mode = mode;
            foreach (var c in b.children) Spawn(c, go.transform, mode);
        }
    }
}
