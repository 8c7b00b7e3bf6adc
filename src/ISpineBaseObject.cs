/*
 * Spine object contract: snapshot setting, handlers for animation complete and animation events,
 * and PlayAni and AddAni calls that return a bool result.
 */
using Spine;

public interface ISpineBaseObject 
{
	void SetSnapShot(SpineData _snapShot);
	void OnAniComplete(AnimationState state, int trackIndex, int loopCount);
	void OnAniEvent(AnimationState state, int trackIndex, Event e);
	bool PlayAni(SpineData _data,string _name, bool bLoop = true, bool _reset = true);
	bool AddAni(SpineData _data, string _name, bool bLoop, float delay = 0);
}
