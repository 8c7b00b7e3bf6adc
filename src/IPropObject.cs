/*
 * Board prop contract: access to property data, grid positioning, collisions and turn updates
 * returned as Coroutines, state changes with a callback, and access to its Transform, GameObject
 * and current tile.
 */
using System;
using UnityEngine;

public interface IPropObject
{
	PropProperty GetPorpProperty();
	void SetPropData(PropProperty _data);
	Vector3 GetPosition(int gridX,int gridY );
	void InitWithData();
	Coroutine Collide(PropProperty _target, Action _endCollBack = null);
	Coroutine CollideActionFriend(PropActor friend,Action _endCollBack = null);
	void RemoveObject();
	Coroutine UpdateTurn();
	bool IsMoveable();
	void Stun();
	void SpeedUp();
	void SetStateChageCallBack(Action<PropState> _callback);
	void ChangeState(PropState state, bool ForceSet = false);
	Coroutine InvokeSlide();
	Transform GetTransform();
	GameObject GetGameObject();

	TileObject GetCurrentTile();
}
