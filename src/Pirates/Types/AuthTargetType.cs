namespace Pirates.Types
{
	/// <summary>
	/// NONE is zero and is the default when no target has been chosen.
	/// </summary>
	public enum AuthTargetType
	{
		NONE			= 0x00,	// Не установлено
		AUTH			= 0x01,	// Авторизация по сервису
		SAVE			= 0x02, // Привязка аккаунта к сервису
		RECOVERY		= 0x03,	// Восстановление
		ACHIEVEMENT		= 0x04,	// Авторизация в гугл-акчивках
	}
}
