/*
 * Wraps a legacy Unity Animation component so that clips can be played by name, chained into
 * sequences and faded into one another, with the end of each clip detected by hand every frame.
 * Awake caches the component's AnimationStates. Play picks a state, the matching FlowState and
 * either a cross-fade or a hard start, then sets the start position. LateUpdate compares elapsed
 * time against the clip's effective length. At the end it plays the flow's Next clip, restarts a
 * looping flow, or raises COMPLETE when no flow is set; Stop sets _lastTime and _lastPosition to
 * NaN, which switches this tracking off.
 */
using UnityEngine;
using System;
using System.Linq;

public class AnimationMediator : MonoBehaviour {
	/// <summary>
	/// Optional per-clip settings, matched to AnimationStates by Name; Awake resets the Speed of
	/// each non-null entry to 1.
	/// </summary>
	public FlowState[] FlowStates;

	[SerializeField]
	private Animation _animation;

	[SerializeField]
	private AnimationState[] _states;

	private AnimationState _currentState;

	private FlowState _currentFlow;

	private float _lastTime;//время запуска анимации

	/// <summary>
	/// Clip time at _lastTime; LateUpdate reads it again every frame, so the interval it checks is
	/// one frame long.
	/// </summary>
	private float _lastPosition;

	private float _lengthOffset;//смещение для анимации crossFade

	private bool _isPlay;

	private bool _isStop;

	/// <summary>
	/// Set true only at the end of Awake.
	/// </summary>
	internal bool isInitialized = false;

	private readonly OneListener _completeListener = new OneListener();//обработчик окончания анимации

	private readonly OneListener<AnimationMediator> _playAnimationListener = new OneListener<AnimationMediator>();

	/// <summary>
	/// Relayed by OnCallbackAnimationHendler, as OnCompleteanimationEvent below is relayed by
	/// OnCompleteAnimationHandler.
	/// </summary>
	private OneListener<String> OnCallbackAnimationEvent = new OneListener<string>();

	private OneListener<String> OnCompleteanimationEvent = new OneListener<string>();//анимация закончилась

	/// <summary>
	/// Raised in LateUpdate when a clip with no FlowState reaches its end, and in the PositionTime
	/// setter when a position overruns a chained clip before it moves on to Next.
	/// </summary>
	public event Action COMPLETE {
		add {
			_completeListener.Add(value);
		}
		remove {
			_completeListener.Remove(value);
		}
	}

	public event Action<AnimationMediator> PLAY {
		add {
			_playAnimationListener.Add(value);
		}
		remove {
			_playAnimationListener.Remove(value);
		}
	}

	public event Action<String> OnCallBackAnimationEvent {
		add {
			OnCallbackAnimationEvent.Add(value);
		}
		remove {
			OnCallbackAnimationEvent.Remove(value);
		}
	}

	public event Action<String> OnCompleteAnimationEvent {
		add {
			OnCompleteanimationEvent.Add(value);
		}
		remove {
			OnCompleteanimationEvent.Remove(value);
		}
	}

	private void Awake() {
		_isStop = true;//по пумолчанию анимация "стоит"

		if (_animation == null) {
			_animation = gameObject.GetComponent<Animation>();//попытаться получить компонент
		}

		if (_animation != null) {
			// Enumerating the Animation component yields its AnimationStates; the array is taken
			// once, so Play and Contains only see states present at Awake.
			_states = (from AnimationState animState in _animation select animState).ToList().ToArray();
		}
		else {
			_states = new AnimationState[0];//если компонента нет, то массив анимационных стейтов нулевой длины
		}

		if (FlowStates != null && FlowStates.Length > 0) {
			foreach (FlowState state in FlowStates) {
				if (state == null) {
					continue;
				}

				state.Speed = 1f;
			}
		}
		isInitialized = true;
	}

