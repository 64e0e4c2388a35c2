namespace MVC
{
    /// <summary>
    /// The framework's checks of what calling code must hold, handed on to the engine's
    /// assertions.
    /// </summary>
    public static class Assert
    {
        public static void IsTrue(bool condition, string message)
        {
            UnityEngine.Assertions.Assert.IsTrue(condition, message);
        }
    }
}
