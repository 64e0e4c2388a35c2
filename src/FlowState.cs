/*
 * Serializable per-clip settings read by AnimationMediator: a name, the Next clip to chain to, a
 * Loop flag, fade-in and fade-out durations, and a runtime Speed that scales those durations.
 */
using UnityEngine;
using System;

[Serializable]
public class FlowState {
	[SerializeField]
    private bool _loop;

	[SerializeField]
    private string _next;

	[SerializeField]
    private string _name;

	[SerializeField]
	public float DurationIn = float.NaN;

	[SerializeField]
	public float DurationOut = float.NaN;

	/// <summary>
	/// Not serialized, so it starts at 1 and changes only at runtime through Speed.
	/// </summary>
	private float _speed = 1f;
	
	public FlowState(string name = "default") {
		_name = name;
	}

	public float DurationInSpeed {
		get {
			// Scaled by Speed, so 0.6 at speed 2 gives 0.3; at speed 0 the quotient is infinite
			// and the raw DurationIn is returned.
			float value = DurationIn / Speed;
			if (float.IsNaN(value) || float.IsInfinity(value)) {
				return DurationIn;
			}

			return value;
		}
	}

	public float DurationOutSpeed {
		get {
			float value = DurationOut / Speed;
			if (float.IsNaN(value) || float.IsInfinity(value)) {
				return DurationOut;
			}
			
			return value;
		}
	}

	public string Name {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}

	public bool Loop {
		get {
			return _loop;
		}
		set {
			_loop = value;
		}
	}

	public string Next {
		get {
			return _next;
		}
		set {
			_next = value;
		}
	}

	public float Speed {
		get {
			return _speed;
		}
		set {
			_speed = value;
		}
	}
}
