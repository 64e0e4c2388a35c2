using System;
using System.Collections.Generic;

namespace Tasks
{
	public class Task<T> : Task, ITask, ITask<T>
	{
	
		public Task() : base()
		{
		
		}
		
		public T Result { get; set; }
		
		private readonly OneListener<ITask<T>> _completeListener = new OneListener<ITask<T>>();
	    //Событие, работает как односторонний обработчик/посредник между несколькими объектами, не стоит на него навешивать несколько объектов
		public event Action<ITask<T>> Complete { add { _completeListener.Add(value); } remove { _completeListener.Remove(value); } }
		
		//onComplete - метод является частью механизмов/инфраструктуры Tasks, его переопределять не нужно.
		//copmleteListener использует для обработки задач продолжения
		internal override void OnComplete ()
		{


            try
			{	
				_completeListener.Invoke(this);
			}
			catch(Exception exception)
			{
				// Without a Logger the exception is swallowed; completion still finishes.
				if (Logger != null)
                    Logger.Exception (exception);
			}
			finally
			{
				_completeListener.RemoveAll();
			}
		}
	}
}
