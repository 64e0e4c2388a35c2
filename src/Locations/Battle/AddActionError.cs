namespace Locations.Battle
{
    /// <summary>
    /// Why a fight refused a player action; Succsess (and Success) when it took it.
    /// </summary>
    public enum AddActionError
    {
        Succsess,
        Success = Succsess,
        NotImplemented,
        FightDisposed,
        NotAttacker,
        InvalidAction,
        InvalidCount,
        OutOfCount,
        AddActionAfterAvailableTime,
        ItemNotFound,
        ItemLocked,
        NoMoreItems,
        UncorrectPaidItemId,
        UnitLandingPlace,
        SpellLandingPlace,
        HeroNotFound,
        HeroTargetNotFound,
        HeroTargetWasSetup,
    }
}