	//каждый кадр
	void LateUpdate () {
		// Если что-то играет, будем следить за завершением анимации
		if (_currentState != null && !float.IsNaN(_lastTime) && !float.IsNaN(_lastPosition)) {
			// Время в данный момент
			float curTime = Time.time;
			// Сколько прошло с момента запуска анимации
			float delta = curTime - _lastTime;
			// Длина всей анимации
			float animLength = Length - _lengthOffset - OutDuration;
			// With Length 2, _lengthOffset 0 and OutDuration 0.3, the end is at 1.7; from
			// _lastPosition 1.65 a 0.1 s frame gives 1.75, so the next clip starts at 0.05.
			// Subtracting OutDuration starts the switch early enough for the fade-out.
			if (_lastPosition + delta >= animLength) {
				if (_currentFlow != null) {
					float newPosition = (_lastPosition + delta) - animLength;
					// Next applies only when Loop is false; a looping flow replays its own clip
					// instead.
					if (_currentFlow.Next != null && !_currentFlow.Loop) {
						Play(_currentFlow.Next, newPosition);
					} 
					else if (_currentFlow.Loop) {
						Play(_currentFlow.Name, newPosition);
					} 
					else {
						// A flow that neither loops nor chains only resyncs here, and no COMPLETE
						// is raised for it.
						_lastPosition = NormalPositionTime;
						_lastTime = Time.time;
					}
				} 
				else {
					_lastPosition = NormalPositionTime;
					_lastTime = Time.time;

					OnCompleteAnimation();
				}
			} 
			else {
				// Resyncing every frame keeps delta to one frame and folds the clip time back into
				// one length through NormalPositionTime.
				_lastPosition = NormalPositionTime;
				_lastTime = Time.time;
			}
		}
	}

	public virtual AnimationState[] States {
		get {
			return _states;
		}
	}

	public virtual bool IsAnimation(string animationName) {
		return _currentState != null && _currentState.name == animationName;
	}

	public virtual AnimationState Current {
		get {
			return _currentState;
		}
	}

	/// <summary>
	/// Запустить анимацию
	/// </summary>
	/// <param name="animationName">название анимации</param>
	/// <param name="position">Начать анимацию с позиции</param>
	/// <param name="time">Время затухания анимации CrossFade</param>
	public virtual void Play(string animationName, float position = 0.0f, float time = float.NaN) {
		try {
			AnimationState animClip = _states.FirstOrDefault(a => a.name == animationName);

			if (animClip != null) {
				AnimationState oldClip = _currentState;
				// Read before _currentFlow is replaced, so this is the fade-out of the outgoing
				// clip, while the fade-in comes from the incoming flow.
				float durationOut = OutDuration;

				_currentState = animClip;
				_lastTime = Time.time;
				// Null when no FlowState has this name, which rules out cross-fading and makes
				// LateUpdate raise COMPLETE at the end instead of chaining.
				_currentFlow = FlowStates != null ? FlowStates.FirstOrDefault(f => f.Name == animationName) : null;
				_lengthOffset = 0f;

				// Если до этого уже играл другой аниматион, то нужно делать плавный переход
				if (oldClip != null && _currentFlow != null) {
					if (!IsNaNOrZero(_currentFlow.DurationInSpeed) || !IsNaNOrZero(durationOut)) {
						float durationIn = IsNaNOrZero(_currentFlow.DurationInSpeed) ? 0f : _currentFlow.DurationInSpeed;
						float durationOutN = IsNaNOrZero(durationOut) ? 0f : durationOut;

						// About half the fade-in is taken off the effective length; for example,
						// DurationInSpeed 0.4 gives an offset near 0.2 and a cross-fade of 0.4
						// plus the fade-out.
						_lengthOffset = durationIn / 1.99f;
						_animation.CrossFade(animationName, durationIn + durationOutN);
					} 
					else {
						if (oldClip != null) {
							// Rewinds the outgoing state before the hard switch.
							oldClip.time = 0f;
						}
						_animation.Play(animationName);
					}
				}
				else {// если до этого ничего не играло или играло, но нужно резко, то не создаем плавный переход
					if (oldClip != null) {
						oldClip.time = 0f;
					}
					_animation.Play(animationName);
				}				

				IsPlayed = true;
				
				OnPlayAnimation(this);

				// Assigned after the clip has started. An overrun on a non-looping chain passes
				// the remainder to Next through a nested Play, and _lastPosition then reads the
				// time of whichever clip ended up current.
				PositionTime = position;
				_lastPosition = PositionTime;
			} 
			else {
				// Если анимация не найдена, останавливаем проигрывание
				Stop();
			}
		}
		catch (Exception) {
		}
	}

