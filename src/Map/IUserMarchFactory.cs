/*
 * Events for march changes; slot count, add and remove events each carry an int.
 */
using System;

namespace Map
{
	public interface IUserMarchFactory
	{
		event Action CHANGE;
        event Action<int> SLOT_COUNT_CHANGED;
        event Action<int> SLOT_REMOVE;
        event Action<int> SLOT_ADD;
        event Action HERO_CHANGED;
        event Action SELFT_BASE_IN_BATTLE;
	}
}
