/// <summary>
/// Тип интерфейса
/// </summary>
public enum UIInterfaceType
{
	/// <summary>
	/// "Classic": star menu, a cursor per action
	/// </summary>
	oldschool,
	/// <summary>
	/// "Easy": circle menu, transitions are shown
	/// </summary>
	kiddy
}
