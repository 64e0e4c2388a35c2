/*
 * Maps server error keys to client error commands and closes the connection on one kind of client
 * time error. Initialize registers one command type per key. Most location-changing actions
 * (buildings, units, spells, research and similar) map to ErrorRebootLocationCommand, while
 * avatar, name, revenge, scout and clan keys get their own commands. Default looks at an error
 * payload and closes the shared NetConnection when it is a string containing
 * EInvalidClientTimeDiff.
 */
using Injection;
using Net.Summary;

namespace Net
{
	public class ErrorListener : NetHandler
	{
		[Inject]
		private NetConnection _connection;

		protected override void Initialize ()
		{
			// Each Add pairs a key string with a command type through the NetHandler base, so a
			// key spelled differently here gets a different registration.
			this.Add<ErrorRebootLocationCommand>("buildingsMove");
			this.Add<ErrorRebootLocationCommand>("buildingBuild");
			this.Add<ErrorRebootLocationCommand>("buildingsUpgrade");
			this.Add<ErrorRebootLocationCommand>("buildingCancel");
			this.Add<ErrorRebootLocationCommand>("buildingRemove");
			this.Add<ErrorRebootLocationCommand>("buildingMode");
			this.Add<ErrorRebootLocationCommand>("buildingFinish");
			this.Add<ErrorRebootLocationCommand>("buildingUpgradeFinished");
			this.Add<ErrorRebootLocationCommand>("buildingRemoveFinished");
			this.Add<ErrorRebootLocationCommand>("buildingCollect");
			this.Add<ErrorRebootLocationCommand>("buildingChangeId");
			this.Add<ErrorRebootLocationCommand>("buildingBoost");
			this.Add<ErrorRebootLocationCommand>("unitsTrain");
			this.Add<ErrorRebootLocationCommand>("unitsTrainCancel");
			this.Add<ErrorRebootLocationCommand>("unitsTrainFinish");
			this.Add<ErrorRebootLocationCommand>("unitTrainFinished");
			this.Add<ErrorRebootLocationCommand>("spellCreate");
			this.Add<ErrorRebootLocationCommand>("spellCreateCancel");
			this.Add<ErrorRebootLocationCommand>("spellsCreateFinish");
			this.Add<ErrorRebootLocationCommand>("spellCreateFinished");
			this.Add<ErrorRebootLocationCommand>("researchStart");
			this.Add<ErrorRebootLocationCommand>("researchCancel");
			this.Add<ErrorRebootLocationCommand>("researchFinish");
			this.Add<ErrorRebootLocationCommand>("researchFinished");
			this.Add<ErrorRebootLocationCommand>("freeBuilder");
			this.Add<ErrorRebootLocationCommand>("clanUnitsRequest");
			this.Add<ErrorRebootLocationCommand>("clientTime");
			this.Add<ErrorChangeAvatarCommand>("changeIcon");
			this.Add<ErrorChangeNameCommand>("nameError");
			this.Add<ErrorChangeNameCommand>("timeQuestTakeRewards");
			this.Add<ErrorRebootLocationCommand>("buildingRemoveCancel");
			this.Add<ErrorRebootLocationCommand>("buildingDowngrade");
			this.Add<ErrorRebootLocationCommand>("buildingDowngradeCancel");
			this.Add<ErrorRebootLocationCommand>("buildingDowngradeFinished");
			this.Add<ErrorRebootLocationCommand>("fightError");
			this.Add<ErrorRebootLocationCommand>("revengeAttack");
			this.Add<ErrorRebootLocationCommand>("buildingUpdateBoost");
			this.Add<ErrorRebootLocationCommand>("setTrap");
			this.Add<ErrorRebootLocationCommand>("getTournament");
			this.Add<ErrorStartRevengeFightNameCommand>("startRevengeFight");
			this.Add<ErrorStartScoutFightCommand>("startScoutFight");
			this.Add<ErrorClanCreateCommand>("clanCreate");
			this.Add<ErrorClanJoinCommand>("clanJoin");
		}

		/// <summary>
		/// Only a string error is examined; for null or any other type, the as cast yields null and
		/// the method does nothing.
		/// </summary>
		internal void Default(string key, object value, object error)
		{
			var errorString = error as string;
			// This is a substring match, so any longer message that contains the token also closes
			// the connection.
			if (errorString != null && errorString.Contains("EInvalidClientTimeDiff"))
			{
				_connection.Close();
			}
		}
	}
}
