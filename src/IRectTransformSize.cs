/*
 * Internal contract exposing a maximum size delta as a Vector2.
 */
using UnityEngine;

interface IRectTransformSize
{	
	Vector2 GetMaxSizeDelta();
}
