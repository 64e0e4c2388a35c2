
/// <summary>
/// Holds the support game id, the support server URL and the server key; Reset clears all three.
/// </summary>
[System.Serializable]
public class ServerData
{
    public int SupportGameId;
    public string SupportServerUrl;
    public string ServerKey;

    public void Reset()
    {
        SupportGameId = 0;
        SupportServerUrl = null;
        ServerKey = null;
    }
}