	/// <summary>
	/// Позиция анимации
	/// </summary>
	public float PositionTime {
		get {
			if (_currentState != null) {
				return _currentState.time;
			}

			return float.NaN;
		}
		set {
			if (_currentState != null) {
				float healthValue = value;
				// Playback length in seconds; for example, length 3 at speed 1.5 gives 2.
				float curentAnimLength = _currentState.length / _currentState.speed;
				if (_currentFlow != null && _currentFlow.Next != null && !_currentFlow.Loop) {
					// Если последовательность анимации, то переходим на следующую
					if (healthValue > curentAnimLength) {
						float newPosition = healthValue - curentAnimLength;
						OnCompleteAnimation();
						Play(_currentFlow.Next, newPosition);
					} 
					else {
						_currentState.time = healthValue;
					}
				} 
				else {
					// Without a chain the position wraps; with a playback length of 2, a value of
					// 5 becomes 1.
					if (healthValue > curentAnimLength) {
						healthValue = healthValue % (_currentState.length / _currentState.speed);
					}
					_currentState.time = healthValue;
				}
			}
		}
	}

	/// <summary>
	/// Продолжительность анимации
	/// </summary>
	public float Length {
		get {
			if (_currentState != null) {
				// Seconds of real playback, so doubling speed halves it; NaN when no clip is
				// current.
				float duration = _currentState.length / _currentState.speed;
				return duration;
			}

			return float.NaN;
		}
	}

	/// <summary>
	/// Остановить анимацию
	/// </summary>
	public virtual void Stop() {
		// Has no effect unless IsPlayed, so calling it twice in a row does nothing the second
		// time.
		if (IsPlayed) {
			_animation.Stop();
			_currentState = null;
			_currentFlow = null;
			// NaN times switch off the tracking in LateUpdate until the next Play.
			_lastTime = float.NaN;
			_lastPosition = float.NaN;
			IsStoped = true;
			_lengthOffset = 0f;
		}
	}

	/// <summary>
	/// Проигрывается ли анимация
	/// </summary>
	public bool IsPlayed {
		get {
			return _isPlay;
		}
		set {
			// Setting either flag writes its complement into the other.
			_isPlay = value;
			_isStop = !value;
		}
	}

	/// <summary>
	/// Остановлена ли анимация
	/// </summary>
	public bool IsStoped {
		get {
			return _isStop;
		}
		set {
			_isStop = value;
			_isPlay = !value;
		}
	}

	/// <summary>
	/// Проверяет задана ли у анимации animationName
	/// </summary>
	public virtual bool Contains(string animationName) {
		// Null or empty names are rejected before the cached states are searched.
		return !string.IsNullOrEmpty(animationName) && _states.Any(s => s.name == animationName);
	}

	/// <summary>
	/// Обработчик окончания анимации
	/// </summary>
	protected void OnCompleteAnimation() {
		_completeListener.Invoke();
	}

	protected void OnPlayAnimation(AnimationMediator animationMediator) {
		_playAnimationListener.Invoke(animationMediator);
	}

