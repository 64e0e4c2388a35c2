/*
 * Holds the player's social network account ids; Reset clears all four to null.
 */
using System;

[System.Serializable]
public class PlayerSocial
{
	public string FacebookID;
	public string TwitterID;
	public string VkontakteID;
	public string OdnoklassnikiID;

    public void Reset()
    {
		FacebookID = null;
		TwitterID = null;
		VkontakteID = null;
		OdnoklassnikiID = null;
	
    }
}
