namespace Animations
{
	/// <summary>
	/// Something that moves on when time passes; Tween is advanced by its owner each frame.
	/// </summary>
	public interface IAnimatable
	{
		void AdvanceTime(float time);
	}
}