	// Нормализованное значение времени, для непрерывного проигрывания
	private float NormalPositionTime {
		get {
			float length = Length;
			float currentPositionTime = PositionTime;
			// Subtracts whole lengths; Length 2 and clip time 5.3 give count 2 and a result of
			// 1.3.
			int count = (int)(currentPositionTime / length);
			float normalCurrentPositionTime = currentPositionTime - (length * count);

			return normalCurrentPositionTime;
		}
	}

	// Продолжительность плавного перехода дл animClip
	private float OutDuration {
		get {
			// Taken from the current flow and already divided by its Speed; an unset (NaN) or zero
			// value means no fade-out.
			if (_currentFlow != null && !IsNaNOrZero(_currentFlow.DurationOutSpeed)) {
				return _currentFlow.DurationOutSpeed;
			}

			return 0.0f;
		}
	}

	/// <summary>
	/// NaN is the FlowState default for an unset duration, so it is treated the same as zero.
	/// </summary>
	private bool IsNaNOrZero(float value) {
		return float.IsNaN(value) || value == 0f;
	} 

	/// <summary>
	/// Forwards value to the subscribers of OnCallBackAnimationEvent.
	/// </summary>
	public void OnCallbackAnimationHendler(string value) { 
		if (OnCallbackAnimationEvent != null) {
			OnCallbackAnimationEvent.Invoke(value);
		}
	}

	/// <summary>
	/// Forwards value to the subscribers of OnCompleteAnimationEvent.
	/// </summary>
	public void OnCompleteAnimationHandler(string value) {
		if (OnCompleteanimationEvent != null) {
			OnCompleteanimationEvent.Invoke(value);
		}
	}

	/// <summary>
	/// Updates every matching FlowState, which rescales its fade durations, and every matching
	/// AnimationState, which changes playback speed and so Length.
	/// </summary>
	public void SetStateSpeed(string stateName, float speed) {	
		if (FlowStates != null && FlowStates.Length > 0) {
			foreach (FlowState state in FlowStates) {
				if (state == null || state.Name != stateName) {
					continue;
				}

				state.Speed = speed;
			}
		}
		
		if (_states != null && _states.Length > 0) {
			foreach (AnimationState state in _states) {
				if (state == null || state.name != stateName) {
					continue;
				}
				
				state.speed = speed;
			}
		}
	}

	/// <summary>
	/// Each search keeps the last match and defaults to 1; a mismatch between the two is only
	/// logged, and the AnimationState speed is returned.
	/// </summary>
	public float GetStateSpeed(string stateName) {
		float flowStateSpeed = 1f;
		if (FlowStates != null && FlowStates.Length > 0) {
			foreach (FlowState state in FlowStates) {
				if (state == null || state.Name != stateName) {
					continue;
				}

				flowStateSpeed = state.Speed;
			}
		}

		float animatonStateSpeed = 1f;
		if (_states != null && _states.Length > 0) {
			foreach (AnimationState state in _states) {
				if (state == null || state.name != stateName) {
					continue;
				}
				
				animatonStateSpeed = state.speed;
			}
		}

		if (flowStateSpeed != animatonStateSpeed) {
			Debug.LogFormat("<color=olive><size=15><b>Not equals {0} {1}</b></size></color>", flowStateSpeed, animatonStateSpeed);
		}

		return animatonStateSpeed;
	}

	/// <summary>
	/// Returns the same array as States.
	/// </summary>
	public virtual AnimationState[] animationClips {
		get {
			return States;
		}
	}

	/// <summary>
	/// Acts only when clipName is the current clip. A looping flow whose Next is a known clip
	/// switches to it from position 0; otherwise playback stops.
	/// </summary>
	public virtual void Stop(string clipName) {
		if (_currentState != null && _currentState.name == clipName) {
			if (_currentFlow != null && _currentFlow.Loop && Contains(_currentFlow.Next)) {
				Play(_currentFlow.Next);
			} else {
				Stop();
			}
		}	
	}
}
