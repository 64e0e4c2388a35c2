/*
 * Game action kinds with explicit values. Members 1 to 23 run without gaps, several as an action
 * followed by its Cancel member one higher, e.g. Produce 5 and ProduceCancel 6; ConfirmationWindow
 * and DecreaseItemValue jump to 102 and 103, leaving a gap after Move.
 */
namespace Pirates.Types
{
    public enum GameActionType
    {
    	Undefined = 		0,
        ChangeLevel = 		1,        
        ChangeLevelCancel = 2,        
        ChangeType = 		3,
        ChangeTypeCancel = 	4,
        Produce = 			5,
        ProduceCancel = 	6,        
        Recover = 			7,
        RecoverCancel = 	8,        
        Lifetime = 			9,        
        Buy = 				10,
        Recharge = 			11,
        Reset = 			12,
        ChangeName = 		13,
        ChangeImage = 		14,
        ScoutAttak = 		15,
        Consumption = 		16,
        Complete = 			17,
        ClanPurchase = 		18,
        ClanBuy = 			19,
        Revive = 			20,
        AttackNpc  = 		21,
        CollectDeposit = 	22,
        Move = 				23,
        ConfirmationWindow = 	102,
        DecreaseItemValue =		103
    }
}
