namespace Assets.Project.Scripts.Base.Scene {
    /// <summary>
    /// Интерфейс субтитров
    /// </summary>
    public interface SubtitlesInterface
    {
		/// <summary>
		/// Проигрывание субтитров
		/// </summary>
		/// <param name="objectId">ID объекта</param>
		/// <param name="textLabel">ID текста</param>
        void Set(int objectId, int textLabel);
		/// <summary>
		/// Удалить субтитры
		/// </summary>
        void Remove();
		/// <summary>
		/// Длина текущих субтитров
		/// </summary>
        int Length();
		/// <summary>
		/// Выравнивание субтитров
		/// </summary>
		/// <param name="top">Если true, то все субтитры проигрываются сверху экрана</param>
		void SetAlign(bool top);
	}
}
