/*
 * Builds data lazily: the first read, and any read while the value is null, calls CreateData.
 * Assigning Data notifies observers, while Reset clears the value silently.
 */
using Core;
using UnityEngine;

namespace Pirates.Managers.Proxy {
	public abstract class TroopsProxy<T> : Observable, ITroopsProxy<T> {
		private T _data;

		protected abstract T CreateData();

		public T Data {
			get{ 
				if( this._data == null ) {
					this._data = this.CreateData();
				}

				return this._data;
			}
			set {
				this._data = value;
				this.SetChanged();
			}
		}

		public void Reset() {
			// No SetChanged here. Observers are not told, and the next read rebuilds the data.
			this._data = default(T);
		}
	}
}
