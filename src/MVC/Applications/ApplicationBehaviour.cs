/*
 * Turns application lifecycle calls (pause, resume, start, quit, focus) into events. Each public
 * method calls a protected virtual On...Event hook, which invokes the matching OneListener.
 * Subclasses can override either the public method or the hook to change when listeners fire. The
 * add and remove of each event go straight to its listener object, which is created once per
 * instance and never replaced.
 */
using MVC.Initializations;
using System;

namespace MVC.Applications
{
    public class ApplicationBehaviour : IInitialize, IApplication
	{
		private readonly OneListener _pauseListener = new OneListener();
		private readonly OneListener _resumeListener = new OneListener();
		private readonly OneListener _startListener = new OneListener();
		private readonly OneListener _quitListener = new OneListener();
		/// <summary>
		/// Focus is the only event that carries a value: the new focus state, passed unchanged to
		/// subscribers.
		/// </summary>
		private readonly OneListener<bool> _focusListener = new OneListener<bool>();

		public event Action PAUSE { add { _pauseListener.Add(value); } remove { _pauseListener.Remove(value); } }
		public event Action RESUME { add { _resumeListener.Add(value); } remove { _resumeListener.Remove(value); } }
		public event Action START { add { _startListener.Add(value); } remove { _startListener.Remove(value); } }
		public event Action QUIT { add { _quitListener.Add(value); } remove { _quitListener.Remove(value); } }
		public event Action<bool> FOCUS { add { _focusListener.Add(value); } remove { _focusListener.Remove(value); } }

		public virtual void Pause() { OnPauseEvent(); }
		public virtual void Resume() { OnResumeEvent(); }
		public virtual void Start() { OnStartEvent(); }
		public virtual void Quit() { OnQuitEvent(); }
		public virtual void Focus(bool focus) { OnFocusEvent(focus); }
		
		public override void Dispose () { }
		
		protected virtual void OnPauseEvent() { _pauseListener.Invoke(); }
		protected virtual void OnResumeEvent() { _resumeListener.Invoke(); }
		protected virtual void OnStartEvent() { _startListener.Invoke(); }
		protected virtual void OnQuitEvent() { _quitListener.Invoke(); }
		protected virtual void OnFocusEvent(bool focus) { _focusListener.Invoke(focus); }
	}
}
