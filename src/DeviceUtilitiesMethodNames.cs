/// <summary>
/// Names of the static methods of the Android device-utilities plugin that DeviceUtilities calls.
/// </summary>
public static class DeviceUtilitiesMethodNames
{
    /// <summary>
    /// Each value is spelled exactly like its constant's name, and it is the plugin method's name
    /// itself. Renaming a method in the plugin means changing the string, not just the constant.
    /// </summary>
    public const string CancelWaitingForExit = "CancelWaitingForExit";
    public const string DeviceId = "DeviceId";
    public const string GetErrorName = "GetErrorName";
    public const string GetGoogleAdvertiseId = "GetGoogleAdvertiseId";
    public const string HideKeyboardKey = "HideKeyboardKey";
    public const string IsShowingKeyboardKey = "IsShowingKeyboardKey";
    public const string KeyboardHeight = "KeyboardHeight";
    public const string KeyboardTextKey = "KeyboardTextKey";
    public const string OpenKeyboardKey = "OpenKeyboardKey";
    public const string Referrer = "Referrer";
    public const string RequestAdvertiseId = "RequestAdvertiseId";
    public const string StartWaitingForExit = "StartWaitingForExit";
    public const string WasCanceledKeyboardKey = "WasCanceledKeyboardKey";
    /// <summary>
    /// This name starts lowercase, unlike the others. Its case is part of the name and must be kept
    /// as written.
    /// </summary>
    public const string isLimitAdTracking = "isLimitAdTracking";
}
