/// <summary>
/// How a sign-in service's save call ended: the saved-game statuses, the selection screen's, and the
/// savers' own (a conflict with another device's save, a call refused while one runs, a save that could
/// not be made).
/// </summary>
public enum GameDataResponseStatus
{
	SuccessLoadSave,
	Conflicted,
	TimeoutError,
	InternalError,
	AuthenticationError,
	BadInputError,
	Unknown,
	SavedGameSelected,
	UserClosedUI,
	SynchronizingError,
	ToJsonError,
}
