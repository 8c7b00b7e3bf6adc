/*
 * Preloads skeleton data for each assigned asset, one asset per frame. It then logs the total
 * time, which includes those frame waits. Null entries are skipped but still take a frame.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using static _Datatable;

public class SkeletonContainer : Singleton<SkeletonContainer>
{
	public SkeletonDataAsset[] m_SkeletonDataAssets;
	IEnumerator Start()
	{
		Stopwatch sw = new Stopwatch();
		sw.Start ();
		for (int i = 0; i < m_SkeletonDataAssets.Length; ++i) 
		{
			if (m_SkeletonDataAssets[i] != null)
				m_SkeletonDataAssets[i].GetSkeletonData(false);
			yield return null;
		}
		sw.Stop ();	
		Debug.LogWarning("Skeleton GetSkeltonDatas loading Time :" + sw.Elapsed);
	}
}
