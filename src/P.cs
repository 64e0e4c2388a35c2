/// <summary>
/// Passes the key and value straight to the JProperty constructor.
/// </summary>
public class P : JProperty
{
    public P(string key, object value)
        : base(key, value)
    {
    }
}
