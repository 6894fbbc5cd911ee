namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the tween should play.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Tween in reverse.
		/// </summary>

		Reverse = -1,

		/// <summary>
		/// Either forward or reverse depending on the current state.
		/// </summary>

		Toggle = 0,

		/// <summary>
		/// Tween forward.
		/// </summary>

		Forward = 1
	}

	/// <summary>
	/// What to do when a tween's game object is disabled and later re-enabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// If the tween is already playing, then do nothing.
		/// </summary>

		DoNothing,

		/// <summary>
		/// Enable the game object, reset, then begin playing the tween.
		/// </summary>

		EnableThenPlay,

		/// <summary>
		/// Re-enables the tween, causing it to continue where it left off.
		/// </summary>

		IgnoreDisabledState
	}

	/// <summary>
	/// What to do once the tween completes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Disables the game object once the tween reaches the opposite end.
		/// </summary>

		DisableAfterReverse = -1,

		/// <summary>
		/// Do nothing once the tween ends.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disables the game object if the tween is playing in forward direction.
		/// </summary>

		DisableAfterForward = 1,
	}
}
