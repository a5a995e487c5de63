namespace Assets.Project.Scripts.Base.Scene
{
	/// <summary>
	/// Ошибки
	/// </summary>
	public enum Error
	{
		/// <summary>
		/// Неверный индекс полигона ноги
		/// </summary>
		IndexArrayOut = -1,
	}
}
