/*
 * Frees memory on load by collecting garbage and unloading asset bundles and unused assets, then
 * destroys its own object.
 */
using System;
using UnityEngine;

public class AutoUnload : MonoBehaviour
{
	private void Awake()
	{
		GC.Collect();
		Singleton<AssetBundleManager>.Instance.UnloadBundles();
		Resources.UnloadUnusedAssets();
	}

	private void Start()
	{
		Destroy(this.gameObject);
	}
}
