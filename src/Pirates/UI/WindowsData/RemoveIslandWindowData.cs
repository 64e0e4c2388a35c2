using Pirates.Managers;
using Pirates.Tutorial;
using Pirates.UI.Views;

namespace Pirates.UI.WindowsData
{
	/// <summary>
	/// Remove island window data.
	/// </summary>
	public class RemoveIslandWindowData : WindowData
	{
		/// <summary>
		/// This is the action the popup runs when the player confirms clearing. It may be null, and
		/// the mediator then only closes.
		/// </summary>
		private RemoveIslandCallBack _confirmCallBack;

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="Pirates.UI.WindowsData.RemoveIslandWindowData"/> remove island window data.
		/// </summary>
		/// <param name="confirmCallback">Confirm callback.</param>
		public RemoveIslandWindowData(RemoveIslandCallBack confirmCallback)
		{
			_confirmCallBack = confirmCallback;
		}

		/// <summary>
		/// Gets the confirmation action back.
		/// </summary>
		/// <value>The confirmation action back.</value>
		public RemoveIslandCallBack ConfirmActionBack
		{
			get { return _confirmCallBack; }
		}
	}
}
