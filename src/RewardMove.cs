/*
 * Flies a particle effect from its start position toward a target offset by the main camera. When
 * Update sees playback begin in the idle state, it sets a clamped duration and starts UpEffect.
 * UpEffect waits _upTime and then runs MoveEffect along an arched path. Stopping the particles
 * early, or arriving, resets the position and state through ValueInit.
 */
using UnityEngine;
using System.Collections;

public class RewardMove : MonoBehaviour {
	public float _upTime = 1f;
	public Vector3 _startPosition;
	public Vector3 _targetPosition;
	public float _moveSpeed;
	public float _maxHeight;
	public float _minTime;
	public float _maxTime;

	Vector3 _originPosition;
	ParticleSystem _ps;
	string _state;
	float _duration;
	GameObject mainCamera;
	Vector3 _cameraTargetPosition;
	float _cameraMaxHeight;
	// Use this for initialization
	void Start () {
	}

	void Awake()
	{
		_ps = gameObject.GetComponent<ParticleSystem>();
		
		if (_ps != null) {
			_ps.Stop();
			_ps.Clear();
		}
		
		transform.localPosition = _startPosition;
		
		ValueInit();
	}
	
	// Update is called once per frame
	void Update () {
		if (_ps != null)
		{
			if (_ps.isPlaying && _state == "idle")
			{
				ValueInit();
				
				_state = "move";
				// Duration is distance divided by speed, clamped to the range from _minTime to
				// _maxTime. For example, distance 10 at speed 5 gives 2, which a 0.5 to 1 range
				// clamps to 1.
				_duration = Vector3.Distance(_ps.transform.position, _cameraTargetPosition) / _moveSpeed;
				
				if (_duration > _maxTime)
					_duration = _maxTime;
				else if (_duration < _minTime)
					_duration = _minTime;
				StartCoroutine(UpEffect());
			}
			
			if (!_ps.isPlaying && _state != "idle")
			{
				StopAllCoroutines();
				
				ValueInit();
			}
		}
	}
	
	IEnumerator UpEffect()
	{
		yield return new WaitForSeconds(_upTime);
		
		StartCoroutine(MoveEffect());
	}
	
	IEnumerator MoveEffect()
	{
		float timeStamp = Time.time;
		// Arc height is half the gap between _maxHeight and the current world y. It is applied
		// through a sine that is 0 at both ends and peaks mid-flight.
		Vector3 bending = Vector3.up * (_maxHeight - transform.position.y) / 2;		
		_originPosition = transform.position;
		
		while (Time.time < timeStamp + _duration)
		{
			Vector3 currentPos = Vector3.Lerp(_originPosition, _cameraTargetPosition, (Time.time - timeStamp) / _duration);
			currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / _duration) * Mathf.PI);
			currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / _duration) * Mathf.PI);
			currentPos.z += bending.z * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / _duration) * Mathf.PI);
			
			transform.position = currentPos;
			
			yield return new WaitForSeconds(0.01f);
		}
		MoveEnd();
	}
	
	void MoveEnd()
	{
		if (_ps != null)
		{
			_ps.Stop();
			_ps.Clear();
			_state = "idle";
		}
		ValueInit();
	}
	
	void ValueInit()
	{
		_state = "idle";
		_duration = 0f;	
		transform.localPosition = _startPosition;
		mainCamera = GameObject.Find("Main Camera");
		if (mainCamera != null)
		{
			// The target keeps _targetPosition's z but shifts x and y by the camera's position at
			// the time of the reset, so it follows where the camera was.
			_cameraTargetPosition = _targetPosition + new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y, 0);
			_cameraMaxHeight = _maxHeight + mainCamera.transform.position.y;
		}
		else
		{
			Debug.LogError("Can't find main camera");
		}		
	}
}
